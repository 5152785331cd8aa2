/*
 * Tests the wave schedule and the game flow around it. That covers start and spawn waits, the
 * spawn line, difficulty steps, money pickups and boss turns per mode, and score clamping and game
 * over. It also covers the final death, the pause and menu return that follow, and boss deaths.
 * Tests usually preset waveCount, hazardCount or bossCount on the game controller just after Load.
 * They then run Host past the 1 s start wait and read the controller's fields, the scene objects
 * and the UI texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Wave = Done_GameController.WaveType;

public class WaveTests : Play
{
    [Fact]
    public void After_startWait_a_wave_spawns_its_hazards_on_the_spawn_line_under_Enemies()
    {
        Load("SurvivalGame");
        var enemies = Find("Enemies").transform;
        // Nothing spawns during the 1 s start wait, and the first hazard appears at 1.0 s on z
        // near 16 with x within ±6. The next follows 0.75 s later.
        Host.Run(0.9);
        Assert.Equal(0, enemies.childCount);
        Host.Run(0.1);
        Assert.Equal(1, enemies.childCount);
        var spawned = enemies.GetChild(0).position;
        Assert.InRange(spawned.z, 15.8f, 16);
        Assert.InRange(spawned.x, -6, 6);
        Host.Run(0.75);
        Assert.Equal(2, enemies.childCount);
        Host.Run(7);
        Assert.Equal(1, Gc.waveCount);
    }

    [Fact]
    public void Difficulty_steps_at_waves_5_15_23_and_27()
    {
        foreach (var (wave, hazards, spawnWait, waveWait) in new[] { (5, 10, 0.65f, 3.5f), (15, 15, 0.75f, 4.5f), (23, 18, 0.75f, 4.3f), (27, 20, 0.75f, 4f) })
        {
            Load("SurvivalGame");
            // Presetting waveCount and running 1.1 s lets the next wave start. Its hazard count
            // and waits are then read, for example 10, 0.65 and 3.5 at wave 5.
            Gc.waveCount = wave;
            Host.Run(1.1);
            Assert.Equal((hazards, spawnWait, waveWait), (Gc.hazardCount, Gc.spawnWait, Gc.waveWait));
        }
    }

    [Fact]
    public void A_money_pickup_may_follow_a_wave_and_bosses_follow_every_fifth_in_order_then_at_random()
    {
        Load("SurvivalGame");
        Gc.waveCount = 4;
        Gc.hazardCount = 0;
        // With bossCount 1, the boss after wave 5 is the second in the bosses array, Boss2. That
        // shows bosses are taken in order.
        Gc.bossCount = 1;
        Host.Run(3.1);
        Assert.Equal(1, Count("BonusMoney"));
        Host.Run(2);
        Assert.Equal(Wave.boss, Gc.currentType);
        Assert.NotNull(Find("Boss2"));

        Load("SurvivalGame");
        Gc.waveCount = 4;
        Gc.hazardCount = 0;
        // Once bossCount reaches the array length, exactly one boss of either kind is chosen at
        // random.
        Gc.bossCount = Gc.bosses.Length;
        Host.Run(5.1);
        Assert.Equal(1, Count("Boss") + Count("Boss2"));
    }

    [Fact]
    public void Boss_mode_sends_a_boss_after_every_wave_and_without_bolts_sends_none()
    {
        Load("BossGame");
        Gc.hazardCount = 0;
        Host.Run(5.1);
        Assert.NotNull(Find("Boss"));
        Assert.Equal(5, Gc.waveCount);

        Load("WithoutLifeGame");
        Gc.waveCount = 4;
        Gc.hazardCount = 0;
        // Without bolts, wave 5 stays an asteroid wave with no boss. By 5.2 s wave 6 has begun
        // with a spawnWait of 0.75.
        Host.Run(4.9);
        Assert.Equal(5, Gc.waveCount);
        Assert.Equal(Wave.asteroids, Gc.currentType);
        Assert.DoesNotContain(Host.Objects(), g => g.name.StartsWith("Boss"));
        Host.Run(0.3);
        Assert.Equal((6, 0.75f), (Gc.waveCount, Gc.spawnWait));
    }

    [Fact]
    public void Score_stays_at_zero_or_more_and_score_and_money_stop_at_game_over()
    {
        Load("SurvivalGame");
        Gc.AddScore(30);
        Assert.Equal("Score: 30", Text("Score"));
        // Subtracting 50 from 30 clamps the score to 0.
        Gc.AddScore(-50);
        Assert.Equal("Score: 0", Text("Score"));
        Gc.AddMoney(700);
        Assert.Equal("Money: 700", Text("Money"));
        PlayerPrefs.SetInt("BestScore", 100);
        Gc.GameOver();
        // After GameOver, score and money ignore additions. The best score stays 100 because 0 is
        // lower.
        Gc.AddScore(10);
        Gc.AddMoney(10);
        Assert.Equal(("Score: 0", "Money: 700"), (Text("Score"), Text("Money")));
        Assert.Equal("Best Score: 100", Text("BestScore"));
    }

    [Fact]
    public void The_last_hp_ends_the_game_then_it_pauses_and_Escape_goes_to_the_menu()
    {
        Load("SurvivalGame");
        Gc.AddScore(50);
        Pc.hp = 1;
        Spawn(Gc.hazards[0], 0, 0);
        // The last hp removes the player, leaves one PlayerExplosion and hides the Pause button.
        // It also fills the game-over texts and saves 50 as the new best.
        Host.Run(0.06);
        Assert.Null(Find("Player"));
        Assert.Equal(1, Count("PlayerExplosion"));
        Assert.Null(Find("Pause"));
        Assert.Equal(["Current Score: 50", "Waves: 0", "Bosses: 0", "Best Score: 50"], new[] { "CurrentScore", "Waves", "Bosses", "BestScore" }.Select(Text));
        Assert.Equal(50, PlayerPrefs.GetInt("BestScore"));
        // Time keeps running until about 1 s after the death, then the game pauses with PauseMenu
        // shown. Escape then returns to level 0.
        Host.Run(0.9);
        Assert.Equal(1, Time.timeScale);
        Host.Run(0.1);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("PauseMenu"));
        Host.Press(KeyCode.Escape);
        Host.Run(0.04);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void A_boss_dies_with_its_body_and_asteroid_waves_return_a_second_later()
    {
        Load("SurvivalGame");
        Pc.imm = true;
        Gc.waveCount = 4;
        Gc.hazardCount = 0;
        Host.Run(5.1);
        // Frames are stepped, up to 500, until the boss Body is gone. Its death scores 500, and
        // the Boss object is removed on the following frame.
        for (int frame = 0; frame < 500 && Find("Body") != null; frame++) Host.Frame();
        Assert.Equal("Score: 500", Text("Score"));
        Host.Frame();
        Assert.Null(Find("Boss"));
        // The boss turn lasts about a second after its death, after which bossCount becomes 1 and
        // asteroid waves resume.
        Host.Run(0.9);
        Assert.Equal((0, Wave.boss), (Gc.bossCount, Gc.currentType));
        Host.Run(0.1);
        Assert.Equal((1, Wave.asteroids), (Gc.bossCount, Gc.currentType));

        var boss = Spawn(Gc.bosses[0], 0, 12);
        // Destroying every child of a spawned boss also removes the boss itself and counts it,
        // bringing bossCount to 2.
        foreach (var part in Children("Boss")) Object.Destroy(part.gameObject);
        Host.Run(1.04);
        Assert.True(Gone(boss));
        Assert.Equal(2, Gc.bossCount);
    }

    [Fact]
    public void Boss2_loses_each_wing_with_its_parts_and_dies_with_both()
    {
        Load("SurvivalGame");
        Spawn(Gc.bosses[1], 0, 12);
        Host.Run(0.04);
        // Killing one wing's parts removes that wing only. Boss2 dies, and is counted a second
        // later, only after both wings are gone.
        foreach (var part in Children("LeftWing")) part.GetComponent<Done_DestroyByContact>().Die();
        Host.Run(0.04);
        Assert.Null(Find("LeftWing"));
        Assert.NotNull(Find("Boss2"));
        foreach (var part in Children("RightWing")) part.GetComponent<Done_DestroyByContact>().Die();
        Host.Run(0.06);
        Assert.Null(Find("Boss2"));
        Host.Run(1);
        Assert.Equal(1, Gc.bossCount);
    }
}
