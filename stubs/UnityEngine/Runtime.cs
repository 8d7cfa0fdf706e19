// Stand-in for Unity's runtime services (UnityEngine: PlayerPrefs, Resources, TextAsset, Application,
// QualitySettings, SystemInfo, Debug, JsonUtility, ScriptableObject, AudioSource, GUI) and the namespaces
// UnityEngine.SceneManagement and UnityEngine.SocialPlatforms, which src/ only names in `using` lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in a file (PLAYERPREFS_FILE, else playerprefs.txt in the working folder), written on each change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string file;

        static Store Data
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path)) path = "playerprefs.txt";
                if (store == null || path != file)
                {
                    file = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(store)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
        public static void DeleteAll() { Data.ints.Clear(); store.strings.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Finds only a TextAsset read from a .txt file under Resources beside the program. Any
        /// other type or a missing file gives null, whereas Unity loads any asset type from its
        /// Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public enum RuntimePlatform { LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string dataPath = AppContext.BaseDirectory;
        /// <summary>
        /// These are fixed values, where Unity reads them from the build's player settings.
        /// </summary>
        public static string identifier = "com.example.arena";
        public static string version = "1.0";
        public static string unityVersion = "2019.4.0f1";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = Environment.MachineName;
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static string deviceModel = "PC";
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, public fields and public properties are written and private
        /// [SerializeField] fields are skipped. Unity's JsonUtility writes public and
        /// [SerializeField] fields but no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class AudioSource : Behaviour { }

    public enum TextAnchor { MiddleCenter }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    // IMGUI: there is no pointer here, so no button is ever pressed.
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
