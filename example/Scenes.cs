// The host's part, not the game's: builds the four scenes in code, as the engine would load them from
// scene files, and wires them as a scene file would. Every model, sprite and sound is a blank
// placeholder, and the sizes, speeds and rates are placeholders too.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the scenes in build order: Menu 0, SurvivalGame 1, BossGame 2, WithoutLifeGame 3.</summary>
    public static void Register()
    {
        // Swap runs each builder after the old scene is cleared, so every load builds fresh
        // objects. The lambdas fix the two flags for each game scene.
        SceneManager.Add("Menu", Menu);
        SceneManager.Add("SurvivalGame", () => Game(false, false));
        SceneManager.Add("BossGame", () => Game(true, false));
        SceneManager.Add("WithoutLifeGame", () => Game(false, true));
    }

    /// <summary>
    /// Parts go on before parenting so that a RectTransform, which replaces component 0, is the
    /// transform the parent records. If the object were parented first, the parent would keep the
    /// discarded Transform.
    /// </summary>
    static GameObject Go(string name, GameObject parent, params Component[] parts)
    {
        var g = new GameObject(name);
        foreach (var part in parts) g.AddComponent(part);
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }

    static GameObject Tagged(this GameObject g, string tag)
    {
        g.tag = tag;
        return g;
    }

    static GameObject At(this GameObject g, float x, float z)
    {
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static GameObject Hidden(this GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Every object sits at y 0, so the height of 1 always overlaps and x and z decide. A 0.2 by
    /// 0.6 bolt meets a 1 by 1 box when |dx| &lt; 0.6 and |dz| &lt; 0.8, half the summed sizes.
    /// </summary>
    static Collider Box(float x, float z) => new Collider { size = new Vector3(x, 1, z) };

    static Text Label(string name, GameObject parent) => Go(name, parent, new Text()).GetComponent<Text>();

    /// <summary>
    /// The Button is appended after the extra parts, so an Image or script passed in sits ahead of
    /// it on the object.
    /// </summary>
    static Button Click(string name, GameObject parent, Action click, params Component[] parts) =>
        Go(name, parent, parts.Append(new Button { onClick = click }).ToArray()).GetComponent<Button>();

    static Done_DestroyByContact Contact(int hp, int score, GameObject explosion) =>
        new Done_DestroyByContact { hp = hp, scoreValue = score, explosion = explosion, bonus = [] };

    static void Menu()
    {
        // The controller exists before its widgets so its fields can be filled as they are built.
        // No script reads them before Start, which the host sends on the frame after the build.
        var menu = new MenuController();
        Go("Menu", null, menu, new AudioSource());
        Go("Main Camera", null, new Camera()).Tagged("MainCamera");
        menu.MainMenuWidget = Go("MainMenu", null);
        Click("Play", menu.MainMenuWidget, menu.PlayClick);
        menu.SettingsButtonMainMenu = Click("Settings", menu.MainMenuWidget, menu.OpenSettingsClick, new RectTransform()).gameObject;
        Click("Help", menu.MainMenuWidget, menu.HelpClick);
        Click("Exit", menu.MainMenuWidget, menu.ExitClick);
        menu.SettingsMenuWidget = Go("SettingsMenu", null);
        menu.SettingsButtonSettingsMenu = Click("CloseSettings", menu.SettingsMenuWidget, menu.CloseSettingsClick, new RectTransform()).gameObject;
        Click("Music", menu.SettingsMenuWidget, menu.MusicClick, menu.MusicButton = new Image());
        Click("Sound", menu.SettingsMenuWidget, menu.SoundClick, menu.SoundButton = new Image());
        menu.SelectGameWidget = Go("SelectGame", null);
        Click("Survival", menu.SelectGameWidget, menu.StartSurvival);
        Click("Boss", menu.SelectGameWidget, menu.StartBoss);
        Click("WithoutLife", menu.SelectGameWidget, menu.StartWithoutLife);
        Click("BackFromSelect", menu.SelectGameWidget, menu.BackFromSelectClick);
        menu.HelpWidget = Go("Help", null);
        Click("Back", menu.HelpWidget, menu.BackClick);
        menu.FadeImage = Go("Fade", null).Hidden();
        menu.MusicOn = new Sprite { name = "MusicOn" };
        menu.MusicOff = new Sprite { name = "MusicOff" };
        menu.SoundOn = new Sprite { name = "SoundOn" };
        menu.SoundOff = new Sprite { name = "SoundOff" };
    }

    static void Game(bool bossMode, bool withoutBolts)
    {
        // All four scripts are made before their objects, so the cross references can be set by
        // plain assignment before Go attaches them. Pause and shop name each other.
        var gc = new Done_GameController { BossMode = bossMode, WithOutBolts = withoutBolts, spawnValues = new Vector3(6, 0, 16), hazardCount = 10 };
        var pause = new PauseController { gc = gc };
        var shop = new ShopController { gc = gc, pause = pause };
        var pc = new Done_PlayerController
        {
            speed = 10, tilt = 4, gc = gc, WithOutBolts = withoutBolts,
            boundary = new Done_Boundary { xMin = -6, xMax = 6, zMin = -4, zMax = 8 },
        };
        pause.sc = shop;
        shop.pc = pc;
        Go("GameController", null, gc, pause, shop, new AudioSource()).Tagged("GameController");
        gc.Parent = shop.Enemies = Go("Enemies", null);

        // Prefabs
        GameObject Effect(string name) =>
            Host.Prefab(Go(name, null, new Done_DestroyByTime { lifetime = 2 }, new AudioSource { volume = 0.5f }, new SoundController()));
        // Effect builds each effect, and Host.Prefab pulls it out of the scene roots until
        // Instantiate clones it. This one explosion prefab serves the asteroid, the enemy ship and
        // every boss part.
        var explosion = Effect("Explosion");
        var fx = Effect("BonusFX");
        pc.playerExplosion = Effect("PlayerExplosion");
        pc.bonusFX = [fx, fx, fx, fx];
        pc.shot = Host.Prefab(Go("Bolt", null, new Rigidbody(), Box(0.2f, 0.6f), new Done_Mover { speed = 20 }));
        pc.SuperBolt = Host.Prefab(Go("SuperBolt", null, new Rigidbody(), Box(0.6f, 0.6f), new Done_Mover { speed = 20 }).Tagged("Super"));
        var enemyBolt = Host.Prefab(Go("EnemyBolt", null, new Rigidbody(), Box(0.2f, 0.6f), new Done_Mover { speed = 10 },
            new Done_DestroyByContact { hp = 1 }).Tagged("EnemyBolt"));
        // Each pickup is tagged with its own name. Index 3 is BonusMoney, which the controller
        // also receives on its own.
        var pickups = new[] { "BonusHealth", "BonusAttackSpeed", "BonusAntiAS", "BonusMoney", "BonusAntiMoney", "BonusIm" }
            .Select(name => Host.Prefab(Go(name, null, new Rigidbody(), Box(1, 1), new Done_Mover { speed = -3 },
                new rotator { rotation = new Vector3(0, 1, 0) }).Tagged(name))).ToArray();
        gc.bonusMoney = pickups[3];
        var asteroid = Host.Prefab(Go("Asteroid", null, new Rigidbody(), Box(1, 1), new Done_Mover { speed = -5 },
            new Done_RandomRotator { tumble = 5 }, Contact(1, 10, explosion)).Tagged("Enemy"));
        // The ship stays a scene root until Host.Prefab below, so its ShotSpawn child and weapon
        // can be attached first. The child already left the roots when it was parented.
        var enemy = Go("EnemyShip", null, new Rigidbody(), Box(1, 1), new Done_Mover { speed = -5 }, new Done_RandomRotator(), new AudioSource(),
            new Done_DestroyByContact { hp = 2, scoreValue = 20, explosion = explosion, lowExplosion = Effect("Hit"), bonus = pickups }).Tagged("Enemy");
        var enemySpawn = Go("ShotSpawn", enemy).At(0, -0.6f).transform;
        // Euler(0, 180, 0) turns the spawn's forward from +z to -z, the side at local z -0.6 where
        // it sits.
        enemySpawn.rotation = Quaternion.Euler(0, 180, 0);
        // The weapon is added once the spawn exists. Clone redirects shotSpawn to each clone's own
        // ShotSpawn, while shot, a prefab outside the hierarchy, keeps pointing at the prefab.
        enemy.AddComponent(new Done_WeaponController { shot = enemyBolt, shotSpawn = enemySpawn, fireRate = 1.5f, delay = 0.5f });
        gc.hazards = [asteroid, asteroid, Host.Prefab(enemy)];

        // Boss and Boss2 stay scene roots until the bosses line below makes them prefabs. No frame
        // runs during a build, so they never get Start or Update as scene objects.
        var boss = Go("Boss", null, new BossDestroyer());
        Go("Body", boss, Box(4, 2), Contact(20, 500, explosion)).Tagged("Enemy");
        var turret = Go("Turret", boss, new LookAtTarget(), new AudioSource());
        turret.AddComponent(new Done_WeaponController { shot = enemyBolt, shotSpawn = Go("ShotSpawn", turret).At(0, 1).transform, fireRate = 2, delay = 1 });
        var boss2 = Go("Boss2", null, new Boss2DestroyerFull());
        // side gives mirror positions: LeftWing's two parts sit at x -2 and -3, RightWing's at 2
        // and 3, all at z 0.
        foreach (var (wing, side) in new[] { ("LeftWing", -1), ("RightWing", 1) })
        {
            var parts = Go(wing, boss2, new Boss2Destroyer());
            Go("Part", parts, Box(1, 1), Contact(5, 100, explosion)).Tagged("Enemy").At(side * 2, 0);
            Go("Part", parts, Box(1, 1), Contact(5, 100, explosion)).Tagged("Enemy").At(side * 3, 0);
        }
        // Random picks start at index 6, so the list runs past six entries.
        gc.bosses = Enumerable.Repeat(new[] { Host.Prefab(boss), Host.Prefab(boss2) }, 4).SelectMany(b => b).ToArray();

        // Widgets
        var game = Go("Game", null);
        gc.scoreText = Label("Score", game);
        gc.moneyText = Label("Money", game);
        pc.countbolt = Label("Bolts", game);
        var shieldTimer = Label("ShieldTimer", game);
        pc.health = Enumerable.Range(1, 6).Select(i => Go("Health" + i, game)).ToArray();
        gc.BackButton = Click("Pause", game, pause.ClickPause).gameObject;
        Click("Shop", game, pause.ClickShop);
        var disabler = new ShotDisabler { pc = pc };
        // The ShotDisabler goes on the SuperShot object ahead of its Button, and it gets that
        // Button back through bt.
        disabler.bt = Click("SuperShot", game, pc.SuperShot, disabler);

        pause.PauseWidget = Go("PauseMenu", null);
        Click("Resume", pause.PauseWidget, pause.ClickPause);
        Click("Menu", pause.PauseWidget, pause.ClickMenu);
        Click("Restart", pause.PauseWidget, pause.ClickRestart);

        pause.ShopWidget = Go("ShopMenu", null);
        // Each offer button gets a child Label whose ColorSeter holds both the button and the
        // label.
        Button Offer(string name, Action buy)
        {
            var button = Click(name, pause.ShopWidget, buy);
            var label = Label("Label", button.gameObject);
            label.gameObject.AddComponent(new ColorSeter { btn = button, txt = label });
            return button;
        }
        shop.WUButton = Offer("WU", shop.WUClick);
        shop.DAButton = Offer("DA", shop.DAClick);
        shop.HButton = Offer("H", shop.HClick);
        shop.SBButton = Offer("SB", shop.SBClick);
        shop.SHButton = Offer("SH", shop.SHClick);
        shop.WUText = Label("WUText", pause.ShopWidget);
        shop.DAText = Label("DAText", pause.ShopWidget);
        shop.HText = Label("HText", pause.ShopWidget);
        shop.SBText = Label("SBText", pause.ShopWidget);
        shop.SHText = Label("SHText", pause.ShopWidget);
        Click("Close", pause.ShopWidget, pause.ClickShop);

        gc.GameOverWidget = Go("GameOver", null);
        gc.ScoreText = Label("CurrentScore", gc.GameOverWidget);
        gc.WaveText = Label("Waves", gc.GameOverWidget);
        gc.BossText = Label("Bosses", gc.GameOverWidget);
        gc.BestScoreText = Label("BestScore", gc.GameOverWidget);
        // These share the names Menu and Restart with the pause menu's buttons. Host.Click takes
        // the first active match in root order, so if both menus are active, the pause menu's
        // button, built earlier, gets the click.
        Click("Menu", gc.GameOverWidget, pause.ClickMenu);
        Click("Restart", gc.GameOverWidget, pause.ClickRestart);
        pause.GameWidget = game;

        // The player's children in this order: the ship's mesh is child 2 and the shield child 4.
        var player = Go("Player", null, new Rigidbody(), Box(1, 1), new AudioSource(), pc).Tagged("Player");
        var front = Go("ShotSpawn", player).At(0, 0.6f);
        var left = Go("ShotSpawnLeft", player).At(-0.4f, 0.6f);
        var look = new Material();
        look.SetColor("_Color", new Color(1, 1, 1, 1));
        // The Ship is made third so it lands at child index 2. Adding or moving a child before
        // Shield shifts these indices.
        Go("Ship", player, new MeshRenderer { material = look });
        var right = Go("ShotSpawnRight", player).At(0.4f, 0.6f);
        // The Shield starts hidden with a 3 by 3 box, three times the ship's, and its script gets
        // the ShieldTimer label.
        shop.Shield = Go("Shield", player, Box(3, 3), new Shield { particle = Effect("ShieldBreak"), text = shieldTimer }).Tagged("Shield").Hidden();
        // The order here is front, left, right, which differs from the child order, where Ship
        // sits between left and right.
        pc.shotSpawn = [front.transform, left.transform, right.transform];

        // The 16 by 26 box at z 6 spans x -8 to 8 and z -7 to 19. It takes in the point (6, 0, 16)
        // and the player's limits of x ±6 and z -4 to 8.
        Go("Boundary", null, Box(16, 26), new Done_DestroyByBoundary { WithOutBolts = withoutBolts, text = gc.scoreText, goText = gc.ScoreText })
            .Tagged("Boundary").At(0, 6);
        Go("Background", null, new Done_BGScroller { scrollSpeed = -0.25f, tileSizeZ = 30 }).At(0, 10);
        // With the camera at z 5, ScreenToWorldPoint maps the screen centre (300, 450) to world
        // (0, 0, 5), and maps (350, 450) to x 1.
        Go("Main Camera", null, new Camera()).Tagged("MainCamera").At(0, 5);
    }
}
