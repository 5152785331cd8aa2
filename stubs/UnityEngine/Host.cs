// Stand-in for the Unity engine (not the engine): the engine's own part, the scene, the frame loop,
// trigger physics and scene loading, and what the host calls to drive it (public for the example and
// the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double due;
            public float repeat;
        }

        public const double FrameTime = 0.02;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Call> invokes = new List<Call>(), routines = new List<Call>();
        static List<(GameObject target, double due)> doomed = new List<(GameObject, double)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int nextScene = -1;
        static double nextSceneAt;
        internal static double realTime;

        /// <summary>Set by Application.Quit: the host's run ends.</summary>
        public static bool quit;

        /// <summary>Starts over with no scene, no scenes registered, empty PlayerPrefs and Random seeded.</summary>
        public static void Reset(int seed = 0)
        {
            roots.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear(); touching.Clear();
            SceneManager.scenes.Clear(); PlayerPrefs.values.Clear();
            Input.pressed.Clear(); Input.down.Clear(); Input.axes.Clear(); Input.mouse = false;
            Time.now = realTime = 0; Time.timeScale = AudioListener.volume = 1;
            nextScene = -1; quit = false; Application.loadedLevel = 0;
            Random.source = new System.Random(seed);
        }

        /// <summary>Keeps a built object out of the scene, as a prefab that Instantiate clones.</summary>
        public static GameObject Prefab(GameObject g)
        {
            roots.Remove(g);
            return g;
        }

        /// <summary>The scene's objects that are active in the hierarchy, parents before their children.</summary>
        public static List<GameObject> Objects()
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.active) return;
                list.Add(g);
                foreach (var c in g.transform.children) Walk(c.gameObject);
            }
            foreach (var g in roots) Walk(g);
            return list;
        }

        public static void Press(KeyCode key) => Input.pressed.Add(key);
        public static void Axis(string name, float value) => Input.axes[name] = value;
        public static void Mouse(float x, float y) { Input.mouse = true; Input.mousePosition = new Vector3(x, y, 0); }
        public static void MouseUp() => Input.mouse = false;

        /// <summary>Clicks the active button of that name; false when there is none. A disabled one does nothing.</summary>
        public static bool Click(string name)
        {
            var button = Objects().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null) return false;
            if (button.interactable) Report(name, () => button.onClick?.Invoke());
            return true;
        }

        /// <summary>Runs frames for that much real time, or until Quit.</summary>
        public static void Run(double seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !quit; i--) Frame();
        }

        /// <summary>
        /// FixedUpdate runs once a frame on the same scaled 0.02 s step as Update, not at Unity's
        /// separate fixed rate. Only Start, FixedUpdate, Update, the two trigger messages and
        /// invoked methods are sent, so Awake, OnEnable, OnDisable and OnDestroy never run.
        /// </summary>
        public static void Frame()
        {
            (Input.down, Input.pressed) = (Input.pressed, Input.down);
            Time.deltaTime = (float)FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            realTime += FrameTime;
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics();
            }
            Each("Update");
            foreach (var c in invokes.ToArray())
            {
                if (c.owner.gameObject.destroyed) invokes.Remove(c);
                else if (Due(c.due))
                {
                    if (c.repeat > 0) c.due += c.repeat; else invokes.Remove(c);
                    Send(c.owner, c.method);
                }
            }
            foreach (var c in routines.ToArray())
            {
                // Only destruction ends a coroutine here, whereas Unity also stops it when the
                // owner's object is deactivated.
                if (c.owner.gameObject.destroyed) routines.Remove(c);
                else if (Due(c.due)) { routines.Remove(c); Resume(c); }
            }
            foreach (var d in doomed.ToArray())
                if (Due(d.due)) { doomed.Remove(d); Remove(d.target); }
            if (nextScene >= 0 && realTime >= nextSceneAt - 1e-9) Swap();
            Input.down.Clear();
        }

        static bool Due(double due) => Time.now >= due - 1e-6;

        static IEnumerable<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>Calls a script's method by name, whatever its access; an exception is printed, as the engine's console would.</summary>
        static void Send(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Report(key.Item1.Name + "." + method, () => m.Invoke(target, args));
        }

        static void Report(string where, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t) e = t.InnerException;
                Console.WriteLine($"{where}: {e.GetType().Name}: {e.Message}");
            }
        }

        internal static void Resume(Call c)
        {
            bool more = false;
            Report(c.owner.GetType().Name + " coroutine", () => more = c.routine.MoveNext());
            if (!more) return;
            c.due = Time.now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(c);
        }

        /// <summary>Moves rigidbodies, then sends OnTriggerEnter and OnTriggerExit for boxes that begin or stop overlapping.</summary>
        static void Physics()
        {
            // Unlike Unity, bodies move with no gravity, drag or collisions, and boxes ignore
            // rotation. Trigger messages reach every overlapping pair, whether or not either
            // object has a Rigidbody.
            var live = Objects();
            foreach (var rb in live.SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                rb.transform.position += rb.velocity * Time.deltaTime;
                var w = rb.angularVelocity;
                if (w.magnitude > 0)
                    rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * Time.deltaTime * 180 / MathF.PI, w) * rb.transform.rotation;
            }
            var boxes = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).OrderBy(c => c.id).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                        if (!touching.Contains((boxes[i], boxes[j]))) enter.Add((boxes[i], boxes[j]));
                    }
            // A destroyed, disabled or deactivated collider sends no exit.
            var exit = touching.Where(p => !now.Contains(p) && Live(p.Item1) && Live(p.Item2)).ToList();
            touching = now;
            foreach (var (a, b) in enter) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
            foreach (var (a, b) in exit) { Message(a, "OnTriggerExit", b); Message(b, "OnTriggerExit", a); }
        }

        static bool Live(Collider c) => c.enabled && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = a.transform.position, q = b.transform.position, s = (a.size + b.size) * 0.5f;
            return Math.Abs(p.x - q.x) < s.x && Math.Abs(p.y - q.y) < s.y && Math.Abs(p.z - q.z) < s.z;
        }

        static void Message(Collider to, string method, Collider other)
        {
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, method, other);
        }

        /// <summary>Clones the whole hierarchy into the scene; references into the original point into the clone.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            void Copy(GameObject g)
            {
                var c = (GameObject)g.Copy();
                map[g] = c;
                c.components = g.components.Select(k => (Component)(map[k] = k.Copy())).ToList();
                foreach (var t in g.transform.children) Copy(t.gameObject);
            }
            Copy(original);
            foreach (var o in map.Values.OfType<Component>())
            {
                for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(o);
                        if (v is Object x && map.TryGetValue(x, out var y)) f.SetValue(o, y);
                        else if (v is Object[] a)
                        {
                            var n = (Object[])a.Clone();
                            for (int i = 0; i < n.Length; i++)
                                if (n[i] != null && map.TryGetValue(n[i], out var e)) n[i] = e;
                            f.SetValue(o, n);
                        }
                        else if (v is List<Transform> l) f.SetValue(o, l.Select(e => (Transform)map[e]).ToList());
                    }
                if (o is MonoBehaviour m) m.started = false;
            }
            var root = (GameObject)map[original];
            // The clone is always made active, whereas Unity's clone keeps the original's active
            // state.
            root.active = true;
            root.transform.parentTransform = null;
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            roots.Add(root);
            return root;
        }

        internal static void Destroy(GameObject g, float t) => doomed.Add((g, t > 0 ? Time.now + t : double.MinValue));

        static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            var parent = g.transform.parent;
            if (parent != null) parent.children.Remove(g.transform); else roots.Remove(g);
            void Mark(GameObject o)
            {
                o.destroyed = true;
                foreach (var c in o.transform.children) Mark(c.gameObject);
            }
            Mark(g);
        }

        internal static void Load(string name, double delay)
        {
            int index = SceneManager.scenes.FindIndex(s => s.name == name);
            if (index < 0) Debug.Log($"Scene '{name}' is not in the build");
            else Load(index, delay);
        }

        internal static void Load(int index, double delay) => (nextScene, nextSceneAt) = (index, realTime + delay);

        static void Swap()
        {
            foreach (var g in roots.ToArray()) Remove(g);
            invokes.Clear(); routines.Clear(); doomed.Clear(); touching.Clear();
            Application.loadedLevel = nextScene;
            nextScene = -1;
            SceneManager.scenes[Application.loadedLevel].build();
        }
    }
}
