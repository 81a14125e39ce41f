// The start: builds the main-menu scene from the real classes, wired as a scene would wire them, and
// runs it from typed commands, one a line, printing the state after each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene in its constructor; Do turns one command into input plus frames, and State
/// reads the result back as one line.
/// </summary>
public class MenuScene {
	public MainMenuScreen menu;
	public CustomSongCarousel custom;
	Camera cam;
	MainMenuMusic music;

	/// <summary>
	/// Maps command words to the names the stub's Input checks: arrows and space match KeyCode
	/// names, Submit and Cancel are buttons, and Vertical and MouseWheel are axes.
	/// </summary>
	static readonly Dictionary<string, string> keys = new Dictionary<string, string> {
		{ "up", "UpArrow" }, { "down", "DownArrow" }, { "space", "Space" }, { "escape", "Escape" },
		{ "submit", "Submit" }, { "cancel", "Cancel" }, { "vertical", "Vertical" }, { "wheel", "MouseWheel" } };

	static GameObject Make (string name, Component parent = null) {
		var gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent?.transform);
		return gameObject;
	}

	static T Make<T> (string name, Component parent = null) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	public MenuScene (string path) {
		// Engine keeps its objects in static lists, so each new scene, as in every test, must
		// clear the previous one or it would find those objects too.
		Engine.NewScene();
		music = Make<MainMenuMusic>("MainMenuMusic");
		music.gameObject.AddComponent<AudioSource>();
		// AudioSource.Play records its object's name in Engine.played, so these objects are named
		// for the sounds the state line shows.
		foreach (var sound in new[] { "Change", "Deny" })
			Make<AudioPlay>(sound).gameObject.AddComponent<AudioSource>();
		cam = Make<Camera>("Camera");
		cam.gameObject.AddComponent<ManualCameraRender>();

		var screens = new GameObject("Screens");
		menu = screens.AddComponent<MainMenuScreen>();
		custom = screens.AddComponent<CustomSongCarousel>();
		// While disabled, the carousel gets neither Start nor Update from Engine.Step.
		custom.enabled = false;
		menu.customCarousel = custom;
		menu.eventSystem = Make<EventSystem>("EventSystem");
		menu.scaler = Make<Scaler>("Menu");
		// Only the menu starts open. Classic, Settings and Custom start at full size but closed,
		// so their Scaler shrinks each by a quarter a frame and deactivates it once the scale is
		// below 0.01. That takes 17 frames, since 0.75^17 is about 0.0075.
		menu.scaler.open = true;
		var buttons = new[] { "ClassicMode", "CustomMode", "EndlessMode", "Options", "Quit" };
		// The buttons hang under Menu, so GameObject.Find, which skips inactive hierarchies, stops
		// finding them once the menu has shrunk away.
		foreach (var button in buttons)
			Make(button, menu.scaler);
		var descriptions = buttons.Select(button => Make(button + "Description", menu.scaler)).ToArray();
		foreach (var description in descriptions)
			description.SetActive(false);
		menu.classicModeDescription = descriptions[0];
		menu.customModeDescription = descriptions[1];
		menu.endlessModeDescription = descriptions[2];
		menu.settingsDescription = descriptions[3];
		menu.quitDescription = descriptions[4];
		menu.carousel = Make<SongCarousel>("Classic");
		menu.carousel.scaler = menu.carousel.gameObject.AddComponent<Scaler>();
		menu.settings = Make<SettingsScreen>("Settings");
		menu.settings.scaler = menu.settings.gameObject.AddComponent<Scaler>();

		custom.scaler = Make<Scaler>("Custom");
		custom.albumImage = Make<Image>("Album", custom.scaler);
		var view = Make("View", custom.scaler).transform;
		view.localPosition = new Vector3(0, 192);
		Make("Marker", view);
		custom.songContainer = (RectTransform)Make("Songs", view).transform;
		custom.customSongContainer = custom.songContainer;
		custom.fadeIn = Make<FadeIn>("Fade");
		custom.fadeIn.gameObject.AddComponent<Image>();

		var prefabs = new GameObject("Prefabs");
		// The inactive Prefabs parent keeps the row and level templates out of FindObjectsOfType
		// and GameObject.Find, so they neither update nor appear under holders.
		prefabs.SetActive(false);
		// Instantiate names each copy "Row(Clone)", which is the name the state line shows.
		var row = Make<SongDescriptor>("Row", prefabs.transform);
		row.audioSource = row.gameObject.AddComponent<AudioSource>();
		row.artistText = Make<Text>("Artist", row);
		row.titleText = Make<Text>("Title", row);
		row.difficultyText = Make<Text>("Difficulty", row);
		row.songDescriptor = Make<CustomSongLevel>("Level", prefabs.transform).gameObject;
		custom.customSongDescriptor = row.gameObject;
		if (path != null)
			custom.path = path;
	}

	public void Frames (int count) {
		for (int i = 0; i < count; i++)
			Engine.Step();
	}

	// One command is input for one frame, then 0.25 s of frames; it returns the state line.
	public string Do (string command) {
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string word = words.FirstOrDefault(), argument = words.ElementAtOrDefault(1);
		// Find sees only active objects, so selecting a hidden or missing name clears the
		// selection and clicking a hidden button does nothing. EndlessMode has no entry, so
		// clicking it is ignored.
		if (word == "select")
			menu.eventSystem.SetSelectedGameObject(argument == null ? null : GameObject.Find(argument));
		else if (word == "click" && GameObject.Find(argument))
			new Dictionary<string, Action> { { "ClassicMode", menu.OpenClassicMode }, { "CustomMode", menu.OpenCustomMode },
				{ "Options", menu.OpenOptions }, { "Quit", menu.CloseGame } }.GetValueOrDefault(argument)?.Invoke();
		else if (word == "launch")
			custom.AutomaticLaunch(int.Parse(argument));
		else if (word == "wait")
			Frames((int)(float.Parse(argument) * 60));
		else if (word != null && keys.ContainsKey(word)) {
			// A bare key word is pressed for one frame only, since Engine.Step clears Input at its
			// end; a number sets that axis instead. Above, "wait 1.5" runs 90 frames before the
			// usual 16.
			if (argument == null)
				Input.Press(keys[word]);
			else
				Input.SetAxis(keys[word], float.Parse(argument));
		}
		Frames(16);
		return State();
	}

	/// <summary>
	/// Rows are read in child order. ElementAtOrDefault gives null when actualSong is past the end,
	/// so with no rows only the index and count print.
	/// </summary>
	string State () {
		var songs = custom.songContainer;
		var rows = Enumerable.Range(0, songs.childCount).Select(i => songs.GetChild(i).GetComponent<SongDescriptor>()).ToList();
		var song = rows.ElementAtOrDefault(custom.actualSong);
		var cover = custom.albumImage.sprite?.texture;
		var description = new[] { menu.classicModeDescription, menu.customModeDescription, menu.endlessModeDescription, menu.settingsDescription, menu.quitDescription }.FirstOrDefault(d => d.activeSelf);
		var state = string.Join(" | ",
			"open: " + string.Join(",", GameObject.FindObjectsOfType<Scaler>().Where(s => s.open).Select(s => s.gameObject.name)),
			"description: " + description?.name,
			"selected: " + menu.eventSystem.currentSelectedGameObject?.name,
			"song: " + custom.actualSong + "/" + rows.Count + (song == null ? "" : " " + song.artistText.text + "/" + song.titleText.text + "/" + song.difficultyText.text + " #" + song.audioClipPoint),
			"playing: " + string.Join(",", rows.Where(r => r.audioSource.isPlaying).Select(r => r.audioSource.clip.name + "@" + r.audioSource.time)),
			"cover: " + (cover == null ? "none" : cover.width + "x" + cover.height),
			"music: " + music.volumeTarget,
			"sounds: " + string.Join(",", Engine.played),
			"fade: " + custom.fadeIn.status,
			"rendered: " + cam.framesRendered,
			"level: " + Application.loadedLevelName,
			"holders: " + string.Join(",", GameObject.FindObjectsOfType<CustomSongLevel>().Select(l => l.custom + " " + l.audioClip?.name + " " + l.savegameString)),
			"quit: " + Application.hasQuit);
		// Clearing played makes each line list only the sounds since the previous line.
		Engine.played.Clear();
		return state;
	}

	static void Main (string[] args) {
		// The first argument, if any, is the songs folder; input stops at the end of the stream or
		// after Quit.
		var scene = new MenuScene(args.FirstOrDefault());
		for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;)
			Console.WriteLine(scene.Do(line));
	}
}
