// Stand-in for the Unity engine: time, logging, saved preferences, resources, scenes, the web
// request, the Android bridge (logs only), audio and physics components that only hold their
// fields, and the GUI label.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed 0.02 seconds for every host frame, while Unity gives the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Host.FrameTime; } }
        public static float time { get { return (float)Host.Now; } }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Input
    {
        public static bool GetMouseButton(int button)
        {
            // Only the left button counts, and only as the host's Down and Up set MouseHeld, while
            // Unity reads the device.
            return button == 0 && Host.MouseHeld;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Both paths can be set here and start from the working directory, while in Unity they are
        /// read-only and come from the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");

        internal static void Log(string message, string stack, LogType type)
        {
            Host.Output.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            logMessageReceived?.Invoke(message, stack, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", string.Empty, LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", string.Empty, LogType.Warning); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", string.Empty, LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    // Kept in a file under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string loadedFrom;

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (prefs == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) : new Dictionary<string, string[]>();
                }
                return prefs;
            }
        }

        static void Set(string key, string type, string value)
        {
            Prefs[key] = new[] { type, value };
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "i", value.ToString()); }
        public static void SetString(string key, string value) { Set(key, "s", value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out string[] v) && v[0] == "i" ? int.Parse(v[1]) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out string[] v) && v[0] == "s" ? v[1] : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// The length is always 0 here, while Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    // Resources/<path>: a .prefab view gives a GameObject, a .txt a TextAsset, any other file a
    // Sprite or (sound files) an AudioClip named after it.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out Object found) && found != null)
            {
                return found;
            }
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            string file = null;
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir))
                {
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && (file == null || f.EndsWith(".prefab")))
                    {
                        file = f;
                    }
                }
            }
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileName(path);
            string ext = Path.GetExtension(file);
            Object obj;
            if (ext == ".prefab")
            {
                obj = View.Load(name, File.ReadAllLines(file));
            }
            else if (ext == ".txt" && type != typeof(Sprite))
            {
                obj = new TextAsset { text = File.ReadAllText(file) };
            }
            else if (type == typeof(AudioClip) || (type == typeof(Object) && (ext == ".wav" || ext == ".ogg" || ext == ".mp3")))
            {
                obj = new AudioClip();
            }
            else
            {
                obj = new Sprite();
            }
            obj.name = name;
            cache[key] = obj;
            return obj;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal double resumeAt;
        internal long resumeFrame;
        internal Func<bool> until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // A real HTTP GET; text or error once done.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> request;
        string body;
        string failure;

        public WWW(string url)
        {
            request = client.GetAsync(url);
        }

        public bool isDone
        {
            get
            {
                if (!request.IsCompleted)
                {
                    return false;
                }
                if (body == null && failure == null)
                {
                    if (request.IsFaulted || request.IsCanceled)
                    {
                        failure = request.Exception?.GetBaseException().Message ?? "canceled";
                    }
                    else if (!request.Result.IsSuccessStatusCode)
                    {
                        failure = (int)request.Result.StatusCode + " " + request.Result.ReasonPhrase;
                    }
                    else
                    {
                        body = request.Result.Content.ReadAsStringAsync().Result;
                    }
                }
                return true;
            }
        }

        public string text { get { return isDone ? body ?? string.Empty : string.Empty; } }
        public string error { get { return isDone ? failure : null; } }
    }

    // No Android here: every call is logged; results come back as messages the host delivers.
    public class AndroidJavaClass
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;

        /// <summary>
        /// isPlaying stays true after Play until Pause, even with no clip or a clip that does not
        /// loop, and no sound is made; Unity's turns false when playback ends.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        /// <summary>
        /// isPlaying stays true once Play is called, while Unity's turns false when a non-looping
        /// system has finished.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
    }

    // Physics is not simulated: these hold their fields; the host delivers triggers and collisions.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The text is kept for the host's show.
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The position and style are ignored and nothing is drawn, unlike Unity's GUI.Label.
            Host.AddLabel(text);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // progress is 0.9 at once instead of climbing during loading as in Unity; the scene
            // switches in the first Host.Frame that finds allowSceneActivation true.
            return Host.LoadSceneAsync(sceneName);
        }
    }
}

namespace UnityEngine.Audio
{
}

namespace UnityEngine.Networking
{
}
