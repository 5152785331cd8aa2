/*
 * Runs the in-game pause and shop overlays through two flags that the Escape and P keys or buttons
 * toggle. Each frame Update brings the panels and time scale in line with the flags, using time
 * scale 1 or 0 as the record of whether an overlay is up, so panels swap only on a change. The
 * global volume eases to 0.5 while either overlay is open and back to 1 otherwise. After game
 * over, Escape returns to the Menu scene.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public GameObject PauseWidget;
    public GameObject GameWidget;
    public GameObject ShopWidget;
    private bool pause, shop;
    public Done_GameController gc;
    public ShopController sc;

    void Start()
    {
        GameWidget.SetActive(true);
        PauseWidget.SetActive(false);
        ShopWidget.SetActive(false);
        pause = false;
        shop = false;
        Time.timeScale = 1;

        if (PlayerPrefs.GetInt("Music") == 0)
        {
            GetComponent<AudioSource>().volume = 0;
        }
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            GetComponent<AudioSource>().volume = 0.8f;
        }
    }

    void Update()
    {

        if (!pause && !shop && AudioListener.volume < 1)
        {
            // Scaled deltaTime works here because this branch runs only while neither overlay has
            // stopped time.
            AudioListener.volume = Mathf.Lerp(AudioListener.volume, 1, Time.deltaTime * 10f);
        }else

        if (pause || shop)
        {
            if (AudioListener.volume > 0.5f)
            {
                // Time is stopped while an overlay is open, so scaled deltaTime would be 0. With
                // ×100 the Lerp factor passes 1 almost at once (about 1.67 at 60 fps), and Lerp
                // clamps it, so the volume drops straight to 0.5.
                AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0.5f, Time.unscaledDeltaTime * 100f);
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape) && !gc.gameOver)
        {
            pause = !pause;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && gc.gameOver)
        {
            Application.LoadLevel("Menu");
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            // Refreshes the shop's buttons and prices before toggling, on opening and on closing
            // alike.
            sc.EnableEvent();
            shop = !shop;
        }


        // If both flags are true, none of the three blocks matches, and the overlay already shown
        // stays with time stopped.
        if (pause && !shop && Time.timeScale == 1)
        {
            PauseWidget.SetActive(true);
            GameWidget.SetActive(false);
            Time.timeScale = 0;
        }

        if (shop && !pause && Time.timeScale == 1)
        {
            ShopWidget.SetActive(true);
            GameWidget.SetActive(false);
            Time.timeScale = 0;
        }

        if (!shop && !pause && Time.timeScale == 0)
        {
            GameWidget.SetActive(true);
            PauseWidget.SetActive(false);
            ShopWidget.SetActive(false);
            Time.timeScale = 1;
        }
    }

    public void ClickPause()
    {
        pause = !pause;
    }

    public void ClickShop()
    {
        sc.EnableEvent();
        shop = !shop;
    }

    public void ClickMenu()
    {
        Application.LoadLevel("Menu");
    }

    public void ClickRestart()
    {
        // Reloads the current scene by its index.
        Application.LoadLevel(Application.loadedLevel);
    }
}
