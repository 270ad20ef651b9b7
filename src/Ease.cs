using UnityEngine;

/// <summary>
/// Eased steps from one value to another; t is clamped to 0..1 as Lerp does.
/// </summary>
public static class Ease
{
    // Starts slow and speeds up.
    public static float In(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        return from + (to - from) * t * t;
    }

    // Starts fast and slows down.
    public static float Out(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        return from + (to - from) * t * (2 - t);
    }
}
