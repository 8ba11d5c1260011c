// Stand-in for the rest of UnityEngine that the scripts call: Time, Input, Screen, Application, PlayerPrefs (kept in a
// file), Resources (prefabs the host registers, else files under src/Assets/Resources), TextAsset, AudioClip,
// AudioSource (no sound device: only its timing), AudioListener, Camera, Renderer, Debug, WWW.EscapeURL, and the
// Android Java bridge (records the calls, runs nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Home = 278 }

    public static class Input
    {
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        // The device: a key let go during this frame.
        public static void ReleaseKey(KeyCode key) { released.Add(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        internal static void EndFrame() { released.Clear(); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // This machine: a desktop player on a local network; a test may change either.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The browser is another program: the URL is printed.
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        // The file the saves are kept in; PLAYERPREFS_FILE points it elsewhere.
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "kaiju-runner", "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
                        }
                }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        // The project's Resources folder; found above the running program unless set.
        public static string Root = FindRoot();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string FindRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return Path.Combine("src", "Assets", "Resources");
        }

        // The host's prefabs (the Unity prefab files are not written): built out of the scene, loaded by path.
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            GameObject prefab = Engine.BuildAsset(build);
            prefabs[path] = prefab;
            return prefab;
        }

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (loaded.TryGetValue(path, out Object asset)) return asset;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            if (Path.GetExtension(file).ToLowerInvariant() == ".wav") asset = new AudioClip { name = Path.GetFileName(path), length = WavLength(file) };
            else asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            loaded[path] = asset;
            return asset;
        }

        // Seconds of sound: the data chunk's size over the format's bytes a second.
        static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 12);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                i += 8 + size + (size & 1);
            }
            return 0f;
        }

        public static void UnloadUnusedAssets() { loaded.Clear(); }
    }

    public class AudioListener : Behaviour { }

    // No sound device: a source keeps its clip and settings, and plays for the clip's length (or on, when looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, dopplerLevel = 1f, panLevel = 1f;
        bool playing;
        float startTime;
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        // The first active camera tagged MainCamera.
        public static Camera mainCamera
        {
            get
            {
                foreach (Component c in Engine.Components)
                    if (c is Camera cam && !cam.destroyed && cam.gameObject.activeSelf && cam.tag == "MainCamera") return cam;
                return null;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { } // the editor's gizmo lines: no renderer here
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    // Android's Java bridge: there is no Java VM here, so the calls are recorded and nothing runs.
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName)
        {
            Calls.Add(className + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }
        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add(className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : "" + a)) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
