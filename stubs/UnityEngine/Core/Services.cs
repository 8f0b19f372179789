// Stand-in for Unity's PlayerPrefs, Application, Debug, JsonUtility and Resources: not Unity, only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        internal static string path;
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                path ??= Environment.GetEnvironmentVariable("NINJAGOLF_DATA") is string env && env != "" ? env : Path.Combine(Path.GetTempPath(), "NinjaGolf");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static NetworkReachability internetReachability => Host.Reachability;
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath, read at first use, written by Save.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S => store ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        internal static void Unload() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => S.Ints[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    // Hands on to Newtonsoft.Json, seeing what Unity serializes: public and [SerializeField] fields, no properties.
    public static class JsonUtility
    {
        sealed class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                Host.SerializedFields(type).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields() };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    // A prefab gives a blank placeholder prefab named by the path's last part (or what Host.AddPrefab(typeof(Resources), path, ...) builds); other assets a blank instance.
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            if (cache.TryGetValue((path, type), out var asset) && asset) return asset;
            var name = path.Split('/').Last();
            if (type == typeof(GameObject))
                asset = Host.MakePrefab(name, Host.ResourceBuilder(path));
            else if (Host.Concrete(type) is Type t && !t.IsSubclassOf(typeof(Component)))
            {
                asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
            }
            return cache[(path, type)] = asset;
        }
    }
}
