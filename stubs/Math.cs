// Stand-in for the Unity engine's math types: vectors, Quaternion, colours, Rect, Mathf and Random (not Unity's code).
#pragma warning disable 660, 661
namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero { get { return new Vector2(0f, 0f); } }
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

// Holds the Euler angles it was built from.
public struct Quaternion
{
    Vector3 _euler;
    public static Quaternion identity { get { return new Quaternion(); } }
    public static Quaternion Euler(Vector3 euler) { return new Quaternion { _euler = euler }; }
    /// <summary>
    /// Gives back the stored angles unchanged, so -30 stays -30. Unity's converted quaternion
    /// reports angles in 0 to 360, which would be 330 here.
    /// </summary>
    public Vector3 eulerAngles { get { return _euler; } }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red { get { return new Color(1f, 0f, 0f); } }
    public static Color white { get { return new Color(1f, 1f, 1f); } }
    public static Color black { get { return new Color(0f, 0f, 0f); } }
    public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
    public static Color LerpUnclamped(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf
{
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
}

public static class Random
{
    static readonly System.Random _rng = new System.Random();
    // max is exclusive for ints, inclusive for floats
    public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }
    public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }
}
