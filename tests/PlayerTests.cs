/*
 * Tests the ship and the objects it meets in a loaded game scene. They cover axis and mouse
 * movement inside the boundary, volleys of bolts, super shots, pickups, hits and blinking
 * immunity, hazard hp and scoring, pickup drops, and objects leaving the boundary. Most tests
 * spawn prefabs taken from the game controller's hazards, bosses and Pickups arrays at chosen
 * positions. They then run Host for set times or frame by frame and read hp, texts, counts and
 * transforms. The default seed 1 passed to Load makes the random drops repeatable.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
    /// <summary>
    /// Reads the ship mesh's alpha, which is 0.1 while it is untouchable and blinking and 1 when it
    /// is normal.
    /// </summary>
    static float Alpha => Find("Ship").GetComponent<MeshRenderer>().material.GetColor("_Color").a;

    [Fact]
    public void The_axes_move_the_ship_inside_the_boundary_and_roll_it()
    {
        Load("SurvivalGame");
        Host.Axis("Horizontal", 1);
        Host.Run(0.2);
        var ship = Find("Player").transform;
        // A full axis for 0.2 s is expected to move the ship 2 units, which means 10 units per
        // second. The roll check expects sin 40° ≈ 0.643.
        Assert.Equal(2, ship.position.x, 1);
        Assert.Equal(MathF.Sin(40 * MathF.PI / 180), -(ship.rotation * new Vector3(1, 0, 0)).y, 3);
        Host.Axis("Vertical", -1);
        // A further second would carry the ship to about x 12 and z -10, so these ranges show it
        // being held at the boundary near x 6 and z -4.
        Host.Run(1);
        Assert.InRange(ship.position.x, 6, 6.21f);
        Assert.InRange(ship.position.z, -4.21f, -4);
        Assert.Equal(0, ship.position.y);
    }

    [Fact]
    public void A_held_mouse_eases_the_ship_toward_the_pointer_only_below_world_z_10()
    {
        Load("SurvivalGame");
        var ship = Find("Player").transform;
        // Per the test name, a pointer that maps beyond world z 10 is ignored, so the ship stays
        // at z 0.
        Host.Mouse(300, 900);
        Host.Run(0.5);
        Assert.Equal(0, ship.position.z);
        Host.Mouse(200, 500);
        Host.Run(1);
        Assert.Equal(-2, ship.position.x, 1);
        Assert.Equal(7, ship.position.z, 1);
        // Releasing the mouse stops the easing, and the ship keeps its last position.
        Host.MouseUp();
        Host.Run(0.5);
        Assert.Equal(7, ship.position.z, 1);
    }

    [Fact]
    public void The_ship_fires_one_two_or_three_bolts_a_shot_from_its_spawn_points_and_none_without_bolts()
    {
        foreach (var (weapons, spacing, xs) in new[] { (1, 0.32f, new[] { 0f }), (2, 0.36f, new[] { -0.4f, 0.4f }), (3, 0.42f, new[] { -0.4f, 0, 0.4f }) })
        {
            Load("SurvivalGame");
            Gc.hazardCount = 0;
            Pc.WeaponCount = weapons;
            Pc.Reload();
            Host.Run(1);
            // Groups the bolts by z rounded to 0.1, so each group is one volley, ordered from
            // nearest to farthest.
            var shots = Host.Objects().Where(g => g.name == "Bolt").GroupBy(g => MathF.Round(g.transform.position.z, 1)).OrderBy(s => s.Key).ToList();
            Assert.All(shots, s => Assert.Equal(xs, s.Select(g => g.transform.position.x).Order()));
            // Successive volleys are expected spacing × 20 apart in z. With one weapon that is
            // 0.32 × 20 = 6.4 units.
            Assert.Equal(spacing * 20, shots[1].Key - shots[0].Key, 1);
        }
        Load("WithoutLifeGame");
        Host.Run(1);
        Assert.Equal(0, Count("Bolt"));
    }

    [Fact]
    public void A_super_shot_spends_a_bolt_and_kills_the_hazards_under_Enemies_it_touches()
    {
        Load("WithoutLifeGame");
        Pc.sbCount = 1;
        Host.Run(0.04);
        Assert.Equal("1", Text("Bolts"));
        // Only inLine is parented under Enemies. Loose lies on the same x line further up, so
        // surviving the super bolt shows that only Enemies' children are killed.
        var inLine = Spawn(Gc.hazards[0], 0, 6);
        inLine.transform.parent = Find("Enemies").transform;
        var loose = Spawn(Gc.hazards[0], 0, 10);
        Host.Press(KeyCode.Space);
        Host.Run(0.04);
        Assert.Equal(1, Count("SuperBolt"));
        Assert.Equal("0", Text("Bolts"));
        // Spending the last super bolt disables the SuperShot button as well as updating the Bolts
        // text.
        Assert.False(Get<UnityEngine.UI.Button>("SuperShot").interactable);
        Host.Run(0.6);
        Assert.Equal(1, Count("SuperBolt"));
        Assert.True(Gone(inLine));
        Assert.False(Gone(loose));
    }

    [Fact]
    public void A_money_pickup_adds_1000_and_is_used_up()
    {
        Load("SurvivalGame");
        Spawn(Pickups[3], 0, 0);
        Host.Run(0.04);
        Assert.Equal("Money: 1000", Text("Money"));
        // The money pickup removes itself and leaves one BonusFX effect behind.
        Assert.Equal(0, Count("BonusMoney"));
        Assert.Equal(1, Count("BonusFX"));
    }

    [Fact]
    public void Pickups_heal_change_the_fire_rate_empty_the_money_and_make_the_ship_immune()
    {
        Load("SurvivalGame");
        Spawn(Pickups[0], 0, 0);
        Host.Run(0.04);
        Assert.Equal(("Score: 100", "Money: 100", 6f), (Text("Score"), Text("Money"), Pc.hp));

        // Pickup 4 zeroes score and money and costs an hp, from 6 to 5.
        Spawn(Pickups[4], 0, 0);
        Host.Run(0.04);
        Assert.Equal(("Score: 0", "Money: 0", 5f), (Text("Score"), Text("Money"), Pc.hp));
        // Waits 3.1 s, longer than the 3-second untouchable window seen in the hit test, before
        // the next pickup is spawned on the ship.
        Host.Run(3.1);
        Spawn(Pickups[0], 0, 0);
        Host.Run(0.04);
        Assert.Equal(6, Pc.hp);
        Assert.NotNull(Find("Health6"));

        // Pickup 1 sets the fire rate to 0.15 and pickup 2 sets it to 0.5. Each reverts to 0.3
        // within 3.1 s.
        foreach (var (pickup, rate) in new[] { (1, 0.15f), (2, 0.5f) })
        {
            Spawn(Pickups[pickup], 0, 0);
            Host.Run(0.04);
            Assert.Equal(rate, Pc.fireRate);
            Host.Run(3.1);
            Assert.Equal(0.3f, Pc.fireRate);
        }

        Spawn(Pickups[5], 0, 0);
        Host.Run(0.04);
        Assert.False(Pc.GetComponent<Collider>().enabled);
        Assert.Equal(0.1f, Alpha);
        Spawn(Gc.hazards[0], 0, 0);
        // Pickup 5 turns the collider off and fades the ship to alpha 0.1. A hazard left on the
        // ship for 2.9 s does no harm, and by 3.0 s the ship is back to normal.
        Host.Run(2.9);
        Assert.Equal(6, Pc.hp);
        Host.Run(0.1);
        Assert.True(Pc.GetComponent<Collider>().enabled);
        Assert.Equal(1, Alpha);
    }

    [Fact]
    public void A_hit_costs_an_hp_an_icon_and_a_weapon_and_the_ship_blinks_untouchable_for_3_seconds()
    {
        Load("SurvivalGame");
        Pc.WeaponCount = 3;
        Spawn(Gc.hazards[0], 0, 0);
        Host.Run(0.04);
        Assert.Equal((5f, 2), (Pc.hp, Pc.WeaponCount));
        Assert.Null(Find("Health6"));
        Assert.False(Pc.GetComponent<Collider>().enabled);
        // Samples the alpha over 100 single frames. Seeing both 0.1 and 1 shows that the ship
        // blinks instead of staying faded.
        var seen = Enumerable.Range(0, 100).Select(_ => { Host.Frame(); return Alpha; }).ToList();
        Assert.Contains(0.1f, seen);
        Assert.Contains(1f, seen);
        Host.Run(1.1);
        Assert.True(Pc.GetComponent<Collider>().enabled);
        Assert.Equal(1, Alpha);

        // With imm set, a hazard on the ship leaves hp at 5.
        Pc.imm = true;
        Spawn(Gc.hazards[0], 0, 0);
        Host.Run(0.04);
        Assert.Equal(5, Pc.hp);
    }

    [Fact]
    public void A_bolt_costs_a_hazard_an_hp_and_the_last_one_scores_and_explodes_it()
    {
        Load("SurvivalGame");
        Gc.hazardCount = 0;
        var enemy = Spawn(Gc.hazards[2], 0, 8);
        var hp = enemy.GetComponent<Done_DestroyByContact>();
        // Steps frame by frame, up to 100, until the first bolt lands. The enemy starts at hp 2,
        // and the first hit leaves 1 and one Hit effect.
        for (int frame = 0; frame < 100 && hp.hp == 2; frame++) Host.Frame();
        Assert.Equal(1, hp.hp);
        Assert.Equal(1, Count("Hit"));
        for (int frame = 0; frame < 100 && hp.hp == 1; frame++) Host.Frame();
        Assert.True(Gone(enemy));
        Assert.Equal("Score: 20", Text("Score"));
        Assert.Equal(1, Count("Explosion"));

        // Two bolts are placed on one asteroid, yet the score rises by only 10, from 20 to 30, and
        // one more explosion appears.
        Spawn(Gc.hazards[0], 4, 5);
        Spawn(Pc.shot, 4, 5);
        Spawn(Pc.shot, 4, 5);
        Host.Run(0.04);
        Assert.Equal("Score: 30", Text("Score"));
        Assert.Equal(2, Count("Explosion"));
    }

    [Fact]
    public void Enemies_drop_a_pickup_about_one_time_in_ten_and_the_listed_tags_ignore_each_other()
    {
        Load("SurvivalGame");
        Gc.hazardCount = 0;
        for (int i = 0; i < 30; i++)
        {
            var enemy = Spawn(Gc.hazards[2], i - 15, 30);
            // Dropping each enemy to hp 1 lets one bolt kill it, so 30 kills happen in one short
            // run. About one drop in ten gives roughly 3, and the range 1 to 6 allows for the
            // draw.
            enemy.GetComponent<Done_DestroyByContact>().hp = 1;
            Spawn(Pc.shot, i - 15, 30);
        }
        Host.Run(0.04);
        Assert.InRange(Host.Objects().Count(g => g.tag.StartsWith("Bonus")), 1, 6);

        // Two asteroids spawned on one spot, and an enemy bolt spawned with a player bolt, must
        // all survive their overlap.
        var rock = Spawn(Gc.hazards[0], 3, 5);
        Spawn(Gc.hazards[0], 3, 5);
        var enemyBolt = Spawn(Gc.hazards[2].GetComponent<Done_WeaponController>().shot, -3, 5);
        Spawn(Pc.shot, -3, 5);
        Host.Run(0.04);
        Assert.Equal(2, Count("Asteroid"));
        Assert.False(Gone(enemyBolt));
        Assert.False(Gone(rock));
    }

    [Fact]
    public void Whatever_leaves_the_boundary_is_removed_and_an_escaped_enemy_costs_5_score()
    {
        Load("SurvivalGame");
        Gc.AddScore(100);
        var rock = Spawn(Gc.hazards[0], 4, -7);
        var pickup = Spawn(Pickups[0], -4, -7);
        Host.Run(0.2);
        Assert.True(Gone(rock));
        Assert.True(Gone(pickup));
        // Only the rock costs points when it leaves the boundary, so 100 becomes 95. The pickup
        // leaving costs nothing.
        Assert.Equal("Score: 95", Text("Score"));
    }

    [Fact]
    public void Without_bolts_the_escaped_enemies_are_the_score_on_the_game_over_screen_too()
    {
        Load("WithoutLifeGame");
        Spawn(Gc.hazards[0], 4, -7);
        Spawn(Gc.hazards[2], -4, -7);
        Host.Run(0.2);
        // Without bolts each escaped enemy adds 1 to the score, so two give 2. The game-over text
        // then uses "Score:" instead of the "Current Score:" shown in other modes.
        Assert.Equal("Score: 2", Text("Score"));
        Gc.GameOver();
        Host.Run(0.04);
        Assert.Equal("Score: 2", Text("CurrentScore"));
    }

    [Fact]
    public void Movers_rotators_the_background_effects_turrets_and_weapons_run_on_their_own()
    {
        Load("SurvivalGame");
        Gc.hazardCount = 0;
        Pc.imm = true;
        var rock = Spawn(Gc.hazards[0], 5, 10);
        var pickup = Spawn(Pickups[0], -5, 10);
        Spawn(Gc.bosses[0], 0, 16);
        var effect = Spawn(Gc.hazards[0].GetComponent<Done_DestroyByContact>().explosion, 0, 10);
        var turned = (rock.transform.rotation, pickup.transform.rotation);
        Host.Run(1);
        // The rock is expected to drift 5 units a second and the pickup 3, both toward -z, while
        // both also rotate.
        Assert.Equal(5, 10 - rock.transform.position.z, 1);
        Assert.Equal(3, 10 - pickup.transform.position.z, 1);
        Assert.NotEqual(turned, (rock.transform.rotation, pickup.transform.rotation));
        Assert.Equal(-1, Find("Turret").transform.forward.z, 2);
        Assert.Equal(0, Count("EnemyBolt"));
        Host.Run(0.2);
        var shot = Find("EnemyBolt");
        // The boss fires nothing in its first second, then sends an EnemyBolt at 10 units a second
        // toward -z. A different bolt has replaced it 2 s later.
        Assert.Equal(-10, shot.GetComponent<Rigidbody>().velocity.z, 2);
        Assert.False(Gone(effect));
        Host.Run(2);
        Assert.NotSame(shot, Find("EnemyBolt"));
        Assert.True(Gone(effect));
        // The background stays between z 10 and 40 at 3.2 s and again after 40 s more, however
        // long it scrolls.
        Assert.InRange(Find("Background").transform.position.z, 10, 40);
        Host.Run(40);
        Assert.InRange(Find("Background").transform.position.z, 10, 40);
    }
}
