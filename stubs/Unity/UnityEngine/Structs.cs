// Stand-in for the Unity engine (UnityEngine): the value types (Vector2, Vector3, Quaternion, Color, Rect, Bounds) and Mathf.
using System;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

[Serializable]
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public Vector3(float x, float y) : this(x, y, 0)
    {
    }

    public static Vector3 zero => new Vector3(0, 0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

[Serializable]
public struct Quaternion
{
    public float x, y, z, w;

    public static Quaternion identity => new Quaternion { w = 1 };

    // Euler angles in degrees (0..360), Unity's Z-X-Y order.
    internal Vector3 Euler()
    {
        return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f))),
            Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))), Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
    }

    private static float Degrees(float radians)
    {
        float d = radians * 180 / MathF.PI % 360;
        return d < 0 ? d + 360 : d;
    }
}

[Serializable]
public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color red => new Color(1, 0, 0, 1);

    public static Color white => new Color(1, 1, 1, 1);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    // Nearly equal counts as equal, as in Unity.
    public static bool operator ==(Color p, Color q)
    {
        float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
        return dr * dr + dg * dg + db * db + da * da < 1e-10f;
    }

    public static bool operator !=(Color p, Color q) => !(p == q);

    public override bool Equals(object other) => other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);

    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
}

[Serializable]
public struct Rect
{
    public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);

    public float x { get; set; }
    public float y { get; set; }
    public float width { get; set; }
    public float height { get; set; }
}

/// <summary>
/// Bounds has no [Serializable] in this stub, so Instantiate skips Bounds fields here, but Unity
/// serializes and copies them; size is also read-only here, but settable in Unity.
/// </summary>
public struct Bounds
{
    internal Bounds(Vector3 size) => this.size = size;

    public Vector3 size { get; }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Abs(float f) => Math.Abs(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static float Floor(float f) => MathF.Floor(f);
    public static int Max(int a, int b) => Math.Max(a, b);
}
