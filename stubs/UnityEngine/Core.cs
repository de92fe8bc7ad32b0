// Stand-in for the Unity engine, not the engine: value types, time, screen, input, platform,
// assets and the device bridge, with only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float this[int axis]
        {
            // Any index other than 0 reads or writes y here, so 5 gives y; Unity throws for an
            // index other than 0 or 1.
            get => axis == 0 ? x : y;
            set
            {
                if (axis == 0) x = value; else y = value;
            }
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 down => new Vector2(0, -1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    [Serializable]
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

        public static Vector3 one => new Vector3(1, 1, 1);

        /// <summary>
        /// t is not clamped here, so t = 2 from 0 to 1 gives 2; Unity's Vector3.Lerp clamps t to
        /// the range 0 to 1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color grey => gray;

        /// <summary>
        /// t is not clamped here, so t = 1.5 can push a channel past 1; Unity's Color.Lerp clamps t
        /// to the range 0 to 1.
        /// </summary>
        public static Color Lerp(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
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
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("[error] " + message);

        public static void LogError(object message, Object context) => LogError(message + " (" + context.name + ")");

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum KeyCode { Escape = 27 }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    /// <summary>
    /// The screen's size is set by the host, as a device or a window would set it.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here; in Unity they are read-only and report the real
        /// display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }

    /// <summary>
    /// The input of the current frame, fed by the host.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsHeld = new HashSet<int>();

        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);

        /// <summary>
        /// The key is let go during the next frame.
        /// </summary>
        public static void KeyUp(KeyCode key) => keysUp.Add(key);

        public static void MouseButton(int button, bool held)
        {
            if (held) buttonsHeld.Add(button); else buttonsHeld.Remove(button);
        }

        internal static void EndFrame() => keysUp.Clear();
    }

    /// <summary>
    /// The platform comes from the setting SUDOKU_PLATFORM (Android, IPhonePlayer, ...) or the host's
    /// option, else it is this machine's.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The platform can be set here, while Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } =
            Enum.TryParse(Environment.GetEnvironmentVariable("SUDOKU_PLATFORM"), out RuntimePlatform setting) ? setting
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// This stub returns a fixed identifier, while Unity returns the bundle identifier from the
        /// project's player settings.
        /// </summary>
        public static string identifier => "com.example.sudoku";

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// A blank placeholder that has only its name.
    /// </summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : MonoBehaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name);
    }

    /// <summary>
    /// Plain device stand-in: prints each call and answers with the argument of the asked type that it
    /// was given, or a new object for the asked Java object.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        private T Answer<T>(string member, object[] args)
        {
            Console.WriteLine($"[device] {className}.{member}({string.Join(", ", args)})");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(member);
            }
            // Real calls run Java code, but here the answer is the last argument of type T. For
            // example, Call<int>("f", 3, 7) gives 7, and Call<string>("f") gives null.
            return args.OfType<T>().LastOrDefault();
        }

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, Array.Empty<object>());

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public void Dispose()
        {
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// Serves the prefabs and assets that the host registers, and the text files of the game's
    /// Resources folder as TextAssets.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// A registered GameObject is a prefab: no scene object, so it gets no messages.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject prefab)
            {
                prefab.isAsset = true;
            }
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var asset))
            {
                return asset;
            }
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var file = Directory.Exists(Path.GetDirectoryName(full))
                ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>
        /// Paths match by prefix here, so "UI" also matches "UIExtra/x", and files on disk are
        /// never included; Unity loads the assets inside the folder at that path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(a => a.Key.StartsWith(path)).Select(a => a.Value).OfType<T>().ToArray();

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the header text; Unity keeps it in the attribute's header field for the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }

        public string menuItem { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }

        public Type type { get; }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class DisallowMultipleComponent : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
