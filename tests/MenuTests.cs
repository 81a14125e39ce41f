/*
 * Drives MenuScene through command lines and checks substrings of the returned state line, or the
 * scene's objects directly. Each test instance gets its own temporary folder as the songs path.
 * Scene writes the named files there empty and sends standard error to errors, where Engine.Run
 * reports script exceptions. Custom adds three songs and a copied cover, then opens custom mode
 * and checks that the menu music target fell to 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
	readonly string songs = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter errors = new StringWriter();

	MenuScene Scene (params string[] files) {
		Console.SetError(errors);
		foreach (var file in files)
			File.WriteAllText(Path.Combine(songs, file), "");
		return new MenuScene(songs);
	}

	// Custom mode opened on three songs, Bo's with an 8x6 cover, and the other files given; the rows follow the folder's order.
	MenuScene Custom (params string[] others) {
		var scene = Scene(new[] { "Ann@First@Easy#12.ogg", "Bo@Second@Hard#30.ogg", "Cy@Third@Normal#5.ogg" }.Concat(others).ToArray());
		// cover.jpg must be in the working folder; the copy takes the song's name with .jpg.
		File.Copy("cover.jpg", Path.Combine(songs, "Bo@Second@Hard#30.jpg"));
		Assert.Contains("music: 0 |", scene.Do("click CustomMode"));
		return scene;
	}

	static SongDescriptor Row (MenuScene scene, int index) {
		return scene.custom.songContainer.GetChild(index).GetComponent<SongDescriptor>();
	}

	static string Playing (SongDescriptor row) {
		// The stub names a clip by its path, and a preview starts at the row's audioClipPoint.
		return "playing: " + row.customAudioClip.name + "@" + row.audioClipPoint + " |";
	}

	[Fact]
	public void SelectionShowsOnlyItsDescriptionAndAnEmptySelectionKeepsIt () {
		var scene = Scene();
		scene.Do("select ClassicMode");
		Assert.Contains("description: QuitDescription | selected: Quit | ", scene.Do("select Quit"));
		Assert.False(scene.menu.classicModeDescription.activeSelf);
		// A bare select clears the selection but leaves the last description showing.
		Assert.Contains("description: QuitDescription | selected:  | ", scene.Do("select"));
		Assert.Contains("sounds: Change |", scene.Do("select Options"));
	}

	[Theory]
	[InlineData("ClassicMode", "open: Classic |")]
	[InlineData("Options", "open: Settings |")]
	[InlineData("CustomMode", "open: Custom |")]
	[InlineData("Quit", "quit: True")]
	public void ButtonsOpenTheirScreenAndCloseTheMenu (string button, string expected) {
		var scene = Scene();
		Assert.Contains(expected, scene.Do("click " + button));
		Assert.Equal(button == "Quit", scene.menu.enabled);
		scene.Do("wait 0");
		// After the click's 16 frames the menu's scale is 0.75^16, just above 0.01, so it is still
		// active. The 16 frames of wait 0 finish shrinking it, and Options is no longer found.
		Assert.Equal(button == "Quit", (bool)GameObject.Find("Options"));
	}

	[Fact]
	public void BackToTheMenuSelectsOptions () {
		var scene = Scene();
		scene.Do("click Options");
		scene.menu.Activate();
		Assert.Contains("open: Menu,Settings | description: OptionsDescription | selected: Options |", scene.Do("wait 0"));
	}

	[Fact]
	public void ScanMakesARowOfEachSongAndPreviewsTheFirst () {
		var scene = Custom("Dee#4.ogg", "Eve@Fourth@Easy#x.ogg");
		var line = scene.Do("wait 0");
		var rows = Enumerable.Range(0, 3).Select(i => Row(scene, i)).ToList();
		Assert.Equal(new[] { "Ann@First@Easy", "Bo@Second@Hard", "Cy@Third@Normal" }, rows.Select(r => r.customSaveString).Order());
		var bo = rows.Single(r => r.titleText.text == "Second");
		Assert.Equal(("Bo", "Hard", 30, 8, 6), (bo.artistText.text, bo.difficultyText.text, bo.audioClipPoint, bo.sprite.texture.width, bo.sprite.texture.height));
		Assert.Equal(Path.Combine(songs, "Bo@Second@Hard#30.ogg"), bo.customAudioClip.name);
		Assert.Single(rows, r => r.sprite != null);
		Assert.Equal(-384, rows[2].transform.localPosition.y);
		Assert.Contains(Playing(rows[0]), line);
		Assert.Same(rows[0].sprite, scene.custom.albumImage.sprite);
	}

	[Fact]
	public void UpDownAndWheelMoveTheChosenSongWithinTheList () {
		var scene = Custom();
		// Down and a negative Vertical axis each move one row. At the last row, Down keeps index 2
		// and the preview stays on that row.
		Assert.Contains("song: 1/3", scene.Do("down"));
		Assert.Contains("song: 2/3", scene.Do("vertical -1"));
		var line = scene.Do("down");
		Assert.Contains("song: 2/3", line);
		Assert.Contains(Playing(Row(scene, 2)), line);
		Assert.Same(Row(scene, 2).sprite, scene.custom.albumImage.sprite);
		Assert.True(Row(scene, 1).transform.localScale.x > Row(scene, 0).transform.localScale.x);
		Assert.Contains("song: 1/3", scene.Do("up"));
		Assert.Contains("song: 0/3", scene.Do("wheel 1"));
		Assert.Contains("sounds: Change,Row(Clone) |", scene.Do("wheel 1"));
	}

	[Fact]
	public void EscapeGoesBackToTheMenu () {
		var scene = Custom();
		var music = GameObject.Find("MainMenuMusic").GetComponent<AudioSource>();
		// Opening custom mode eased the volume toward 0 for 16 frames (0.9^16 is about 0.19).
		// Escape sets the target back to 1, and the next frames bring the volume to roughly 0.8.
		Assert.True(music.volume < 0.5f);
		var line = scene.Do("escape");
		Assert.True(music.volume > 0.5f);
		Assert.Contains("open: Menu | description: OptionsDescription | selected: Options |", line);
		Assert.Contains("playing:  |", line);
		Assert.Contains("music: 1 | sounds: Deny,Change |", line);
		Assert.Contains("selected: Row(Clone) |", scene.Do("click CustomMode"));
	}

	[Fact]
	public void SpaceLaunchesTheChosenSongAfterTheFade () {
		var scene = Custom();
		scene.Do("down");
		var row = Row(scene, 1);
		var line = scene.Do("space");
		scene.Do("submit");
		Assert.Contains("fade: FadeIn |", line);
		Assert.Contains("level:  |", line);
		Assert.Equal((0f, false), (row.audioSource.volume, row.enabled));
		// wait 1.5 runs 90 frames plus 16. Alpha, eased a tenth a frame from 0, passes 0.99 after
		// 44 frames, since 0.9^44 is about 0.0097.
		line = scene.Do("wait 1.5");
		Assert.True(scene.custom.fadeIn.GetComponent<Image>().color.a > 0.99f);
		Assert.Contains($"level: StandardMode | holders: True {row.customAudioClip.name} {row.customSaveString} |", line);
	}

	[Fact]
	public void AutomaticLaunchLaunchesTheGivenRow () {
		var scene = Custom();
		var row = Row(scene, 2);
		scene.Do("launch 2");
		Assert.Contains($",True {row.customAudioClip.name} {row.customSaveString} |", scene.Do("wait 1.5"));
	}

	[Fact]
	public void CameraRendersOnlyAtItsFrameRate () {
		// One second plus the 16 frames makes 76 frames, of which 25 render.
		Assert.Contains("rendered: 25 |", Scene().Do("wait 1"));
	}

	[Theory]
	[InlineData(null)]
	[InlineData("notes.txt")]
	[InlineData("Eve@Fourth@Easy.ogg")]
	public void CustomModeWithNoSongsOpensAndCancelGoesBack (string file) {
		// Each case must open custom mode and go back without any exception written to errors.
		var scene = file == null ? Scene() : Scene(file);
		Assert.Contains("open: Custom |", scene.Do("click CustomMode"));
		Assert.Contains("open: Menu | description: OptionsDescription | selected: Options |", scene.Do("cancel"));
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void HeldDownMovesOneRowEveryTenSteps () {
		var scene = Custom();
		for (int step = 1; step <= 11; step++) {
			// The press is repeated every frame because Engine.Step clears input. The first held
			// frame moves to row 1, and the next move comes on the eleventh.
			Input.Press("DownArrow");
			scene.Frames(1);
			Assert.Equal(step < 11 ? 1 : 2, scene.custom.actualSong);
		}
	}
}
