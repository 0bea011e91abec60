// Stand-in for the Unity engine: input, time, logging, animator, audio, meshes, camera, light, screen and settings.
// A plain replacement written from the game's callers, not Unity itself; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        LeftShift
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    /// <summary>Keys by Unity's names ("z", "left shift", "mouse 0"); the host sets what is held each frame.</summary>
    public static class Input
    {
        private static HashSet<string> _held = new HashSet<string>();
        private static HashSet<string> _previous = new HashSet<string>();
        private static Vector3 _lastMouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public static Vector3 mousePosition { get; private set; } = _lastMouse;

        public static void Hold(IEnumerable<string> keys)
        {
            _held = new HashSet<string>(keys);
        }

        public static void MoveMouse(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
        }

        internal static void EndFrame()
        {
            _previous = _held;
            _lastMouse = mousePosition;
        }

        public static bool GetKey(string name) => _held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(key == KeyCode.LeftShift ? "left shift" : key.ToString().ToLowerInvariant());
        public static bool GetKeyDown(string name) => _held.Contains(name) && !_previous.Contains(name);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey("d") || GetKey("right") ? 1 : 0) - (GetKey("a") || GetKey("left") ? 1 : 0);
                case "Vertical":
                    return (GetKey("w") || GetKey("up") ? 1 : 0) - (GetKey("s") || GetKey("down") ? 1 : 0);
                case "Mouse X":
                    return (mousePosition.x - _lastMouse.x) * 0.1f;
                case "Mouse Y":
                    return (mousePosition.y - _lastMouse.y) * 0.1f;
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>
        /// Returns the raw value with no smoothing, unlike Unity, where keyboard axes ease toward
        /// their target over a few frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds for every frame, unlike Unity, where it is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        private static void Write(string kind, object message)
        {
            Console.WriteLine("[frame " + Engine.FrameCount + "] " + kind + message);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            var trace = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + " " + trace);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                Names[hash] = name;
                return hash;
            }
        }

        /// <summary>The bools set so far, by name, as the Animator window lists them.</summary>
        public string[] parameters => _bools.Select(p => Names[p.Key] + "=" + p.Value).ToArray();

        /// <summary>
        /// An id never set gives false without any message, while Unity warns that the parameter
        /// does not exist.
        /// </summary>
        public bool GetBool(int id) => _bools.TryGetValue(id, out var value) && value;

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        internal void Rebind()
        {
            foreach (var id in _bools.Keys.ToList())
            {
                _bools[id] = false;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; it keeps what it was last told to play.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;

        internal static Mesh Cube()
        {
            return new Mesh { name = "Cube", vertices = new Vector3[0] };
        }

        /// <summary>A flat grid of count x count vertices spanning size x size units around the origin.</summary>
        internal static Mesh Grid(int count, float size)
        {
            var vertices = new List<Vector3>();
            for (int row = 0; row < count; row++)
            {
                for (int column = 0; column < count; column++)
                {
                    vertices.Add(new Vector3(size / 2 - column * size / (count - 1), 0, size / 2 - row * size / (count - 1)));
                }
            }
            return new Mesh { name = "Plane", vertices = vertices.ToArray() };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Light : Behaviour
    {
        public float shadowBias = 0.05f;
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>A ray from the camera through a screen point, as a perspective camera casts it.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's position, unlike Unity, whose ray starts on the near
            // clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        /// <summary>
        /// Kept in memory only, so values are gone when the process ends, unlike Unity, which saves
        /// them between runs.
        /// </summary>
        public static int GetInt(string key) => Ints.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag for the host, while Unity's Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    /// <summary>A stand-in display with a few modes.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 }
        };

        public static Resolution currentResolution { get; private set; } = resolutions[2];
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        private static bool _fullScreen = true;

        /// <summary>The stand-in display shows each change of mode on the console.</summary>
        public static bool fullScreen
        {
            get => _fullScreen;
            set => SetResolution(width, height, value);
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
            _fullScreen = fullscreen;
            Console.WriteLine("[display] " + width + " x " + height + (fullscreen ? " fullscreen" : " windowed"));
        }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index)
        {
            Console.WriteLine("[display] quality level " + index);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            // Only objects passed to Register are found, under their registered path with
            // backslashes turned to slashes; Unity loads from Resources folders instead.
            return Assets.TryGetValue(path.Replace('\\', '/'), out var asset) ? asset as T : null;
        }
    }
}
