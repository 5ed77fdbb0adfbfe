// Stand-in for Unity's PlayerPrefs (string and int values): kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps string and int values in a dictionary that is loaded from PlayerPrefs.json on first
    /// use. Nothing is written until Save is called. Unlike Unity, this stub has no float values.
    /// Drop clears the cache, so the next read loads the file again.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    var path = Path.Combine(Application.persistentDataPath, FileName);
                    if (File.Exists(path))
                    {
                        using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                        {
                            foreach (var p in doc.RootElement.EnumerateObject())
                            {
                                _values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                            }
                        }
                    }
                }
                return _values;
            }
        }

        public static string GetString(string key)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            if (_values == null)
            {
                return;
            }
            using (var stream = File.Create(Path.Combine(Application.persistentDataPath, FileName)))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (var pair in _values)
                {
                    if (pair.Value is int)
                    {
                        writer.WriteNumber(pair.Key, (int)pair.Value);
                    }
                    else
                    {
                        writer.WriteString(pair.Key, (string)pair.Value);
                    }
                }
                writer.WriteEndObject();
            }
        }

        // Forgets the cache (engine reset); the file is read again on next use.
        internal static void Drop()
        {
            _values = null;
        }
    }
}
