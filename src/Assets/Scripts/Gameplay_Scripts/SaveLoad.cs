/*
 * Keeps one persistent instance that holds single-player progress, the chosen character index and
 * a completion bitmask, and stores them with the audio and chat settings in PlayerPrefs. On Start
 * it loads existing values when the GameStarted key exists, or otherwise writes defaults through
 * InitialSave. The setters only change fields, and nothing reaches PlayerPrefs until Save,
 * SaveSettings or GameComplete runs. Only Save and InitialSave call PlayerPrefs.Save.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SaveLoad : MonoBehaviour
{
    public static SaveLoad inst;
	public GameObject msgBox;
    public GameObject saveLoadIcon;
    public SettingsData settings;

	private int singlePlayerProgress;
    private int singlePlayerCharacterIndex;
    private int outroStatus;

	public int SinglePlayerProgress
	{
		get{return singlePlayerProgress;}
		set{singlePlayerProgress =value;}
	}

    public int SinglePlayerCharacterIndex
    {
        get { return singlePlayerCharacterIndex;}
        set {singlePlayerCharacterIndex =value;}
    }

    public void GameComplete(CompleteState completeChar)
	{
		// ORs in the character's flag, so completing the same character again leaves the mask
		// unchanged.
		outroStatus = outroStatus | (int) completeChar;
		PlayerPrefs.SetInt("GameComplete", outroStatus);
	}

	public bool AllCharsComplete()
	{		
		// True only when the mask is exactly 15, meaning bits 1, 2, 4 and 8 are all set and no
		// other bit is.
		if (outroStatus == 15)
		{
			return true;
		}
		return false;
	}

    void Awake()
    {
        if (inst == null)
        {
            DontDestroyOnLoad(this);
            inst = this;
        }
        else if(inst != this)
        {
            // Any later copy removes its whole object, leaving inst as the first instance.
            Destroy(gameObject);
        }
 
    }

    void Start()
    {
        if( HasGameStarted() )
        {
            LoadSettings();
            Load();
        }
        else
        {
            InitialSave();
        }
    }

	public bool HasGameStarted()
	{
		return PlayerPrefs.HasKey("GameStarted");
	}

    public bool HasSinglePlayerStarted()
    {
        if (PlayerPrefs.HasKey("GameStarted"))
        {
            // -1 is the value InitialSave writes, marking that single player has not begun.
            if ( PlayerPrefs.GetInt("SinglePlayerProgress") == -1)
                return false;
            return true;
        }
        return false;
    }

    public void LoadSettings()
    {
        settings.musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        AudioController.SetCategoryVolume("Music", settings.musicVolume);
        settings.soundVolume = PlayerPrefs.GetFloat("SoundVolume");
        AudioController.SetCategoryVolume("SoundFX", settings.soundVolume);
        settings.multiPlayerChat = PlayerPrefs.GetInt("PlayerChat");
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetFloat("MusicVolume", settings.musicVolume);
        PlayerPrefs.SetFloat("SoundVolume", settings.soundVolume);
        PlayerPrefs.SetInt("PlayerChat", settings.multiPlayerChat);
    }

	public void OnGameSaved()
	{
		Debug.Log ("Msg Received");
		if( msgBox != null) msgBox.SetActive(false);
	}

    //Saves the game
    public void Save()
    {
		PlayerPrefs.SetInt("SinglePlayerProgress", singlePlayerProgress);
        PlayerPrefs.SetInt("SinglePlayerCharacterIndex", singlePlayerCharacterIndex);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the icon for two seconds; it only runs when started as a coroutine.
    /// </summary>
    IEnumerator ShowIcon()
    {
        saveLoadIcon.SetActive(true);

        yield return new WaitForSeconds(2);

        saveLoadIcon.SetActive(false);
    }

    public void InitialSave()
    {
        PlayerPrefs.SetInt("GameStarted", 1);
        PlayerPrefs.SetInt("SinglePlayerProgress", -1);
        PlayerPrefs.SetInt("GameComplete", 0);
        SaveSettings();
        singlePlayerProgress = -1;
        PlayerPrefs.Save();
    }

    //Loads the last save
    public void Load()
    {
        singlePlayerProgress = PlayerPrefs.GetInt("SinglePlayerProgress");
        singlePlayerCharacterIndex = PlayerPrefs.GetInt("SinglePlayerCharacterIndex");
        // Restoring the mask lets later GameComplete calls add to earlier completions instead of
        // overwriting them.
        outroStatus = PlayerPrefs.GetInt("GameComplete");
    }

	public bool GameStarted()
	{
		return PlayerPrefs.HasKey("GameStarted");
	}

}
