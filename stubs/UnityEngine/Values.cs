// Stand-in for the Unity engine: the value types, maths, random numbers and time that the scripts use.
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero { get { return new Vector2(0, 0); } }
    public static Vector2 up { get { return new Vector2(0, 1); } }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    /// <summary>
    /// Compares exactly, whereas Unity's Vector2 == treats vectors a tiny distance apart as equal.
    /// </summary>
    public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public override bool Equals(object other) { return other is Vector2 v && this == v; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    public Vector3 normalized
    {
        get
        {
            float length = (float)System.Math.Sqrt(x * x + y * y + z * z);
            return length > 0 ? this * (1 / length) : new Vector3(0, 0, 0);
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        Vector3 n = axis.normalized;
        float half = angle * Mathf.Deg2Rad / 2, s = (float)System.Math.Sin(half);
        return new Quaternion(n.x * s, n.y * s, n.z * s, (float)System.Math.Cos(half));
    }

    // Rotates the vector: v + 2w(u x v) + u x 2(u x v), u being the quaternion's vector part.
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Cross(u, v) * 2;
        return v + t * q.w + Cross(u, t);
    }

    static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Mathf
{
    public const float Rad2Deg = (float)(180 / System.Math.PI);
    public const float Deg2Rad = (float)(System.Math.PI / 180);
    public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
    public static int Min(int a, int b) { return System.Math.Min(a, b); }
}

public static class Random
{
    // One seeded generator, so that runs repeat.
    static System.Random generator = new System.Random(1);
    public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 here, unlike Unity's frame-to-frame deltaTime, so Update and FixedUpdate see
    /// the same step and Time.time is the frame count × 0.02.
    /// </summary>
    public static float deltaTime { get { return 0.02f; } }
    public static float time { get { return (float)Engine.time; } }
}

public enum KeyCode { Space = 32 }

public enum Space { World, Self }
