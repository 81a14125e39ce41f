/*
 * Each Update eases the AudioSource volume a tenth of the way to volumeTarget.
 */
using UnityEngine;

public class MainMenuMusic : MonoBehaviour {

	public float volumeTarget = 1;

	void Update () {
		var music = GetComponent<AudioSource>();
		music.volume = Mathf.Lerp(music.volume, volumeTarget, 0.1f);
	}
}
