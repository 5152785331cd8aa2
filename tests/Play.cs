using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the scenes through the stand-in as the game does: Menu first, then the scene asked for.</summary>
public abstract class Play
{
    protected static void Load(string scene, int seed = 1)
    {
        Host.Reset(seed);
        Scenes.Register();
        Application.LoadLevel("Menu");
        Host.Run(0.04);
        if (scene == "Menu") return;
        Application.LoadLevel(scene);
        Host.Run(0.04);
    }

    protected static GameObject Find(string name) => Host.Objects().FirstOrDefault(g => g.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static bool Gone(GameObject g) => !Host.Objects().Contains(g);
    protected static int Count(string name) => Host.Objects().Count(g => g.name == name);
    protected static Done_GameController Gc => Get<Done_GameController>("GameController");
    protected static Done_PlayerController Pc => Get<Done_PlayerController>("Player");
    protected static ShopController Shop => Get<ShopController>("GameController");
    protected static Transform[] Children(string name) =>
        Enumerable.Range(0, Find(name).transform.childCount).Select(Find(name).transform.GetChild).ToArray();
    protected static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

    protected static GameObject Spawn(GameObject prefab, float x, float z) =>
        (GameObject)Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);

    /// <summary>The pickups, in the order the enemy ship drops them from.</summary>
    protected static GameObject[] Pickups => Gc.hazards[2].GetComponent<Done_DestroyByContact>().bonus;
}
