// Stand-in for the Unity engine (not the engine): game objects, components and behaviours, with the
// members that src/ calls. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int id = ++count;
        /// <summary>
        /// A destroyed object is only flagged here. Since == is not overloaded, a destroyed object
        /// does not compare equal to null as it does in Unity.
        /// </summary>
        internal bool destroyed;

        public virtual string name { get; set; }

        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++count;
            return o;
        }

        /// <summary>
        /// Only a GameObject can be cloned here, since any other Object throws
        /// InvalidCastException, whereas Unity clones it.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Host.Clone((GameObject)original, position, rotation);

        /// <summary>
        /// Passing a component throws InvalidCastException, whereas Unity destroys just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Host.Destroy((GameObject)obj, t);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        /// <summary>A new object belongs to the current scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(new Transform());
            Host.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag, and no OnEnable or OnDisable is sent, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>For the host, as a scene file would: a Transform given here replaces the object's own.</summary>
        public T AddComponent<T>(T component) where T : Component
        {
            component.gameObject = this;
            if (component is Transform && components.Count > 0) components[0] = component;
            else components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.Objects().Find(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Call { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });

        /// <summary>
        /// This returns nothing, whereas Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(new Host.Call { owner = this, routine = routine });
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r) = (position, rotation);
                if (parentTransform != null) parentTransform.children.Remove(this); else Host.roots.Remove(gameObject);
                parentTransform = value;
                if (parentTransform != null) parentTransform.children.Add(this); else Host.roots.Add(gameObject);
                (position, rotation) = (p, r);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulerAngles) => localRotation *= Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
        public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

        /// <summary>Turns forward toward the target, keeping world up.</summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            if (d.magnitude == 0) return;
            const float degrees = 180 / MathF.PI;
            rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * degrees, MathF.Atan2(d.x, d.z) * degrees, 0);
        }
    }

    public class RectTransform : Transform { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Radians a second round its own direction.</summary>
        public Vector3 angularVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    }

    /// <summary>An axis-aligned trigger box of the size the scene sets, centred on its object.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color color) => colors[name] = color;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Sprite : Object { }

    /// <summary>Plays nothing: the placeholder clip lasts one second.</summary>
    public class AudioSource : Component
    {
        public float volume = 1;
        double until = -1;
        public bool isPlaying => Host.realTime < until;
        public void Play() => until = Host.realTime + 1;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>Looks straight down on a 600 x 900 px screen, 50 px to a unit.</summary>
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - 300) / 50, 0, transform.position.z + (p.y - 450) / 50);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored and nothing is added, whereas Unity adds the required component
        /// along with the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime => (float)Host.FrameTime;
        public static float timeScale = 1;
    }

    /// <summary>
    /// Only three key codes exist here, of Unity's many.
    /// </summary>
    public enum KeyCode { Escape, P, Space }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouse;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// The stored value comes back at once, with none of the smoothing Unity applies to
        /// keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetMouseButton(int button) => button == 0 && mouse;
    }

    /// <summary>Kept in memory while the program runs.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(string name) => Host.Load(name, 0);
        public static void LoadLevel(int index) => Host.Load(index, 0);
        /// <summary>
        /// The load always starts 0.5 s of real time later, a fixed delay, whereas Unity's timing
        /// depends on the loading.
        /// </summary>
        public static void LoadLevelAsync(string name) => Host.Load(name, 0.5);
        public static void Quit() => Host.quit = true;
    }
}
