using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the custom song carousel: its clip, cover, labels, preview point and level prefab.
/// </summary>
public class SongDescriptor : MonoBehaviour {

	public AudioClip customAudioClip;
	public Sprite sprite;
	public int audioClipPoint;
	public AudioSource audioSource;
	public GameObject songDescriptor;
	public string customSaveString;
	public Text artistText;
	public Text titleText;
	public Text difficultyText;

	public void SyncCustomSong (string artist, string title, string difficulty) {
		artistText.text = artist;
		titleText.text = title;
		difficultyText.text = difficulty;
		customSaveString = artist + "@" + title + "@" + difficulty;
	}

	public void StartPreview () {
		if(audioSource.isPlaying)
			return;
		audioSource.clip = customAudioClip;
		audioSource.time = audioClipPoint;
		audioSource.Play();
	}

	public void StopPreview () {
		audioSource.Stop();
	}
}
