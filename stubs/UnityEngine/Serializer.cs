// Stand-in for the Unity engine, not the engine: Unity's serialization rules (JsonUtility and the
// deserializer's filling of fields) and PlayerPrefs kept in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Type[] engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>
        /// Base class fields first. With all set, every field (for the engine's own components);
        /// otherwise the fields Unity serializes: public or [SerializeField], not static or readonly.
        /// </summary>
        public static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            var chain = new Stack<Type>();
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                chain.Push(t);
            }
            return chain.SelectMany(t => t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => all || (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));
        }

        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            // Nested lists and arrays pass this check, which Unity does not serialize.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true);
        }

        /// <summary>
        /// Null events, lists, arrays and serializable classes become empty instances.
        /// </summary>
        public static void FillNulls(object target)
        {
            foreach (var field in Fields(target.GetType(), false))
            {
                var type = field.FieldType;
                if (field.GetValue(target) != null || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                {
                    continue;
                }
                field.SetValue(target, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true));
            }
        }

        public static void Write(Utf8JsonWriter writer, object value)
        {
            writer.WriteStartObject();
            // Fields holding UnityEngine.Object references are left out, where Unity's ToJson
            // writes them as instance IDs.
            foreach (var field in Fields(value.GetType(), false).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.FieldType, field.GetValue(value));
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, Type type, object value)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                foreach (var item in (IList)value ?? Array.Empty<object>())
                {
                    WriteValue(writer, element, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                Write(writer, value ?? Activator.CreateInstance(type, true));
            }
        }

        public static void Read(JsonElement json, object target)
        {
            foreach (var field in Fields(target.GetType(), false).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                if (json.TryGetProperty(field.Name, out var value))
                {
                    field.SetValue(target, ReadValue(field.FieldType, value, field.GetValue(target)));
                }
            }
        }

        private static object ReadValue(Type type, JsonElement json, object existing)
        {
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type == typeof(float))
            {
                return json.GetSingle();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, json.GetInt32());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = json.EnumerateArray().Select(e => ReadValue(element, e, null)).ToList();
                var list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (var i = 0; i < items.Count; i++)
                {
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                }
                return list;
            }
            var result = existing ?? Activator.CreateInstance(type, true);
            Read(json, result);
            return result;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                Serializer.Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // Any type is created here, engine types included, where Unity's FromJson throws for
            // MonoBehaviour and ScriptableObject types and requires FromJsonOverwrite.
            var result = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, result);
            return (T)result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var document = JsonDocument.Parse(json);
            Serializer.Read(document.RootElement, objectToOverwrite);
        }
    }

    /// <summary>
    /// Kept in the file that the setting SUDOKU_PLAYERPREFS names (by default in the user's
    /// application data folder): read at start, written on Save and when the player quits.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in a JSON file, where Unity keeps them in a per-platform store such as
        /// the registry on Windows.
        /// </summary>
        private static readonly string path = Environment.GetEnvironmentVariable("SUDOKU_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sudoku", "PlayerPrefs.json");

        private static readonly Dictionary<string, object> values = Load();

        private static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            foreach (var entry in document.RootElement.GetProperty("ints").EnumerateObject()) result[entry.Name] = entry.Value.GetInt32();
            foreach (var entry in document.RootElement.GetProperty("floats").EnumerateObject()) result[entry.Name] = entry.Value.GetSingle();
            foreach (var entry in document.RootElement.GetProperty("strings").EnumerateObject()) result[entry.Name] = entry.Value.GetString();
            return result;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(new
            {
                ints = values.Where(v => v.Value is int).ToDictionary(v => v.Key, v => v.Value),
                floats = values.Where(v => v.Value is float).ToDictionary(v => v.Key, v => v.Value),
                strings = values.Where(v => v.Value is string).ToDictionary(v => v.Key, v => v.Value)
            }));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key) => values.Remove(key);

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;
    }
}
