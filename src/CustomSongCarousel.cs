/*
 * Scans a folder for .ogg files whose names hold three '@' fields and a number after '#', and
 * builds a list row for each, with a matching .jpg as cover if present. The player then moves the
 * selection with arrows, the vertical axis or the mouse wheel, and the selected row previews its
 * clip. Submit fades out, reloads the chosen clip in full, and carries a level holder into the
 * StandardMode scene. actualSong (an index into songContainer's children) and inputCooldown are
 * shared by Update and FixedUpdate. Activate and Deactivate switch the component and the menu
 * music on and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CustomSongCarousel : MonoBehaviour {
	public GameObject customSongDescriptor;
	public Transform customSongContainer;
	bool firstAdded;

	MainMenuScreen mainMenu;

	/// <summary>
	/// Index of the selected child of songContainer. Key and wheel moves clamp it to
	/// 0..childCount-1, but AutomaticLaunch sets it directly.
	/// </summary>
	public int actualSong;
	public RectTransform songContainer;
	public Scaler scaler;

	/// <summary>
	/// FixedUpdate steps left before held input can move the selection again. Each move sets it to
	/// 10, so a held key moves one row per ten steps.
	/// </summary>
	int inputCooldown;

	float coef;

	public Image albumImage;

	public FadeIn fadeIn;

	/// <summary>
	/// Folder scanned for songs; cover images are looked for beside each .ogg.
	/// </summary>
	public string path = "./";

	void Start () {
		mainMenu = GetComponent<MainMenuScreen>();
		StartCoroutine ("PrepareSongs");
	}

	IEnumerator PrepareSongs()
	{
		var dir = new DirectoryInfo(path);
		if(dir.GetFiles ().Length != 0)
		{

			FileInfo[] songs = dir.GetFiles ();

			foreach(FileInfo file in songs)
			{
				// Only a name with three '@' fields and an integer after '#' becomes a row.
				if(file.Extension == ".ogg" && file.Name.Split('@').Length > 2 && file.Name.Split('#').Length > 1
					&& int.TryParse(file.Name.Split('#')[1].Replace(".ogg", ""), out int audioClipPoint))
				{
					var newCustomSongDescriptor = Instantiate(customSongDescriptor).GetComponent<SongDescriptor>();
					// The preview clip is opened as a 2D stream (threeD false, stream true), which
					// is lighter than a full load.
					var www = new WWW(file.FullName);
					AudioClip clip = www.GetAudioClip(false, true);

					// The clip is opened as a stream, so waiting for Loaded keeps the descriptor
					// from getting a clip that cannot play yet; a clip that fails to load ends the wait.
					while (clip.loadState != AudioDataLoadState.Loaded && clip.loadState != AudioDataLoadState.Failed) 
						yield return www;
					clip.name = file.Name;
					newCustomSongDescriptor.customAudioClip = clip;
					if(File.Exists(file.FullName.Replace(".ogg", ".jpg")))
					{
					byte[] fileData  = File.ReadAllBytes(file.FullName.Replace(".ogg", ".jpg"));
				        Texture2D tex = new Texture2D(0, 0);
				        tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
				        Sprite s = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(tex.width/2, tex.height/2));
				        newCustomSongDescriptor.sprite = s;
					}
					// Names are split on '@' into three fields, the last ending before '#'.
					var metadata = file.Name.Split('@');
						
					// The full path replaces the plain name because LoadDefinitiveSong reopens the
					// file from customAudioClip.name.
					clip.name = file.FullName;
					// Example: "a@b@c#1200.ogg" gives "a", "b" and "c" here and an audio point of
					// 1200.
					newCustomSongDescriptor.SyncCustomSong(metadata[0],metadata[1],metadata[2].Split('#')[0]);
					// The number between '#' and ".ogg" is the audio point.
					newCustomSongDescriptor.audioClipPoint = audioClipPoint;
					newCustomSongDescriptor.transform.SetParent(customSongContainer);
					newCustomSongDescriptor.transform.localScale = new Vector3(1,1,1);
				}
			}


			yield return new WaitForEndOfFrame();
			// With no rows the coroutine ends here, so nothing is selected or previewed.
			if(songContainer.childCount == 0)
				yield break;
			GameObject.Find("EventSystem").GetComponent<EventSystem>().SetSelectedGameObject(songContainer.GetChild(0).gameObject);
			for(int i = 0; i<songContainer.childCount;i++)
			{
				// Rows are stacked 192 units apart: row 3 sits at y -576, and FixedUpdate moves
				// the container to y 576 when row 3 is selected, bringing that row to the
				// container's origin.
				songContainer.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(448,-192*i);
			}
			songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StartPreview();
			inputCooldown = 10;
			albumImage.sprite = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().sprite;
			// A zero scale lets FixedUpdate's lerp grow the cover back to full size, so each new
			// cover pops in.
			albumImage.transform.localScale = new Vector3(0,0,0);
		
		
		}
	}

	/// <summary>
	/// Mutes the preview, starts the fade and waits 1.5 s. It then reloads the selected file
	/// without streaming and hands the clip and save string to a new level holder before switching
	/// scenes.
	/// </summary>
	IEnumerator LoadDefinitiveSong()
	{
		// Disabled at once, so that no input starts a second launch or changes the song during the fade.
		enabled = false;
		songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().enabled = false;
		songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().audioSource.volume = 0;
		fadeIn.status = FadeIn.Status.FadeIn;
		yield return new WaitForSeconds (1.5f);
		var www = new WWW(songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().customAudioClip.name);
		AudioClip clip = www.GetAudioClip(false, false);

		while (clip.loadState != AudioDataLoadState.Loaded && clip.loadState != AudioDataLoadState.Failed) 
			yield return www;
		songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().customAudioClip = clip;
		var levelHolder = Instantiate(songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().songDescriptor);
		levelHolder.GetComponent<CustomSongLevel>().custom = true;
		levelHolder.GetComponent<CustomSongLevel>().audioClip = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().customAudioClip;
		levelHolder.GetComponent<CustomSongLevel>().savegameString = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().customSaveString;
		// The holder survives the scene load, so StandardMode can read its clip and save string.
		DontDestroyOnLoad(levelHolder);
		 
		Application.LoadLevel("StandardMode");
	}

	/// <summary>
	/// Resets the selection to the first row. The preview, cover and event-system selection are
	/// only touched when rows exist, because GetChild throws on an empty container.
	/// </summary>
	public void Activate()
	{
		actualSong = 0;
		scaler.open = true;
		scaler.gameObject.SetActive(true);
		enabled = true;

		GameObject.Find("MainMenuMusic").GetComponent<MainMenuMusic>().volumeTarget = 0;
		if(songContainer.transform.childCount!=0){
			
			songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StartPreview();
			inputCooldown = 10;
			albumImage.sprite = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().sprite;
			albumImage.transform.localScale = new Vector3(0,0,0);
		}
		if(songContainer.transform.childCount != 0)
			GameObject.Find("EventSystem").GetComponent<EventSystem>().SetSelectedGameObject(songContainer.GetChild(actualSong).gameObject);
	}

	/// <summary>
	/// Stops the current preview only when rows exist, then closes the scaler and restores the menu
	/// music target.
	/// </summary>
	public void Deactivate()
	{
		if(songContainer.transform.childCount!=0)
			songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
		scaler.open = false;
		GameObject.Find("MainMenuMusic").GetComponent<MainMenuMusic>().volumeTarget = 1;
		enabled = false;
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Cancel"))
		{
			GameObject.Find("Deny").GetComponent<AudioPlay>().Play();
			mainMenu.Activate();
			Deactivate();
			return;
		}
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Submit"))
		{
			
			StartCoroutine("LoadDefinitiveSong");
			return;
		}

		if(Input.GetAxis("MouseWheel") != 0)
		{
			// A wheel step up gives a positive axis value, so val is -1 and the selection moves
			// toward row 0. The int cast drops fractional deltas such as 0.1, which move nothing.
			// This path does not check inputCooldown.
			int val = (-1)*(int) Input.GetAxis("MouseWheel");
			songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
			actualSong = Mathf.Clamp(actualSong + val,0,songContainer.childCount -1);
			inputCooldown = 10;
			albumImage.sprite = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().sprite;
			albumImage.transform.localScale = new Vector3(0,0,0);
			GameObject.Find("Change").GetComponent<AudioPlay>().Play();
		
		}
	}

	/// <summary>
	/// Launches the row at id directly; id is not clamped the way key moves are.
	/// </summary>
	public void AutomaticLaunch( int id)
	{
		songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
		actualSong = id;
		DontDestroyOnLoad(Instantiate(songContainer.GetChild(id).GetComponent<SongDescriptor>().songDescriptor));
		StartCoroutine("LoadDefinitiveSong");
	}


	void FixedUpdate () {
		// Each step the container moves 20% of the remaining way toward actualSong*192, so
		// scrolling eases in.
		songContainer.anchoredPosition = Vector3.Lerp(songContainer.anchoredPosition, new Vector3(0,actualSong*192), 0.2f);
		if(inputCooldown <=0)
		{
			// Down raises the index, since higher rows sit lower on screen.
			if(Input.GetKey(KeyCode.DownArrow) || Input.GetAxis("Vertical") < 0)
			{
				songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
				actualSong = Mathf.Clamp(actualSong + 1,0,songContainer.childCount -1);
				inputCooldown = 10;
				albumImage.sprite = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().sprite;
				albumImage.transform.localScale = new Vector3(0,0,0);
				GameObject.Find("Change").GetComponent<AudioPlay>().Play();
			}
			else if(Input.GetKey(KeyCode.UpArrow)|| Input.GetAxis("Vertical") > 0)
			{
				songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
				actualSong = Mathf.Clamp(actualSong - 1,0,songContainer.childCount -1);
				inputCooldown = 10;
				albumImage.sprite = songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().sprite;
				albumImage.transform.localScale = new Vector3(0,0,0);
				GameObject.Find("Change").GetComponent<AudioPlay>().Play();
			}
		}
		// Runs every step, so the counter keeps falling below zero while idle and the next press
		// acts at once.
		inputCooldown--;
		for(int i = 0; i<songContainer.childCount;i++)
		{
			// Rows shrink with their vertical distance from the parent's first child, measured
			// relative to that child's y. A distance of half that y gives val 0.5 and a scale of
			// 0.925.
			float val = Mathf.Abs(songContainer.GetChild(i).transform.position.y - songContainer.parent.GetChild(0).transform.position.y)/songContainer.parent.GetChild(0).transform.position.y;
			songContainer.GetChild(i).localScale = new Vector3(1 - val*0.15f, 1 - val*0.15f, 1 - val*0.15f);
			if(i == actualSong)
			{
				// The selected row's StartPreview is called on every step, not only when the
				// selection changes.
				songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StartPreview();
			}
		}	


		// The cover covers 25% of the remaining gap to full scale each step.
		albumImage.transform.localScale = Vector3.Lerp(albumImage.transform.localScale, new Vector3(1,1,1),0.25f);
	}

	/// <summary>
	/// Stops the preview and loads StandardMode after 1.25 s, without building a level holder.
	/// </summary>
	IEnumerator LoadGameScene()
	{
		songContainer.GetChild(actualSong).GetComponent<SongDescriptor>().StopPreview();
		yield return new WaitForSeconds(1.25f);
		Application.LoadLevel("StandardMode");
	}
}
