/*
 * Drives the main menu. While enabled, each frame it checks which UI element the event system has
 * selected; when that changes, it plays a sound and shows only the matching description panel.
 * Opening a mode or settings calls that screen's Activate, sets the scaler's open flag false and
 * disables this component. Activate turns the menu back on. Translations and KeyValues are
 * serializable arrays of key/value string pairs.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.EventSystems;

[System.Serializable]
public class Translations
{
	public KeyValues[] dictionary;
}

[System.Serializable]
public class KeyValues
{
	public string key;
	public string value;
}

public class MainMenuScreen : MonoBehaviour {

    public SettingsScreen settings;
    public SongCarousel carousel;
    public CustomSongCarousel customCarousel;
    public Scaler scaler;
    public GameObject classicModeDescription;
    public GameObject customModeDescription;
    public GameObject endlessModeDescription;
    public GameObject settingsDescription;
    public GameObject quitDescription;

    [SerializeField]
    public EventSystem eventSystem; 
    private GameObject lastSelected;

    void Start()
    {
        Cursor.visible = true;
        lastSelected = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing against lastSelected runs the sound and panel swap once per selection change,
        // not every frame. A null selection is ignored, so the last shown panel stays visible.
        if (eventSystem && lastSelected != eventSystem.currentSelectedGameObject && eventSystem.currentSelectedGameObject != null)
        {
            lastSelected = eventSystem.currentSelectedGameObject;
            classicModeDescription.SetActive(false);
            customModeDescription.SetActive(false);
            endlessModeDescription.SetActive(false);
            settingsDescription.SetActive(false);
            quitDescription.SetActive(false);

            GameObject.Find("Change").GetComponent<AudioPlay>().Play();

            // A selected element whose name matches no case leaves every description panel hidden.
            switch (eventSystem.currentSelectedGameObject.name)
            {
                case "ClassicMode":
                    classicModeDescription.SetActive(true);
                    break;
                case "CustomMode":
                    customModeDescription.SetActive(true);
                    break;
                case "EndlessMode":
                    endlessModeDescription.SetActive(true);
                    break;
                case "Options":
                    settingsDescription.SetActive(true);
                    break;
                case "Quit":
                    quitDescription.SetActive(true);
                    break;
            }
        }
    }

    public void Activate()
    {
        scaler.open = true;
        scaler.gameObject.SetActive(true);
        enabled = true;
        // lastSelected still holds the element chosen before leaving. Selecting "Options"
        // therefore triggers a panel refresh in Update unless Options was already the last
        // selection.
        eventSystem.SetSelectedGameObject(GameObject.Find("Options"));
    }

    public void OpenClassicMode()
    {
        carousel.Activate();
        scaler.open = false;
        // Disabling stops Update, so selection changes on the opened screen don't swap this menu's
        // panels or play its sound.
        enabled = false;
    }

    public void OpenCustomMode()
    {
        customCarousel.Activate();
        scaler.open = false;
        enabled = false;
    }

    public void OpenOptions()
    {
        settings.Activate();
        scaler.open = false;
        enabled = false;
    }

    public void CloseGame()
    {
        Application.Quit();
    }
}
