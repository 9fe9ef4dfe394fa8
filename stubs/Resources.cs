// Stand-in for Unity's Resources and JsonUtility. Resources reads the Resources folder beside the
// program: a TextAsset is a file's text, a ScriptableObject is <path>.json read with JsonUtility,
// art (Sprite, AudioClip, Texture, Shader) is a blank placeholder carrying the asset's name.
// JsonUtility follows Unity's rules (public and [SerializeField] fields of [Serializable] types,
// never properties, objects made without a constructor, a null object saved as an empty one) and
// hands the text on to System.Text.Json. A Unity object in JSON is its asset's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (_loaded.TryGetValue(key, out Object cached)) return cached;
            string file = Path.Combine(Root, path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string dir = Path.GetDirectoryName(file);
                string[] found = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*") : new string[0];
                if (found.Length > 0) asset = new TextAsset(File.ReadAllText(found[0])) { name = name };
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (File.Exists(file + ".json"))
                {
                    asset = ScriptableObject.CreateInstance(type);
                    asset.name = name;
                    _loaded[key] = asset;
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), asset);
                }
            }
            else if (typeof(Sprite).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(Shader).IsAssignableFrom(type))
            {
                // A placeholder is made for any path, even one with no file behind it. Unity's
                // Resources.Load returns null for a missing asset.
                asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
            }
            _loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                {
                    T asset = Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(file)));
                    if (asset != null) list.Add(asset);
                }
            return list.ToArray();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                    WriteObject(writer, obj, obj.GetType());
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                ReadObject(doc.RootElement, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            Type element = Element(type);
            if (element != null) return Element(element) == null && Serializable(element);
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType;
        }

        static Type Element(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, Type type)
        {
            if (obj == null) obj = RuntimeHelpers.GetUninitializedObject(type);
            writer.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string)) writer.WriteStringValue((string)value ?? string.Empty);
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type == typeof(float)) writer.WriteNumberValue((float)value);
            else if (type.IsPrimitive) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (Element(type) != null)
            {
                writer.WriteStartArray();
                if (value != null)
                    foreach (object item in (IList)value) WriteValue(writer, item, Element(type));
                writer.WriteEndArray();
            }
            else WriteObject(writer, value, type);
        }

        static void ReadObject(JsonElement json, object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(obj, ReadValue(value, f.FieldType));
        }

        static object ReadValue(JsonElement json, Type type)
        {
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : string.Empty;
            if (type == typeof(bool)) return json.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                string name = json.ValueKind == JsonValueKind.String ? json.GetString() : null;
                return string.IsNullOrEmpty(name) ? null : Resources.Load(name, type);
            }
            Type element = Element(type);
            if (element != null)
            {
                var list = new List<object>();
                if (json.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in json.EnumerateArray()) list.Add(ReadValue(item, element));
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in list) result.Add(item);
                return result;
            }
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            if (json.ValueKind == JsonValueKind.Object) ReadObject(json, obj);
            return obj;
        }
    }
}
