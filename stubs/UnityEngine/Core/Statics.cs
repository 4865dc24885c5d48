// Stand-ins for Unity's static services (Unity is not available here): Time, Debug, Application, Screen, SystemInfo, PlayerPrefs, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This counts only the seconds passed to Advance, unlike Unity, which reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// This is the same as time in this stub, unlike Unity, which restarts it when a scene
        /// loads.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        /// <summary>Everything logged, for the host's and the tests' eyes.</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>When false, the log is kept in Lines but not printed.</summary>
        public static bool Echo = true;

        private static void Write(string level, object message)
        {
            string line = level + message;
            Lines.Add(line);
            if (Lines.Count > 5000) Lines.RemoveRange(0, 1000);
            if (Echo) Console.Error.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void Assert(bool condition, object message = null) { if (!condition) Write("Assert: ", message); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration = 0f) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float duration = 0f) { }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static string version { get; set; } = "1.1.0";
        /// <summary>
        /// The platform is fixed to LinuxPlayer and isEditor to false, whatever machine this runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool QuitRequested { get; private set; }
        public static int targetFrameRate { get; set; } = 30;

        public static string persistentDataPath
        {
            get
            {
                // The directory comes from GAME_DATA_DIR, or from "gamedata" under the working
                // directory, and is created on each read, unlike Unity's fixed location for each
                // platform.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "gamedata" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// This only sets QuitRequested, unlike Unity, where the player closes.
        /// </summary>
        public static void Quit() => QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, unlike Unity, where they are read-only and report the
        /// real screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// A fixed 160, unlike Unity, which reports the device's dpi.
        /// </summary>
        public static float dpi => 160f;
    }

    public static class SystemInfo
    {
        public static int graphicsShaderLevel => 50;
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "device-" + Environment.MachineName;
        public static string deviceModel => "stand-in";
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        /// <summary>Forgets the values held in memory so that the next read comes from the file (for tests that change GAME_DATA_DIR).</summary>
        public static void Reload() => _values = null;

        public static void SetInt(string key, int value) => Values[key] = (long)value;
        public static void SetFloat(string key, float value) => Values[key] = (double)value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && !(v is string) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && !(v is string) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        /// <summary>
        /// Values reach the file only when Save is called, unlike Unity, which also writes them
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    public static class JsonUtility
    {
        // Unity's JsonUtility writes the fields Unity serializes (public or [SerializeField]), never properties.
        private sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string)) return base.GetSerializableMembers(objectType);
                return Cloner.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name; // Unity knows nothing of Newtonsoft's [JsonProperty] names
                p.Readable = p.Writable = true;
                return p;
            }

            // Unity fills the fields of an object it makes without calling a constructor that takes arguments.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        /// <summary>
        /// Newtonsoft accepts a top-level array or a primitive here, unlike Unity's JsonUtility,
        /// which handles only objects.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Settings);

        public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, Settings);
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
