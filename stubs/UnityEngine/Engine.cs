// Stand-in for the Unity engine: time, input, logging, application, player prefs, audio, camera,
// rendering, 2D physics components and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 unless assigned, unlike Unity, where deltaTime is measured each frame and
        /// is read-only.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        JoystickButton0 = 330,
    }

    /// <summary>Key states that the host sets; they change between frames.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>(), laterUp = new HashSet<KeyCode>();

        internal static void Press(KeyCode k) { nextDown.Add(k); laterUp.Add(k); }
        internal static void Hold(KeyCode k) { nextDown.Add(k); }
        internal static void Release(KeyCode k) { nextUp.Add(k); }

        internal static void NextFrame()
        {
            down = nextDown;
            up = nextUp;
            held.UnionWith(down);
            held.ExceptWith(up);
            nextDown = new HashSet<KeyCode>();
            nextUp = laterUp;
            laterUp = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        Android = 11,
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

        /// <summary>Ends the loop after this frame; OnApplicationQuit goes to every script.</summary>
        public static void Quit() { EngineHost.quitRequested = true; }
    }

    /// <summary>Kept in a file in the working directory, so the next start reads what this one saved.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0)
                            values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
            }
            return values;
        }

        public static string GetString(string key)
        {
            string value;
            return Values().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            // Each SetString rewrites the whole file at once, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or the application quits.
            File.WriteAllLines(file, lines);
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip here lasts one second, unlike Unity, where length is the clip's real
        /// duration.
        /// </summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        static List<AudioSource> playing = new List<AudioSource>();

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = true;
            if (!playing.Contains(this))
                playing.Add(this);
            EngineHost.soundsStarted.Add(clip == null ? "(none)" : clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            playing.Remove(this);
        }

        internal static void Advance(float dt)
        {
            foreach (AudioSource s in playing.ToArray())
            {
                s.time += dt;
                if (s.destroyed || (!s.loop && (s.clip == null || s.time >= s.clip.length)))
                    s.Stop();
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>A plain orthographic mapping: 10 pixels a unit, the camera at the centre of 1920 by 1080.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * 10f + 960f, (position.y - c.y) * 10f + 540f, position.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>The state last played, and how many times Play was called.</summary>
        public string state;
        public int plays;

        public void Play(string stateName) { state = stateName; plays++; }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component { }

    public class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            // The transform moves at once, whereas Unity moves the body during the next physics
            // step.
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        internal abstract Vector2 HalfSize { get; }
        internal virtual bool IsCircle { get { return false; } }

        // Measured once a frame, before the pairs are looked at.
        internal Rigidbody2D body;
        Vector3 centre;
        Vector2 half;

        internal void Measure()
        {
            body = attachedRigidbody;
            centre = transform.position;
            half = HalfSize;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector2 ha = half, hb = other.half;
            float dx = Math.Abs(centre.x - other.centre.x), dy = Math.Abs(centre.y - other.centre.y);
            if (dx > ha.x + hb.x || dy > ha.y + hb.y)
                return false;
            if (IsCircle && other.IsCircle)
                return dx * dx + dy * dy <= (ha.x + hb.x) * (ha.x + hb.x);
            if (!IsCircle && !other.IsCircle)
                return true;
            // A circle against a box: the box's nearest point within the radius.
            float radius = IsCircle ? ha.x : hb.x;
            Vector2 box = IsCircle ? hb : ha;
            float nx = Math.Max(dx - box.x, 0), ny = Math.Max(dy - box.y, 0);
            return nx * nx + ny * ny <= radius * radius;
        }
    }

    /// <summary>An axis-aligned box: size times scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation is ignored, so the box stays axis-aligned, whereas Unity's box turns
                // with its object.
                return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            }
        }
    }

    /// <summary>Radius times the larger scale.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool IsCircle { get { return true; } }

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Vector2(r, r);
            }
        }
    }

    /// <summary>The Android bridge: "currentActivity" of UnityPlayer is the activity stand-in.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)Activator.CreateInstance(typeof(T), className + "." + fieldName);
        }
    }

    /// <summary>Activity stand-in: each Call prints the Java method it was asked for; no ad service is behind it.</summary>
    public class AndroidJavaObject
    {
        protected string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Console.Out.WriteLine("activity: " + methodName);
        }
    }
}
