// Stand-in for the game engine (not the engine itself): cameras, sound, animation, materials,
// particles and a plain physics, with the members the scripts in src/ call. Colliders are spheres
// of radius times localScale.x; a CharacterController stands on the plane y = 0 and nothing else
// blocks it. Art and sound are names only: playing a sound or changing an animator parameter
// becomes a line of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.scene.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                                   .Select(g => g.GetComponent<Camera>())
                                   .FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            Engine.Line("sound " + (clip == null ? "none" : clip.name) + " volume " + Engine.F(volume));
        }

        // A source that has a clip plays it when it enters the scene, as the engine's do by default.
        internal override void Enter()
        {
            if (clip != null)
                Play();
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        private void Set(string name, object value)
        {
            if (parameters.TryGetValue(name, out object old) && old.Equals(value))
                return;
            parameters[name] = value;
            Engine.Line("anim " + gameObject.name + " " + name + " " + value);
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        /// <summary>Host: how many seconds of game time a play lasts.</summary>
        public float duration = 1f;
        public bool enableEmission = true;
        [NonSerialized] private double playedAt = double.NegativeInfinity;

        public void Play()
        {
            playedAt = Engine.time;
        }

        public bool IsAlive(bool withChildren)
        {
            if (withChildren)
                return GetComponentsInChildren<ParticleSystem>().Any(p => p.IsAlive(false));
            return Engine.time - playedAt < duration;
        }

        // Plays when it enters the scene, as the engine's systems do by default.
        internal override void Enter()
        {
            Play();
        }
    }

    public class Collider : Component
    {
        /// <summary>Host: the sphere's radius, times localScale.x.</summary>
        public float radius = 0.5f;
        public bool isTrigger;

        internal float size { get { return radius * transform.localScale.x; } }
    }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            Vector3 to = from + motion;
            if (from.y >= 0f && to.y < 0f)
                to.y = 0f;
            transform.position = to;
        }
    }

    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Hits a solid collider that the segment passes, not one that holds the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            Vector3 unit = direction * (1f / direction.magnitude);
            foreach (Collider c in Engine.Active<Collider>())
            {
                Vector3 center = c.transform.position;
                if (c.isTrigger || Vector3.Distance(origin, center) <= c.size)
                    continue;
                Vector3 d = center - origin;
                float along = Math.Clamp(d.x * unit.x + d.y * unit.y + d.z * unit.z, 0f, distance);
                if (Vector3.Distance(origin + unit * along, center) <= c.size)
                    return true;
            }
            return false;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
