/*
 * Tests the pause overlay, the scene buttons and the shop in a loaded game. The shop tests cover
 * its prices, its purchases, and the shield it sells. Buy opens the shop and clicks one offer with
 * short runs between the steps. Most purchase tests first add money through Gc.AddMoney and then
 * read the ship, the shop and the Money text. Several checks read Time.timeScale and
 * AudioListener.volume, because pausing and the shop freeze time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : Play
{
    /// <summary>
    /// Each short run lets the shop open before the offer is clicked, and lets the purchase take
    /// effect before the caller asserts.
    /// </summary>
    static void Buy(string offer)
    {
        Host.Click("Shop");
        Host.Run(0.02);
        Host.Click(offer);
        Host.Run(0.02);
    }

    [Fact]
    public void Escape_Pause_and_Resume_toggle_the_pause_overlay_freeze_time_and_dip_the_audio()
    {
        Load("SurvivalGame");
        Host.Press(KeyCode.Escape);
        Host.Run(0.1);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("PauseMenu"));
        Assert.Null(Find("Game"));
        // Pausing sets timeScale to 0, swaps the Game overlay for PauseMenu and dips the listener
        // volume to 0.5.
        Assert.Equal(0.5f, AudioListener.volume, 2);
        // A further 0.5 s run must leave Time.time unchanged while paused.
        var frozen = Time.time;
        Host.Run(0.5);
        Assert.Equal(frozen, Time.time);
        Host.Click("Resume");
        Host.Run(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("PauseMenu"));
        Assert.InRange(AudioListener.volume, 0.99f, 1);
        Host.Click("Pause");
        Host.Run(0.04);
        Assert.Equal(0, Time.timeScale);
        Host.Press(KeyCode.Escape);
        Host.Run(0.04);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Menu_loads_the_menu_and_Restart_reloads_the_current_mode()
    {
        Load("BossGame");
        Gc.AddScore(40);
        Host.Click("Pause");
        Host.Run(0.04);
        Host.Click("Restart");
        Host.Run(0.04);
        // Restart reloads level 2, the current boss mode, with score 0 and time running again.
        Assert.Equal((2, "Score: 0", 1f), (Application.loadedLevel, Text("Score"), Time.timeScale));
        Host.Click("Pause");
        Host.Run(0.04);
        Host.Click("Menu");
        Host.Run(0.04);
        Assert.Equal((0, 1f), (Application.loadedLevel, Time.timeScale));
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void P_Shop_and_Close_toggle_the_shop_and_the_Shop_button_refreshes_it()
    {
        Load("SurvivalGame");
        Host.Press(KeyCode.P);
        Host.Run(0.04);
        Assert.NotNull(Find("ShopMenu"));
        Assert.Equal(0, Time.timeScale);
        Host.Press(KeyCode.P);
        Host.Run(0.04);
        Assert.Null(Find("ShopMenu"));
        Assert.Equal(1, Time.timeScale);
        Host.Click("Shop");
        Host.Run(0.04);
        // The shop shows its prices: weapon upgrade 2000, DA 4000, heal 500, super bolts 1000 and
        // shield 1500. With no money every offer is disabled.
        Assert.Equal(["2000", "4000", "500", "1000", "1500"], new[] { "WUText", "DAText", "HText", "SBText", "SHText" }.Select(Text));
        Assert.All(new[] { "WU", "DA", "H", "SB", "SH" }, offer => Assert.False(Get<Button>(offer).interactable));
        Host.Click("Close");
        Host.Run(0.04);
        Assert.Null(Find("ShopMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Weapon_upgrades_cost_2000_then_4000_up_to_three_weapons_and_close_the_shop()
    {
        Load("SurvivalGame");
        Gc.AddMoney(6000);
        Buy("WU");
        // The first upgrade costs 2000, giving 2 weapons and a fire rate of 0.35 and closing the
        // shop. The second costs 4000 and leaves 0.
        Assert.Equal((2, 0.35f, "Money: 4000"), (Pc.WeaponCount, Pc.fireRate, Text("Money")));
        Assert.Null(Find("ShopMenu"));
        Buy("WU");
        Assert.Equal((3, "Money: 0"), (Pc.WeaponCount, Text("Money")));
        Gc.AddMoney(5000);
        // A third upgrade with 5000 in hand spends nothing and leaves the shop open. The weapon
        // offer then shows the button's disabled colour, while affordable SB keeps the normal one.
        Buy("WU");
        Assert.Equal((3, 5000, "4000"), (Pc.WeaponCount, Gc.money, Text("WUText")));
        Assert.NotNull(Find("ShopMenu"));
        Assert.Equal(Get<Button>("WU").colors.disabledColor, Get<Text>("Label").color);
        Assert.Equal(Get<Button>("SB").colors.normalColor, Children("SB")[0].GetComponent<Text>().color);
    }

    [Fact]
    public void Heal_clear_super_bolts_and_shield_each_take_their_price_only_when_they_can_be_bought()
    {
        Load("SurvivalGame");
        Gc.AddMoney(10000);
        // Healing at full hp takes no money.
        Buy("H");
        Assert.Equal(10000, Gc.money);
        Host.Click("Close");
        Host.Run(0.02);
        Buy("SB");
        Assert.Equal((5, "Money: 9000"), (Pc.sbCount, Text("Money")));
        // An asteroid on the ship costs an hp, so the next heal is allowed and charges 500.
        Spawn(Gc.hazards[0], 0, 0);
        Host.Run(0.04);
        Buy("H");
        Assert.Equal((6f, "Money: 8500"), (Pc.hp, Text("Money")));
        Assert.NotNull(Find("Health6"));
        // Two seconds of waves fill Enemies, so DA has children to clear for its 4000.
        Host.Run(2);
        Assert.NotEqual(0, Find("Enemies").transform.childCount);
        Buy("DA");
        Assert.Equal((0, "Money: 4500"), (Find("Enemies").transform.childCount, Text("Money")));
        Buy("SH");
        Assert.Equal((true, "Money: 3000"), (Shop.Shield.activeSelf, Text("Money")));
        // A second shield while one is active charges nothing, and money stays at 3000.
        Buy("SH");
        Assert.Equal(3000, Gc.money);
    }

    [Fact]
    public void A_shield_shows_its_seconds_and_breaks_after_20_of_them_full_for_the_next_purchase()
    {
        Load("SurvivalGame");
        Gc.hazardCount = 0;
        Gc.AddMoney(1500);
        Buy("SH");
        var shield = Shop.Shield.GetComponent<Shield>();
        Host.Run(5);
        // The timer counts down from 20, so it reads 15 after 5 s. When it breaks, timer and HP
        // reset to 20 and 5 for the next purchase.
        Assert.Equal("15", Text("ShieldTimer"));
        Host.Run(15);
        Assert.False(Shop.Shield.activeSelf);
        Assert.Equal(1, Count("ShieldBreak"));
        Assert.Equal(("0", 20f, 5), (Text("ShieldTimer"), shield.timer, shield.HP));
    }

    [Fact]
    public void The_shield_takes_the_hits_for_the_ship_and_breaks_at_the_fifth()
    {
        Load("SurvivalGame");
        Gc.hazardCount = 0;
        Shop.Shield.SetActive(true);
        Spawn(Gc.hazards[0], 0, 0);
        Host.Run(0.04);
        // The first asteroid hits the shield, leaving ship hp at 6 and the shield at 4. The four
        // further hits break it on the fifth, and every asteroid is destroyed.
        Assert.Equal((6f, 4), (Pc.hp, Shop.Shield.GetComponent<Shield>().HP));
        for (int hit = 0; hit < 4; hit++)
        {
            Assert.True(Shop.Shield.activeSelf);
            Spawn(Gc.hazards[0], 1.2f, 1.8f);
            Host.Run(0.04);
        }
        Assert.False(Shop.Shield.activeSelf);
        Assert.Equal(1, Count("ShieldBreak"));
        Assert.Equal(0, Count("Asteroid"));
    }
}
