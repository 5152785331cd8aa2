/*
 * Drives the menu scene through Host clicks and timed runs and checks the results. It checks which
 * panels exist, the Music and Sound settings kept in PlayerPrefs, and the audio volumes that
 * follow them. It also checks that each mode button fades out and loads its scene. Each test
 * starts from Play.Load, which resets Host with a seed and loads Menu first, so settings and scene
 * state begin fresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void Menu_buttons_switch_panels_and_the_settings_buttons_spin_before_the_swap()
    {
        Load("Menu");
        Host.Click("Play");
        Assert.Null(Find("MainMenu"));
        // Click returns a bool, and asserting it makes the step fail whenever it returns false.
        Assert.True(Host.Click("BackFromSelect"));
        Assert.Null(Find("SelectGame"));
        Host.Click("Help");
        Assert.True(Host.Click("Back"));
        Assert.NotNull(Find("MainMenu"));

        var menu = Get<MenuController>("Menu");
        Host.Click("Settings");
        // At 0.3 s the main menu must still be shown while both settings buttons turn. Rotating
        // (1,0,0) to y = -0.5 means a turn whose sine is 0.5, such as 30 degrees.
        Host.Run(0.3);
        Assert.NotNull(Find("MainMenu"));
        foreach (var button in new[] { menu.SettingsButtonMainMenu, menu.SettingsButtonSettingsMenu })
            Assert.Equal(-0.5f, (button.transform.rotation * new Vector3(1, 0, 0)).y, 2);
        // By 0.5 s in total the panels have swapped. The further 0.2 s run shows that the buttons
        // stop turning after the swap.
        Host.Run(0.2);
        Assert.Null(Find("MainMenu"));
        var turned = menu.SettingsButtonMainMenu.transform.rotation;
        Host.Run(0.2);
        Assert.Equal(turned, menu.SettingsButtonMainMenu.transform.rotation);

        Host.Click("CloseSettings");
        Host.Run(0.5);
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("SettingsMenu"));
    }

    [Fact]
    public void Music_flips_the_setting_sprite_and_volume_and_the_game_starts_its_music_at_it()
    {
        Load("Menu");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        // With both settings at their default of 1, the menu's music volume is 0.8, the same value
        // the re-enable at the end must restore.
        Assert.Equal(0.8f, Get<AudioSource>("Menu").volume);
        Host.Click("Settings");
        Host.Run(0.5);
        Host.Click("Music");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal("MusicOff", Get<Image>("Music").sprite.name);
        Assert.Equal(0, Get<AudioSource>("Menu").volume);
        // The setting crosses scenes: the game scene's music must start at volume 0 once the menu
        // has turned Music off.
        Application.LoadLevel("SurvivalGame");
        Host.Run(0.04);
        Assert.Equal(0, Get<AudioSource>("GameController").volume);

        Application.LoadLevel("Menu");
        Host.Run(0.04);
        // After a reload the menu's Music sprite is read back from the saved setting, not left at
        // its scene default.
        Assert.Equal("MusicOff", Get<MenuController>("Menu").MusicButton.sprite.name);
        Host.Click("Settings");
        Host.Run(0.5);
        Host.Click("Music");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0.8f, Get<AudioSource>("Menu").volume);
    }

    [Fact]
    public void Sound_flips_the_setting_and_an_effect_started_while_it_is_off_is_silent()
    {
        Load("SurvivalGame");
        var explosion = Gc.hazards[0].GetComponent<Done_DestroyByContact>().explosion;
        // Spawned while Sound is still on, this explosion is expected to keep volume 0.5. The one
        // spawned after the toggle must start silent.
        var loud = Spawn(explosion, 0, 10);
        Host.Run(0.02);
        Application.LoadLevel("Menu");
        Host.Run(0.04);
        Host.Click("Settings");
        Host.Run(0.5);
        Host.Click("Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("SoundOff", Get<Image>("Sound").sprite.name);
        Application.LoadLevel("SurvivalGame");
        Host.Run(0.04);
        var quiet = Spawn(Gc.hazards[0].GetComponent<Done_DestroyByContact>().explosion, 0, 10);
        Host.Run(0.04);
        Assert.Equal(0.5f, loud.GetComponent<AudioSource>().volume);
        Assert.Equal(0, quiet.GetComponent<AudioSource>().volume);
    }

    [Theory]
    [InlineData("Survival", 1)]
    [InlineData("Boss", 2)]
    [InlineData("WithoutLife", 3)]
    public void A_mode_button_fades_out_and_loads_its_scene(string button, int scene)
    {
        Load("Menu");
        Host.Click("Play");
        Host.Click(button);
        Assert.Null(Find("SelectGame"));
        Assert.NotNull(Find("Fade"));
        // After 0.4 s the listener volume is about 0.5 and level 0 is still loaded. By 0.5 s the
        // scene of the button's index has loaded.
        Host.Run(0.4);
        Assert.InRange(AudioListener.volume, 0.5f, 0.51f);
        Assert.Equal(0, Application.loadedLevel);
        Host.Run(0.1);
        Assert.Equal(scene, Application.loadedLevel);
        Host.Run(0.04);
        // Only scene 2 sets BossMode and only scene 3 sets WithOutBolts.
        Assert.Equal(scene == 2, Gc.BossMode);
        Assert.Equal(scene == 3, Gc.WithOutBolts);
    }
}
