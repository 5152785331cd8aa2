// Stand-in for the Unity engine (not the engine): the UI behaviours that src/ calls, and the scene list
// that Application's loading uses.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0, 1);
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
    }

    /// <summary>Holds the action that a click runs, wired by the scene as a scene file would.</summary>
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = new Color(1, 1, 1, 1), disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f) };
        public Action onClick;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scenes in build order, registered by the host with the code that builds each.</summary>
    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        public static void Add(string name, Action build) => scenes.Add((name, build));
    }
}
