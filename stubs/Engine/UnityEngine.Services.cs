// Stand-in for the Unity engine's static services: Time, Application and scene loading, PlayerPrefs (a file),
// Resources (text files), WWW (real HTTP, always sent to this machine), Debug, Input, Screen, Physics, Random,
// SystemInfo, AsyncOperation and the Android bridge classes (plain: they answer default values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
    }

    public static class Application
    {
        internal static bool quitting;
        // The setting GAME_PLATFORM (e.g. Android) names the platform; with none it is LinuxPlayer.
        public static RuntimePlatform platform => Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static string loadedLevelName { get; internal set; } = "";
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        // Scenes are engine assets and not written: the switch happens at the end of the frame and the new scene is empty.
        public static void LoadLevel(string name) => EngineLoop.pendingScene = name;
        public static AsyncOperation LoadLevelAsync(string name)
        {
            EngineLoop.pendingScene = name;
            return EngineLoop.pendingLoad = new AsyncOperation();
        }
        public static void Quit() => quitting = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> data;
        static string file;

        static Dictionary<string, string[]> Data
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (data == null || f != file)
                {
                    file = f;
                    data = File.Exists(f) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(f)) : new Dictionary<string, string[]>();
                }
                return data;
            }
        }
        static string Get(string key, string type) => Data.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        static void Set(string key, string type, string value)
        {
            Data[key] = new[] { type, value };
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value);
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            var d = Data;
            File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(d));
        }
    }

    public static class Resources
    {
        // Only text assets are files here (the output's Resources folder); prefabs, textures and sounds are missing assets.
        public static Object Load(string path) => Load(path, typeof(Object));
        // Stand-in only: what a test or the start gives in place of the engine asset at a path; Reset forgets it.
        internal static readonly Dictionary<string, Object> given = new Dictionary<string, Object>();
        public static void Give(string path, Object asset)
        {
            given[path] = asset;
            if (asset is GameObject g)
                foreach (var t in g.GetComponentsInChildren<Transform>(true))
                {
                    EngineLoop.objects.Remove(t.gameObject);
                    EngineLoop.behaviours.RemoveAll(b => b.gameObject == t.gameObject);
                }
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (given.TryGetValue(path, out var asset)) return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
        }
        // The assets given in the folder; for a component type, that component of each given prefab.
        public static T[] LoadAll<T>(string path) where T : Object => given.Where(a => Path.GetDirectoryName(a.Key) == path)
            .Select(a => a.Value as T ?? (a.Value as GameObject)?.GetComponent<T>()).Where(a => a != null).ToArray();
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        internal static int pending;
        volatile bool done;
        byte[] result = new byte[0];
        string failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            Task.Run(() => Send(postData));
        }
        async Task Send(byte[] postData)
        {
            try
            {
                // Whatever host the code names, the request goes to this machine (or GAME_SERVER_HOST); port and path stay.
                var host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
                var uri = new UriBuilder(url) { Host = string.IsNullOrEmpty(host) ? "127.0.0.1" : host }.Uri;
                HttpResponseMessage r;
                if (postData == null) r = await client.GetAsync(uri);
                else
                {
                    var content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    r = await client.PostAsync(uri, content);
                }
                using (r)
                {
                    result = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
            finally
            {
                done = true;
                Interlocked.Decrement(ref pending);
            }
        }

        public string url { get; }
        public bool isDone => done;
        public string error => done ? failure : null;
        public byte[] bytes => done ? result : new byte[0];
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // Stand-in only: the key reads as pressed (GetKeyDown) during the next frame.
        public static void PressKey(KeyCode key) => next.Add(key);
        internal static void NextFrame()
        {
            down = next;
            next = new HashSet<KeyCode>();
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
    }

    public static class Physics
    {
        // No colliders exist in a plain world: rays hit nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = default; return false; }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => false;
        public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant();
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
    public enum LoadSceneMode { Single }
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Loaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}
