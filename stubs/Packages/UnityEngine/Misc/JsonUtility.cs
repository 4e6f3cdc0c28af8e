// Stand-in for Unity's JsonUtility: JSON of an object's serialized fields (public, or marked [SerializeField]; not
// properties, static, readonly or [NonSerialized] fields), with nested [Serializable] classes and structs, arrays and
// List<T> of those, and enums as their numbers. Other field types (dictionaries, interfaces, nested collections) are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Unity stops following nested classes at this depth.
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                NewLine = "\n",
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                SkipValidation = true,
            }))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        private static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Any type is created here, including MonoBehaviour and ScriptableObject types, unlike
            // Unity, which throws for those types and needs FromJsonOverwrite on an existing
            // instance.
            object target = NewInstance(type);
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (document)
            {
                return document.RootElement.ValueKind == JsonValueKind.Object ? ReadObject(document.RootElement, target, type, 0) : target;
            }
        }

        // ---- which fields are serialized

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                // The engine's own base classes (Object, Component, MonoBehaviour, ...) add nothing of the script's.
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly) break;
                chain.Push(t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(field.FieldType, true)) continue;
                    yield return field;
                }
            }
        }

        private static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            Type element = ElementType(type);
            if (element != null) return allowCollection && IsSerializable(element, false);
            if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
            // .NET's own types (dictionaries, sets, tuples, ...) are not serialized, even where marked serializable.
            if (type.IsGenericTypeDefinition || type.Assembly == typeof(object).Assembly) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : typeof(void);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (depth >= MaxDepth && !IsLeaf(field.FieldType)) continue;
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.FieldType, field.GetValue(obj), depth);
            }
            writer.WriteEndObject();
        }

        private static bool IsLeaf(Type type) => type.IsPrimitive || type == typeof(string) || type.IsEnum;

        private static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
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
                WriteFloat(writer, (float)value);
            }
            else if (type == typeof(double))
            {
                WriteFloat(writer, (double)value);
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                // References to engine objects are written as Unity writes them: by instance id (0 for none).
                writer.WriteStartObject();
                // The number written is the runtime's identity hash of the object, where Unity
                // writes the object's own instance id.
                writer.WriteNumber("instanceID", value is Object o && o != null ? RuntimeHelpers.GetHashCode(o) : 0);
                writer.WriteEndObject();
            }
            else if (ElementType(type) is Type element)
            {
                writer.WriteStartArray();
                if (value is IList list)
                {
                    foreach (object item in list) WriteValue(writer, element, item, depth + 1);
                }
                writer.WriteEndArray();
            }
            else
            {
                // A missing nested object is written with its default values, as Unity does.
                WriteObject(writer, value ?? NewInstance(type), depth + 1);
            }
        }

        private static void WriteFloat(Utf8JsonWriter writer, double value)
        {
            if (double.IsNaN(value)) writer.WriteRawValue("NaN", true);
            else if (double.IsPositiveInfinity(value)) writer.WriteRawValue("Infinity", true);
            else if (double.IsNegativeInfinity(value)) writer.WriteRawValue("-Infinity", true);
            else writer.WriteNumberValue(value);
        }

        private static void WriteFloat(Utf8JsonWriter writer, float value)
        {
            if (float.IsFinite(value)) writer.WriteNumberValue(value);
            else WriteFloat(writer, (double)value);
        }

        // ---- reading

        private static object ReadObject(JsonElement json, object target, Type type, int depth)
        {
            foreach (FieldInfo field in SerializedFields(type))
            {
                if (!json.TryGetProperty(field.Name, out JsonElement value)) continue;
                if (TryRead(value, field.FieldType, field.GetValue(target), depth, out object read))
                {
                    field.SetValue(target, read);
                }
            }
            return target;
        }

        private static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
        {
            result = null;
            switch (json.ValueKind)
            {
                case JsonValueKind.String when type == typeof(string):
                    result = json.GetString();
                    return true;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type != typeof(bool)) return false;
                    result = json.GetBoolean();
                    return true;
                case JsonValueKind.Number when type.IsEnum:
                    result = Enum.ToObject(type, json.TryGetInt64(out long e) ? e : (long)json.GetDouble());
                    return true;
                case JsonValueKind.Number when type.IsPrimitive && type != typeof(bool):
                    result = ReadNumber(json, type);
                    return true;
                case JsonValueKind.Array when ElementType(type) is Type element && element != typeof(void):
                    List<object> items = new List<object>();
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        items.Add(TryRead(item, element, null, depth + 1, out object read) ? read : Default(element));
                    }
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        result = array;
                    }
                    else
                    {
                        IList list = (IList)Activator.CreateInstance(type);
                        foreach (object item in items) list.Add(item);
                        result = list;
                    }
                    return true;
                case JsonValueKind.Object when !typeof(Object).IsAssignableFrom(type) && ElementType(type) == null && !IsLeaf(type):
                    if (depth >= MaxDepth) return false;
                    result = ReadObject(json, current ?? NewInstance(type), type, depth + 1);
                    return true;
                default:
                    return false;
            }
        }

        private static object ReadNumber(JsonElement json, Type type)
        {
            if (type == typeof(float)) return (float)json.GetDouble();
            if (type == typeof(double)) return json.GetDouble();
            if (type == typeof(ulong)) return json.TryGetUInt64(out ulong u) ? u : (ulong)json.GetDouble();
            long whole = json.TryGetInt64(out long l) ? l : (long)json.GetDouble();
            if (type == typeof(char)) return (char)whole;
            return Convert.ChangeType(unchecked(whole), type);
        }

        private static object Default(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
