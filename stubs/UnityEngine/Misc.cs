// Stand-in for the rest of the engine that the scripts touch: Time, Input, Debug, Screen, Application,
// Handheld, PlayerPrefs (kept in a file), audio (nothing is heard; what plays is recorded), renderers,
// cameras, textures, particles and WWW (file:// and http:// on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { None, W, A, D, Space, LeftShift, Escape }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        /// <summary>The host presses a key; GetKeyDown is true for it during the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        internal static void BeginFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing; in Unity the ray shows in the Scene view for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080 that the host can overwrite; Unity reports the real display size.
        /// </summary>
        public static int width = 1920, height = 1080;
        public static int sleepTimeout = 0;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string version = "1.0";
        public static string bundleIdentifier = "com.example.runner";
        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application:OpenURL => " + url); }
    }

    public static class Handheld
    {
        /// <summary>No device here: the vibration is logged.</summary>
        public static void Vibrate() { Debug.Log("Handheld:Vibrate => (no device here)"); }
    }

    /// <summary>Saved values, kept in the JSON file that PLAYERPREFS_FILE names (playerprefs.json in the working folder by default).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string typed) { Values[key] = typed; Save(); }
        static string Get(string key, string type) { return Values.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null; }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>What has played, "clip (object)", for the host's screen.</summary>
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        /// <summary>
        /// playOnAwake is only stored: nothing starts the clip when the object wakes, whereas Unity
        /// plays it then.
        /// </summary>
        public bool loop, playOnAwake = true, spatialize;
        public int priority = 128;
        public bool isPlaying { get; private set; }

        void Record(AudioClip c) { played.Add((c == null ? "(no clip)" : c.name) + " (" + gameObject.name + ")"); }
        public void Play() { isPlaying = true; Record(clip); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { Record(c); }
    }

    public class Material : Object { }
    public class Mesh : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and the texture holds no pixels, unlike Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material material, sharedMaterial;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        /// <summary>
        /// Only renames the mesh; Unity's BakeMesh fills it with the skinned vertices.
        /// </summary>
        public void BakeMesh(Mesh mesh) { mesh.name = "baked " + gameObject.name; }
    }
    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        /// <summary>Particles emitted, by object name, for the host's screen.</summary>
        public static readonly Dictionary<string, int> emitted = new Dictionary<string, int>();
        public void Emit(int count) { emitted.TryGetValue(gameObject.name, out int n); emitted[gameObject.name] = n + count; }
    }

    /// <summary>A download over frames: a file:// address delivers BytesPerFrame bytes a frame; http:// to this machine is fetched in the background.</summary>
    public class WWW
    {
        public const int BytesPerFrame = 1024;
        static readonly List<WWW> loading = new List<WWW>();
        readonly byte[] data;
        readonly Task<byte[]> request;
        int delivered;

        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : data == null || data.Length == 0 ? 0f : (float)delivered / data.Length; } }
        byte[] bytes;
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            Uri uri = new Uri(url);
            if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) data = File.ReadAllBytes(uri.LocalPath);
                else error = "Couldn't open file " + uri.LocalPath;
            }
            else request = new HttpClient().GetByteArrayAsync(uri);
            loading.Add(this);
        }

        internal static void StepAll()
        {
            foreach (WWW w in loading.ToArray())
            {
                if (w.request != null)
                {
                    if (!w.request.IsCompleted) continue;
                    if (w.request.IsFaulted) w.error = w.request.Exception.InnerException.Message;
                    else w.bytes = w.request.Result;
                }
                else if (w.data != null)
                {
                    w.delivered = Math.Min(w.data.Length, w.delivered + BytesPerFrame);
                    if (w.delivered < w.data.Length) continue;
                    w.bytes = w.data;
                }
                w.isDone = true;
                loading.Remove(w);
            }
        }
    }
}
