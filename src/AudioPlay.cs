/*
 * Plays the AudioSource on the same object when Play is called.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour {

	public void Play () {
		GetComponent<AudioSource>().Play();
	}
}
