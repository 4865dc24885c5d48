// Stand-in for UnityEngine.Resources (Unity is not available here): loads assets from the Resources folder beside the game.
// Text assets are p.csv, p.txt or p.json; a ScriptableObject is p.json with its serialized fields by name (an asset
// reference holds that asset's Resources path; "class" names a subclass); a prefab is p.json {name, active, layer, tag, components:[{type, fields}],
// children:[...]}, where a reference to an object of the prefab is its child path ("" for the root); art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (Cache.TryGetValue((path, type), out Object cached)) return cached;
            Object asset = Read(path, type);
            if (asset != null) Cache[(path, type)] = asset;
            return asset;
        }

        // Unity's built-in assets ("Quad.fbx" and the like): one blank placeholder each, named after the file.
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            if (!Cache.TryGetValue((path, typeof(T)), out Object asset))
            {
                asset = Cache[(path, typeof(T))] = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileNameWithoutExtension(path);
            }
            return (T)asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
                .Distinct().OrderBy(p => p).Select(Load<T>).Where(a => a != null).ToArray();
        }

        private static string FindFile(string path, params string[] extensions)
        {
            return extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
        }

        private static Object Read(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path, ".csv", ".txt", ".json");
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path, ".json");
                if (file == null) return null;
                string text = File.ReadAllText(file);
                // An asset of a subclass (referred to by a base-class field) names its class: {"class": "TypeName", ...}.
                string className = (string)JObject.Parse(text)["class"];
                ScriptableObject so = ScriptableObject.CreateInstance(className == null ? type : FindType(className));
                so.name = Path.GetFileName(path);
                JsonConvert.PopulateObject(text, so, AssetSettings);
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string file = FindFile(path, ".json");
                if (file == null) return null;
                GameObject prefab = LoadPrefab(JObject.Parse(File.ReadAllText(file)));
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            // Art and sound are not rebuilt: a blank placeholder named after its path.
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        // Asset references inside data files are Resources paths.
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.String ? Load((string)reader.Value, objectType) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Object)value).name);
        }

        internal static readonly JsonSerializerSettings AssetSettings = new JsonSerializerSettings
        {
            ContractResolver = JsonUtility.Settings.ContractResolver,
            Converters = { new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.FullName == name || t.Name == name) ?? throw new InvalidOperationException("Unknown component type " + name);
        }

        private static GameObject LoadPrefab(JObject json)
        {
            using (Engine.BuildAssets())
            {
                var fields = new List<(Component, JObject)>();
                GameObject root = BuildTree(json, null, fields);
                foreach ((Component component, JObject values) in fields)
                {
                    foreach (var f in Cloner.SerializedFields(component.GetType()))
                    {
                        if (values.TryGetValue(f.Name, out JToken token)) f.SetValue(component, ReadValue(token, f.FieldType, root));
                    }
                }
                return root;
            }
        }

        private static GameObject BuildTree(JObject json, Transform parent, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            go.layer = (int?)json["layer"] ?? 0;
            go.tag = (string)json["tag"] ?? "Untagged";
            go.SetActive((bool?)json["active"] ?? true);
            foreach (JObject c in json["components"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                Component component = go.AddComponent(FindType((string)c["type"]));
                fields.Add((component, (JObject)c["fields"] ?? new JObject()));
            }
            foreach (JObject child in json["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>()) BuildTree(child, go.transform, fields);
            return go;
        }

        private static object ReadValue(JToken token, Type type, GameObject root)
        {
            if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String)
            {
                string path = (string)token;
                Transform inside = path == "" ? root.transform : root.transform.Find(path);
                if (inside == null) return Load(path, type);
                return type == typeof(GameObject) ? inside.gameObject : (object)inside.GetComponent(type);
            }
            if (type.IsArray && token is JArray array)
            {
                Type element = type.GetElementType();
                Array result = Array.CreateInstance(element, array.Count);
                for (int i = 0; i < array.Count; i++) result.SetValue(ReadValue(array[i], element, root), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && token is JArray list)
            {
                var result = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JToken item in list) result.Add(ReadValue(item, type.GetGenericArguments()[0], root));
                return result;
            }
            return token.ToObject(type, JsonSerializer.Create(AssetSettings));
        }
    }
}
