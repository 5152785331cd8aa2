/*
 * Runs the main menu. Start fills in missing Music and Sound preferences as 1 (on), sets the
 * toggle sprites and this object's music volume from them, shows only the main panel and resets
 * the time scale. Button handlers switch which panel is active. The settings buttons set rotate,
 * so Update spins both settings icons until a delayed call swaps the panels and clears it.
 * Choosing a game mode sets fade, which makes Update ease the global listener volume toward 0.5
 * while the scene loads in the background; otherwise it eases toward 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

    public GameObject MainMenuWidget, SettingsMenuWidget;
    public GameObject SettingsButtonMainMenu, SettingsButtonSettingsMenu;
    public GameObject SelectGameWidget, HelpWidget;
    public GameObject FadeImage;

    public Image MusicButton, SoundButton;
    public Sprite MusicOn, MusicOff, SoundOn, SoundOff;
    /// <summary>
    /// Both flags are read every frame by Update. Here fade is only ever set to true, so once a
    /// mode is picked the volume keeps heading toward 0.5 until the new scene replaces this one.
    /// </summary>
    private bool fade, rotate;

    void Start () {

        // Gives both preferences a default of on, so the reads below have a stored value on first
        // launch.
        if(!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music",1);
        }

        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }

        // A stored value other than 0 or 1 matches neither branch and leaves the sprite as
        // assigned in the editor.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundButton.sprite = SoundOff;
        }else if(PlayerPrefs.GetInt("Sound") == 1)
        {
            SoundButton.sprite = SoundOn;
        }


        if (PlayerPrefs.GetInt("Music") == 0)
        {
            GetComponent<AudioSource>().volume = 0;
            MusicButton.sprite = MusicOff;
        }
        else if (PlayerPrefs.GetInt("Music") == 1)
        {
            // 0.8 is the music volume for "on"; PauseController uses the same value for in-game
            // music.
            GetComponent<AudioSource>().volume = 0.8f;
            MusicButton.sprite = MusicOn;
        }

        MainMenuWidget.SetActive(true);
        SettingsMenuWidget.SetActive(false);
        HelpWidget.SetActive(false);
        SelectGameWidget.SetActive(false);

        // Time scale carries across scene loads, and the pause and shop overlays set it to 0, so
        // returning to the menu from one of them would otherwise leave time stopped.
        Time.timeScale = 1;
	}


    public void PlayClick()
    {
        SelectGameWidget.SetActive(true);
        MainMenuWidget.SetActive(false);
    }

    public void StartSurvival()
    {
        SelectGameWidget.SetActive(false);
        fade = true;
        FadeImage.SetActive(true);
        // The load runs in the background, so Update keeps running and the volume fade is heard
        // until the new scene takes over.
        Application.LoadLevelAsync("SurvivalGame");
    }

    public void StartBoss()
    {
        SelectGameWidget.SetActive(false);
        fade = true;
        FadeImage.SetActive(true);
        Application.LoadLevelAsync("BossGame");
    }

    public void StartWithoutLife()
    {
        SelectGameWidget.SetActive(false);
        fade = true;
        FadeImage.SetActive(true);
        Application.LoadLevelAsync("WithoutLifeGame");
    }

    public void OpenSettingsClick()
    {
        rotate = true;
        // Invoke looks the method up by its string name, so renaming OpenSettings breaks this call
        // without a compile error. The 0.5 second delay is how long the icons spin first.
        Invoke("OpenSettings", 0.5f);
    }

    public void CloseSettingsClick()
    {
        rotate = true;
        Invoke("CloseSettings", 0.5f);
    }

    public void MusicClick()
    {
        // Flips the stored value first; the block below then sets the volume from the new value.
        if(PlayerPrefs.GetInt("Music") == 0)
        {
            PlayerPrefs.SetInt("Music",1);
            MusicButton.sprite = MusicOn;
        }else if(PlayerPrefs.GetInt("Music") == 1)
        {
            PlayerPrefs.SetInt("Music", 0);
            MusicButton.sprite = MusicOff;
        }

        if (PlayerPrefs.GetInt("Music") == 0)
        {
            GetComponent<AudioSource>().volume = 0;
        }
        else if (PlayerPrefs.GetInt("Music") == 1)
        {
            GetComponent<AudioSource>().volume = 0.8f;
        }
    }

    public void SoundClick()
    {
        // Only the preference and sprite change here; SoundController reads the preference in its
        // own Start, so sources that have already started keep their volume.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundButton.sprite = SoundOn;
            PlayerPrefs.SetInt("Sound", 1);
        }
        else if (PlayerPrefs.GetInt("Sound") == 1)
        {
            SoundButton.sprite = SoundOff;
            PlayerPrefs.SetInt("Sound", 0);
        }
    }

    void OpenSettings()
    {
        rotate = false;
        SettingsMenuWidget.SetActive(true);
        MainMenuWidget.SetActive(false);
    }

    void CloseSettings()
    {
        rotate = false;
        MainMenuWidget.SetActive(true);
        SettingsMenuWidget.SetActive(false);
    }

    public void HelpClick()
    {
        HelpWidget.SetActive(true);
        MainMenuWidget.SetActive(false);
    }

    public void BackClick()
    {
        MainMenuWidget.SetActive(true);
        HelpWidget.SetActive(false);
    }

    public void BackFromSelectClick()
    {
        MainMenuWidget.SetActive(true);
        SelectGameWidget.SetActive(false);
    }


    public void ExitClick()
    {
        Application.Quit();
    }

    void Update()
    {
        if (rotate)
        {
            // Turns 2 degrees clockwise per frame, so the spin depends on frame rate: at 60 fps
            // the 0.5 second delay gives about 30 frames, roughly 60 degrees.
            SettingsButtonMainMenu.GetComponent<RectTransform>().Rotate(Vector3.forward, -2);
            SettingsButtonSettingsMenu.GetComponent<RectTransform>().Rotate(Vector3.forward, -2);
        }

        if (!fade)
        {
            // Each frame covers a fraction deltaTime×10 of the remaining gap. At 60 fps that is
            // about 0.167, so a volume of 0.5 reaches about 0.583 after one frame.
            AudioListener.volume = Mathf.Lerp(AudioListener.volume, 1, Time.deltaTime * 10f);
        }

        if (fade)
        {
            AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0.5f, Time.deltaTime * 10f);  
        }
    }
}
