/*
 * Holds a cutscene as an ordered array of passes, each pairing a text line with Angelina's
 * visibility and emotion.
 */
using UnityEngine;

public class CutsceneScript : MonoBehaviour {

	[System.Serializable]
	public struct CharacterStatus
	{
		public bool isVisible;
		public Emotions emotion;
	}

	public enum Emotions
	{
		Idle,
		Talk,
		Angry,
		Error,
		Surprised,
		None
	}
	 
	public enum CharacterName
	{
		None,
		Unknown,
		Angelina,
		Vincent
	}

	[System.Serializable]
	public struct Pass
	{
		public CharacterStatus angelina;
		public string text;
	}

	/// <summary>
	/// Passes are in playback order.
	/// </summary>
	public Pass[] cutscene;

}
