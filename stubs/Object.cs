// Stand-in for the game engine (not the engine itself): the object model that the scripts in src/
// call, written from their calls. The host's part is AddComponent, activeSelf and the setter of
// Transform.parent, so that the example and the tests can build a level.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Copy(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Copy(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            // Only a GameObject can be destroyed in this stub: a component fails the cast with
            // InvalidCastException, whereas Unity removes just that component.
            Engine.DestroyAfter((GameObject)obj, t);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool inScene;
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;

        /// <summary>Host: a new object joins the scene, as in the engine.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            ownTransform = AddComponent<Transform>();
            if (inScene)
            {
                this.inScene = true;
                Engine.scene.Add(this);
            }
        }

        public Transform transform { get { return ownTransform; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>Host: whether SetActive last turned this object on.</summary>
        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Host: adds a component; its OnEnable and Start run in the next frame.</summary>
        public T AddComponent<T>() where T : Component
        {
            // The component is only created and listed; Unity would run its Awake and OnEnable
            // inside AddComponent when the object is active.
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            if (value)
            {
                active = true;
                Engine.Enter(this);
            }
            else
            {
                Engine.Leave(this);
                active = false;
            }
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(this, methodName, null, false, true);
        }

        public static GameObject Find(string name)
        {
            // Matches only an exact name, whereas Unity also takes a path with slashes to reach a
            // child.
            return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal bool entered;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Engine.Walk(gameObject, g => found.AddRange(g.components.OfType<T>()));
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            Engine.Walk(gameObject, g => Engine.Send(g, methodName, parameter, true, true));
        }

        /// <summary>What the engine does when the object enters the scene or is switched on.</summary>
        internal virtual void Enter() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awake;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation(this, methodName, time, 0f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate));
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
        }

        public void StartCoroutine(string methodName)
        {
            Engine.StartRoutine(this, methodName);
        }
    }
}
