// Stand-in for the Unity engine's value types and maths: Vector2/3/4, Quaternion (kept as Euler
// angles), Color, Rect, Bounds, Mathf and Random with Unity's ranges.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    [Serializable]
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    [Serializable]
    public struct Quaternion
    {
        /// <summary>
        /// Keeps only three angles, each wrapped into 0 to 360 (for example -30 becomes 330),
        /// instead of Unity's x, y, z and w components; identity is all zeros.
        /// </summary>
        Vector3 _euler;
        public static Quaternion identity { get { return new Quaternion(); } }
        public Vector3 eulerAngles { get { return _euler; } }
        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { _euler = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
        }
        static float Wrap(float angle) { angle %= 360f; return angle < 0f ? angle + 360f : angle; }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) { t = Math.Max(0f, Math.Min(1f, t)); return a + (b - a) * t; }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    /// <summary>Unity's rules: the int range leaves out its maximum, the float range keeps it.</summary>
    public static class Random
    {
        static System.Random _rng = new System.Random();
        const int Steps = 1 << 24;

        public static void InitState(int seed) { _rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (max - min) * (_rng.Next(Steps + 1) / (float)Steps); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _rng.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(_rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
