// Stand-in for the game engine's value types (not the engine itself): vectors, the quaternion,
// Mathf, Random, Rect and Color, with the members the scripts in src/ call. Angles are in degrees;
// Euler angles apply roll, then pitch, then yaw, and yaw 0 faces +z.
using System;

#pragma warning disable 660, 661

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        // Equal within a tiny distance, as the engine compares positions.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = d.magnitude;
            if (distance <= maxDistanceDelta || distance == 0f)
                return target;
            return current + d * (maxDistanceDelta / distance);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        private float x;
        private float y;
        private float z;
        private float w;

        private Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        internal static Quaternion Euler(Vector3 e)
        {
            return Turn(0f, 1f, 0f, e.y).Times(Turn(1f, 0f, 0f, e.x)).Times(Turn(0f, 0f, 1f, e.z));
        }

        private static Quaternion Turn(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        internal Quaternion Times(Quaternion b)
        {
            return new Quaternion(w * b.x + x * b.w + y * b.z - z * b.y,
                                  w * b.y - x * b.z + y * b.w + z * b.x,
                                  w * b.z + x * b.y - y * b.x + z * b.w,
                                  w * b.w - x * b.x - y * b.y - z * b.z);
        }

        internal Vector3 Apply(Vector3 v)
        {
            float tx = 2f * (y * v.z - z * v.y);
            float ty = 2f * (z * v.x - x * v.z);
            float tz = 2f * (x * v.y - y * v.x);
            return new Vector3(v.x + w * tx + y * tz - z * ty,
                               v.y + w * ty + z * tx - x * tz,
                               v.z + w * tz + x * ty - y * tx);
        }

        internal Vector3 ToEuler()
        {
            float m12 = 2f * (y * z - w * x);
            float m02 = 2f * (x * z + w * y);
            float m22 = 1f - 2f * (x * x + y * y);
            float m10 = 2f * (x * y + w * z);
            float m11 = 1f - 2f * (x * x + z * z);
            return new Vector3(Degrees(Math.Asin(Math.Clamp(-m12, -1f, 1f))),
                               Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
        }

        internal static float Degrees(double radians)
        {
            float d = (float)(radians * 180.0 / Math.PI) % 360f;
            return d < 0f ? d + 360f : d;
        }
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
                return target;
            return current + Math.Sign(target - current) * maxDelta;
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// Unlike Unity, whose float Range can return max as well as min, this never returns max,
        /// since NextDouble stays below 1: for min 2 and max 4 the result lies in [2, 4).
        /// </summary>
        public static float Range(float min, float max)
        {
            return (float)(min + source.NextDouble() * (max - min));
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }

        public void Set(float x, float y, float width, float height)
        {
            this = new Rect(x, y, width, height);
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        private Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        /// <summary>
        /// Each channel must match exactly here, unlike Unity, which compares two colors as
        /// four-component vectors within a small tolerance.
        /// </summary>
        public static bool operator ==(Color p, Color q)
        {
            return p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a;
        }

        public static bool operator !=(Color p, Color q)
        {
            return !(p == q);
        }
    }
}
