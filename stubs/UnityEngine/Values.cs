// Stand-in for the Unity engine: the value types and static helpers the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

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

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        /// <summary>
        /// From a toward b; t is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && x == v.x && y == v.y && z == v.z;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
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

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    /// <summary>
    /// Keeps the Euler angles it was made from; nothing here rotates a vector.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }

        public static Quaternion identity
        {
            get { return Euler(Vector3.zero); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 max
        {
            get { return center + size * 0.5f; }
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }
    }

    /// <summary>
    /// Seeded by the host (Engine.Seed), so a run can be repeated.
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so without a reseed every run draws the same sequence; Unity instead
        /// seeds its generator differently each time the player starts.
        /// </summary>
        internal static System.Random generator = new System.Random(0);

        /// <summary>
        /// From min up to max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        /// <summary>
        /// From min to max, both ends included.
        /// </summary>
        public static float Range(float min, float max)
        {
            const int steps = 1 << 24;
            return min + (max - min) * generator.Next(0, steps + 1) / steps;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Game time of this frame (scaled), or the fixed step inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// The built-in layers and the game's own: "Ball" and "Fireball".
    /// </summary>
    public static class LayerMask
    {
        private static readonly string[] _layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ball", "Fireball"
        };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(_layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output only; Unity sends the message to its Console window and
            // player log.
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// True during the one frame after Engine.PressKey(key). Escape is the Android back key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public enum SystemLanguage
    {
        English,
        Japanese,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// From the machine's locale (the current UI culture).
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Japanese and English are told apart and any other locale gives Unknown,
                // whereas Unity reports many more languages as values of their own.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja":
                        return SystemLanguage.Japanese;
                    case "en":
                        return SystemLanguage.English;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }
    }
}
