/*
 * Data-only component with a level's block prefabs, size, spawn and speed settings, colour, and
 * its start, end and game-over cutscenes.
 */
using UnityEngine;
public class LevelDescriptor : MonoBehaviour {

	public GameObject[] blocks;
	public int width;
	public int height;
	public int totalStokes;
	public float density;
	public int framesBetweenSpawn;
	public float speed;
	public bool liquid;
	public Color color;
	public CutsceneScript gameoverType;
	public CutsceneScript beginLevelCutscene;
	public CutsceneScript endLevelCutscene;
}
