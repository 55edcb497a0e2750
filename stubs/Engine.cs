// Stand-in for the game engine (not the engine itself): the frame loop and the host's part. The
// example and the tests are the host: they build a level from plain objects, register it for
// Application.LoadLevel, press keys, set axes and the mouse, step frames, and read the lines that
// each frame showed (GUI draws, sounds, animator changes, Debug.Log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<GameObject, double> doomed = new Dictionary<GameObject, double>();
        private static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static List<string> lines = new List<string>();
        internal static double time;
        private static int frame;
        internal static int? levelToLoad;
        internal static string guiRotation = "";

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>The active objects of the scene.</summary>
        public static List<GameObject> Objects
        {
            get { return scene.Where(g => g.activeInHierarchy).ToList(); }
        }

        /// <summary>Registers what builds a level, for Start and Application.LoadLevel.</summary>
        public static void Level(int index, Action build)
        {
            levels[index] = build;
        }

        /// <summary>Launches afresh: clears the scene, time and input, then builds the level.</summary>
        public static void Start(int index)
        {
            Time.timeScale = 1f;
            HasQuit = false;
            Input.Clear();
            lines = new List<string>();
            Load(index);
        }

        /// <summary>Keeps an object and its children out of the scene until Instantiate copies it.</summary>
        public static void Prefab(GameObject prefab)
        {
            Walk(prefab, g =>
            {
                g.inScene = false;
                scene.Remove(g);
            });
        }

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
            Input.up.Add(key);
        }

        public static void Axis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>Moves the mouse to a point in pixels, y up.</summary>
        public static void Mouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }

        public static void MouseButton(int button, bool down)
        {
            Input.mouseHeld[button] = down;
            (down ? Input.mouseDown : Input.mouseUp)[button] = true;
        }

        /// <summary>One frame of the given seconds; returns the lines it showed, with those of what the
        /// host called since the last frame.</summary>
        public static List<string> Step(float seconds)
        {
            // Each frame runs OnEnable, Start and Update, then overlap messages, Invoke calls,
            // coroutines and OnGUI. FixedUpdate and LateUpdate are never called, and overlaps are
            // found after Update. Unity calls both and runs its physics step, with its trigger and
            // collision messages, before Update.
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (GameObject g in scene.ToList())
                EnterOne(g);
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            }
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
            {
                if (b.started && Live(b))
                    Call(b, "Update", null, false);
            }
            Touch();
            RunInvokes();
            foreach (Routine r in routines.ToList())
            {
                if (routines.Contains(r) && r.frame < frame && time >= r.wake)
                    Advance(r);
            }
            GUI.clickTaken = false;
            foreach (EventType type in Input.GuiEvents())
            {
                Event.current.type = type;
                foreach (MonoBehaviour b in Active<MonoBehaviour>())
                {
                    guiRotation = "";
                    if (Live(b))
                        Call(b, "OnGUI", null, false);
                }
            }
            foreach (GameObject g in doomed.Where(d => d.Value <= time).Select(d => d.Key).ToList())
                DestroyNow(g);
            if (levelToLoad.HasValue)
                Load(levelToLoad.Value);
            Input.EndFrame();
            List<string> shown = lines;
            lines = new List<string>();
            return shown;
        }

        internal static void Line(string line)
        {
            lines.Add(line);
        }

        internal static string F(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static void Load(int index)
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null).ToList())
                DestroyNow(g);
            scene.Clear();
            invokes.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            levelToLoad = null;
            Application.loadedLevel = index;
            levels[index]();
        }

        // The components of a kind on the scene's active objects, in scene order.
        internal static List<T> Active<T>()
        {
            return Objects.SelectMany(g => g.components.OfType<T>()).ToList();
        }

        private static bool Live(MonoBehaviour b)
        {
            return b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        }

        internal static void Walk(GameObject root, Action<GameObject> visit)
        {
            visit(root);
            foreach (Transform child in root.transform.children.ToList())
                Walk(child.gameObject, visit);
        }

        // OnEnable for behaviours that are switched on and in the scene, once per time they come on.
        internal static void Enter(GameObject root)
        {
            Walk(root, EnterOne);
        }

        private static void EnterOne(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy)
                return;
            foreach (Component c in g.components.ToList())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (c.entered || (b != null && !b.enabled))
                    continue;
                c.entered = true;
                c.Enter();
                if (b != null)
                {
                    b.awake = true;
                    Call(b, "OnEnable", null, false);
                }
            }
        }

        // Switching an object off stops its coroutines; it gets OnEnable again when it comes back.
        internal static void Leave(GameObject root)
        {
            Walk(root, g =>
            {
                foreach (Component c in g.components)
                    c.entered = false;
                routines.RemoveAll(r => r.owner.gameObject == g);
            });
        }

        internal static Object Copy(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = Clone(source, map);
            // References into the copied hierarchy point at the copies, as in the engine.
            foreach (Component c in map.Values.OfType<Component>())
            {
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    object value = f.GetValue(c);
                    if (value != null && map.TryGetValue(value, out object mapped))
                        f.SetValue(c, mapped);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = placed ? position : source.transform.position;
            copy.transform.rotation = placed ? rotation : source.transform.rotation;
            Walk(copy, g =>
            {
                g.inScene = true;
                scene.Add(g);
            });
            Enter(copy);
            return (Object)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.offset = source.transform.offset;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (FieldInfo f in Fields(c.GetType()))
                    f.SetValue(n, f.GetValue(c));
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        // The fields that a copy takes: all but the engine's own bookkeeping.
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too unless marked NonSerialized. Unity's
                    // Instantiate copies only serialized fields (public or SerializeField), so
                    // there other private fields keep a new instance's values.
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
                        yield return f;
                }
            }
        }

        internal static void DestroyAfter(GameObject g, float t)
        {
            double at = time + t;
            if (!doomed.TryGetValue(g, out double earlier) || at < earlier)
                doomed[g] = at;
        }

        private static void DestroyNow(GameObject g)
        {
            if (g.destroyed)
                return;
            foreach (Transform child in g.transform.children.ToList())
                DestroyNow(child.gameObject);
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awake))
                Call(b, "OnDestroy", null, false);
            g.destroyed = true;
            g.inScene = false;
            foreach (Component c in g.components)
                c.destroyed = true;
            g.transform.parent = null;
            scene.Remove(g);
            doomed.Remove(g);
            invokes.RemoveAll(i => i.owner.gameObject == g);
            routines.RemoveAll(r => r.owner.gameObject == g);
        }

        // Messages go by name to every behaviour of the object, private methods and those of base
        // classes included; a method with one parameter gets the message's argument.
        internal static void Send(GameObject g, string methodName, object parameter, bool hasParameter,
                                  bool requireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                received |= Call(b, methodName, parameter, hasParameter);
            if (!received && requireReceiver)
                Line("log SendMessage " + methodName + " has no receiver!");
        }

        private static bool Call(MonoBehaviour b, string methodName, object parameter, bool hasParameter)
        {
            MethodInfo m = Method(b.GetType(), methodName, hasParameter ? 1 : 0);
            if (m == null)
                return false;
            try
            {
                m.Invoke(b, hasParameter ? new[] { parameter } : null);
            }
            catch (TargetInvocationException e)
            {
                Line("exception " + e.InnerException.GetType().Name + " in " + b.GetType().Name + "." +
                     methodName + ": " + e.InnerException.Message);
            }
            return true;
        }

        private static MethodInfo Method(Type type, string methodName, int parameters)
        {
            string key = type.FullName + "." + methodName + "/" + parameters;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                         BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters);
                }
                methods[key] = found;
            }
            return found;
        }

        // Colliders are spheres; a pair that starts to overlap is told once, as a trigger when
        // either is one.
        private static void Touch()
        {
            // Only the start of an overlap is reported here: OnTriggerStay, OnTriggerExit,
            // OnCollisionStay and OnCollisionExit are never sent, while Unity sends them.
            List<Collider> colliders = Active<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> started = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.size + b.size)
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                        started.Add((a, b));
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in started)
            {
                if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b, true, false);
                    Send(b.gameObject, "OnTriggerEnter", a, true, false);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject), true, false);
                    Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject), true, false);
                }
            }
        }

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly float repeat;
            internal double at;

            internal Invocation(MonoBehaviour owner, string method, float delay, float repeat)
            {
                this.owner = owner;
                this.method = method;
                this.repeat = repeat;
                at = time + delay;
            }
        }

        // Invokes run on game time, so a timeScale of 0 holds them; a late repeat catches up.
        private static void RunInvokes()
        {
            while (true)
            {
                Invocation next = invokes.Where(i => i.at <= time).OrderBy(i => i.at).FirstOrDefault();
                if (next == null)
                    break;
                if (next.repeat > 0f)
                    next.at += next.repeat;
                else
                    invokes.Remove(next);
                Call(next.owner, next.method, null, false);
            }
        }

        private sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal double wake;
            internal int frame;
        }

        internal static void StartRoutine(MonoBehaviour owner, string methodName)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.body = (IEnumerator)Method(owner.GetType(), methodName, 0).Invoke(owner, null);
            routines.Add(r);
            Advance(r);
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time.
        private static void Advance(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.wake = time + (wait == null ? 0f : wait.seconds);
        }
    }
}
