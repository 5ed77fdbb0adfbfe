// Stand-in for Unity's JsonUtility: public and [SerializeField] fields of [Serializable] types, as Unity serializes them
// (null strings as "", null objects as default ones, enums as numbers, arrays and List<T>; other members skipped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        #region ToJson
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (var f in Object.SerializedFields(obj.GetType(), false))
            {
                if (IsSupported(f.FieldType, depth))
                {
                    writer.WritePropertyName(f.Name);
                    WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (ElementType(type) != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (var item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, ElementType(type), depth + 1);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                // A nested object is written with the fields of its runtime type in this stub,
                // while Unity writes the fields of the field's declared type, so Unity drops a
                // derived instance's extra fields.
                WriteObject(writer, value ?? Object.NewInstance(type), depth + 1);
            }
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static bool IsSupported(Type type, int depth)
        {
            var element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSupported(element, depth + 1);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string)
                || depth < MaxDepth && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                    && !typeof(Object).IsAssignableFrom(type);
        }
        #endregion

        #region FromJson
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            // Malformed text throws System.Text.Json's JsonException here, unlike Unity's
            // FromJson, which reports a JSON parse error as an ArgumentException.
            using (var doc = JsonDocument.Parse(json))
            {
                return (T)ReadValue(doc.RootElement, typeof(T), 0);
            }
        }

        private static object ReadValue(JsonElement e, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (type == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(e.GetDouble(), type);
            }
            var element = ElementType(type);
            if (element != null)
            {
                var list = new List<object>();
                foreach (var item in e.EnumerateArray())
                {
                    list.Add(ReadValue(item, element, depth + 1));
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        array.SetValue(list[i], i);
                    }
                    return array;
                }
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    result.Add(item);
                }
                return result;
            }
            var obj = Object.NewInstance(type);
            foreach (var f in Object.SerializedFields(type, false))
            {
                JsonElement value;
                if (IsSupported(f.FieldType, depth) && e.TryGetProperty(f.Name, out value) && value.ValueKind != JsonValueKind.Null)
                {
                    f.SetValue(obj, ReadValue(value, f.FieldType, depth + 1));
                }
            }
            return obj;
        }
        #endregion
    }
}
