// Stand-in for the Unity API (Resources, Application, Input, Time, Screen, Camera, Physics, Debug), not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        /// <summary>
        /// Settable in this stub. Unity's Application.platform has only a getter.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
    }

    // Scaled frame step: deltaTime = Engine.FrameTime * timeScale; time advances at the end of each frame.
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1;
    }

    public struct Touch
    {
        public int fingerId;
    }

    // Set by Engine.Tap / Engine.PressKey for one frame; the screen point is the world x, y.
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        internal static void Set(Vector3? tap, IEnumerable<KeyCode> keys)
        {
            mouseDown = tap.HasValue;
            if (tap.HasValue) mousePosition = tap.Value;
            keysDown.Clear();
            keysDown.UnionWith(keys);
        }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reports the current number of touches.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch { fingerId = index };
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error in this stub, not to Unity's console and log.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("exception: " + exception);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // TextAsset: Engine.ResourcesPath/<path>.<any extension>, null when missing. Sprite and
        // AudioClip: a blank placeholder named by the path's last part.
        public static T Load<T>(string path) where T : Object
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, last + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault()
                    : null;
                return file == null ? null : (T)(Object)new TextAsset { name = last, text = File.ReadAllText(file) };
            }
            // Sprite and AudioClip never come back null here, unlike Unity, which returns null
            // when no asset exists at the path. Any other type gives null.
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
            string key = typeof(T).Name + ":" + path;
            if (!cache.TryGetValue(key, out var asset))
            {
                asset = typeof(T) == typeof(Sprite) ? (Object)new Sprite() : new AudioClip();
                asset.name = last;
                cache[key] = asset;
            }
            return (T)asset;
        }

        // GameObject: the prefabs registered for that folder; anything else: empty.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Any other type gives an empty array in this stub, unlike Unity, which loads every
            // matching asset under the folder.
            if (typeof(T) == typeof(GameObject) && Engine.prefabs.TryGetValue(path, out var list))
                return list.Where(g => g != null).Cast<T>().ToArray();
            return new T[0];
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        // Hits the z = 0 plane when the ray points at it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            if (ray.direction.z == 0) return false;
            float t = -ray.origin.z / ray.direction.z;
            if (t < 0) return false;
            hitInfo.point = ray.origin + ray.direction * t;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public float orthographicSize = 5;

        // The enabled Camera on the first active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        // Screen point = world x, y; the ray starts at z = -10 and looks forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            // Ignores the camera's position and projection, unlike Unity, which maps screen pixels
            // through the camera.
            return new Ray(new Vector3(position.x, position.y, -10), Vector3.forward);
        }

        internal override void CopyFrom(Component original, Func<Object, Object> remap)
        {
            base.CopyFrom(original, remap);
            var camera = (Camera)original;
            backgroundColor = camera.backgroundColor;
            orthographicSize = camera.orthographicSize;
        }
    }
}
