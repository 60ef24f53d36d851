// Stand-in for the Unity engine's value types, services and plain components (namespace
// UnityEngine and UnityEngine.UI): each keeps what is set; input, screen and platform are set by the
// start program.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public void Set(float newX, float newY, float newZ)
        {
            x = newX;
            y = newY;
            z = newZ;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator *(float k, Vector3 a) => a * k;
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#rrggbb" at full opacity.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Only the seven-character #rrggbb form parses here. Unity also accepts #rgb, #rgba,
            // #rrggbbaa and colour names such as red.
            if (htmlString == null || htmlString.Length != 7 || htmlString[0] != '#'
                || !int.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            {
                return false;
            }
            color = new Color { r = (rgb >> 16) / 255f, g = ((rgb >> 8) & 255) / 255f, b = (rgb & 255) / 255f, a = 1f };
            return true;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }

    /// <summary>
    /// A seeded generator (xorshift) whose state can be saved and restored.
    /// </summary>
    public static class Random
    {
        public struct State
        {
            internal uint s;
        }

        public static State state;

        public static void InitState(int seed)
        {
            state.s = (uint)seed * 2654435761u ^ 0x9E3779B9u;
            if (state.s == 0)
            {
                state.s = 1;
            }
        }

        static uint Next()
        {
            state.s ^= state.s << 13;
            state.s ^= state.s >> 17;
            state.s ^= state.s << 5;
            return state.s;
        }

        /// <summary>
        /// In [0, 1], both ends included.
        /// </summary>
        public static float value => (Next() >> 8) / (float)0xFFFFFF;

        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>
        /// The maximum is excluded; an empty range gives the minimum.
        /// </summary>
        public static int Range(int min, int max) => max > min ? min + (int)(Next() % (uint)(max - min)) : min;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode
    {
        P
    }

    /// <summary>
    /// The held touch, the mouse and the key released this frame, as the start program sets them.
    /// </summary>
    public static class Input
    {
        public static Vector2? heldTouch;
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        public static KeyCode? keyUp;

        public static int touchCount => heldTouch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored and the single held touch is returned. With none held, reading
        /// heldTouch.Value throws InvalidOperationException, while Unity rejects any index at or
        /// beyond touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = heldTouch.Value };
        /// <summary>
        /// Only button 0 can read as held. Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyUp(KeyCode key) => keyUp == key;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        WindowsEditor,
        WindowsPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static bool quitting;

        public static void Quit()
        {
            // Only sets a flag that tests can read. Unity's Quit closes the player.
            quitting = true;
        }
    }

    /// <summary>
    /// Ints kept in memory for the process; a missing key reads as 0.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Prints a line that tests count instead of vibrating a device as Unity does.
            Console.WriteLine("[device] vibration");
        }
    }

    public class Animator : Component
    {
        public string state;
        public float speed = 1f;
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName) => state = stateName;
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class LineRenderer : Component
    {
        public bool useWorldSpace;
        public Color startColor, endColor;
        public int positionCount;
        public Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] newPositions) => positions = newPositions;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
        public Sprite sprite;
    }
}
