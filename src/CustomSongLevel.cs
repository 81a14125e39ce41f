using UnityEngine;

/// <summary>
/// A level made from a custom song; the carousel's level holder carries it into "StandardMode".
/// </summary>
public class CustomSongLevel : LevelDescriptor {

	public bool custom;
	public AudioClip audioClip;
	public string savegameString;
}
