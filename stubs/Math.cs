// Stand-in for Unity's math types, which no registry here serves: only the members that the game
// and its host call.
using System;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

/// <summary>
/// Equality here is exact, unlike Unity's ==, which counts nearly equal vectors as equal.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public record struct Vector2Int(int x, int y)
{
    public static Vector2Int zero => default;
    public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new(a.x + b.x, a.y + b.y);
    public static Vector2Int operator *(Vector2Int a, int d) => new(a.x * d, a.y * d);
    /// <summary>
    /// Explicit here; Unity converts a Vector2Int to a Vector3Int implicitly.
    /// </summary>
    public static explicit operator Vector3Int(Vector2Int v) => new(v.x, v.y, 0);
}

public record struct Vector3Int(int x, int y, int z)
{
    public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static explicit operator Vector2Int(Vector3Int v) => new(v.x, v.y);
}

public struct Quaternion
{
    /// <summary>
    /// Default, holding no rotation, unlike Unity's identity of (0, 0, 0, 1).
    /// </summary>
    public static Quaternion identity => default;
}

public record struct Color(float r, float g, float b, float a);

public static class Mathf
{
    public static int Min(int a, int b) => Math.Min(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Sin(float f) => MathF.Sin(f);

    /// <summary>Gradient noise: a random slope at each whole number, blended smoothly; 0..1.</summary>
    public static float PerlinNoise1D(float x)
    {
        int i = FloorToInt(x);
        float t = x - i;
        float fade = t * t * t * (t * (t * 6 - 15) + 10);
        float a = Slope(i) * t, b = Slope(i + 1) * (t - 1);
        return .5f + a + (b - a) * fade;
    }

    private static float Slope(int i)
    {
        uint h = (uint)i * 2654435761u;
        h ^= h >> 15;
        h *= 2246822519u;
        h ^= h >> 13;
        return (h & 0xffff) / 32767.5f - 1;
    }
}

public static class Random
{
    private static readonly System.Random _random = new();

    public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
}
