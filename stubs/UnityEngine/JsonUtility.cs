// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here): serialized fields via System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// Follows Unity's rules: public (or [SerializeField]) instance fields that are not readonly
    /// nor [NonSerialized]; values of primitive, string, enum (as a number), [Serializable]
    /// class or struct (Vector2, Vector3, Color... as {"x":..}) types, and arrays or List<T> of
    /// those. Properties, dictionaries and references to engine objects are not serialized.
    /// A null string, list or nested object is written empty, as Unity does.
    public static class JsonUtility
    {
        private static readonly JsonDocumentOptions s_ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, SkipValidation = false }))
                {
                    WriteObject(writer, obj, obj.GetType(), 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = NewInstance(type);
            using (JsonDocument doc = Parse(json))
            {
                return ReadInto(doc.RootElement, target, type);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using (JsonDocument doc = Parse(json))
            {
                ReadInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType());
            }
        }

        private static JsonDocument Parse(string json)
        {
            try { return JsonDocument.Parse(json, s_ReadOptions); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // ---- which fields and types ----

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        private static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
                    chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !HasAttribute(f, "SerializeField")) continue;
                        if (!IsSerializableType(f.FieldType, true)) continue;
                        list.Add(f);
                    }
                }
                FieldInfo[] result = list.ToArray();
                s_Fields[type] = result;
                return result;
            }
        }

        private static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                string n = a.GetType().Name;
                if (n == name || n == name + "Attribute") return true;
            }
            return false;
        }

        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), false);
            if (allowCollection && IsList(t)) return IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.IsArray || t.IsPointer) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition() != typeof(List<>) && !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing ----

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
            {
                foreach (FieldInfo f in SerializedFields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type.IsEnum) { WriteNumber(w, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (type == typeof(char)) { w.WriteNumberValue((char)value); return; }
                WriteNumber(w, value);
                return;
            }
            if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value) WriteValue(w, item, elem, depth);
                w.WriteEndArray();
                return;
            }
            if (value == null) value = NewInstance(type);
            WriteObject(w, value, type, depth);
        }

        private static void WriteNumber(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case decimal m: w.WriteNumberValue(m); break;
                case long l: w.WriteNumberValue(l); break;
                case ulong ul: w.WriteNumberValue(ul); break;
                case uint ui: w.WriteNumberValue(ui); break;
                default: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
            }
        }

        // ---- reading ----

        private static object ReadInto(JsonElement e, object target, Type type)
        {
            if (e.ValueKind != JsonValueKind.Object) return target;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        private static object ReadValue(JsonElement e, Type type, object existing)
        {
            if (type == typeof(string))
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.Null: return existing;
                    case JsonValueKind.Object:
                    case JsonValueKind.Array: return existing;
                    default: return e.GetRawText();
                }
            }
            if (type == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True) return true;
                if (e.ValueKind == JsonValueKind.False) return false;
                if (e.ValueKind == JsonValueKind.Number) return e.GetDouble() != 0;
                return existing;
            }
            if (type.IsEnum)
            {
                // Enum names given as strings are also accepted here, ignoring case, whereas
                // Unity's JsonUtility reads enums only as numbers.
                if (e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), true, out object parsed)) return parsed;
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, (long)e.GetDouble());
                return existing;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double d;
                if (e.ValueKind == JsonValueKind.Number) d = e.GetDouble();
                else if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double sd)) d = sd;
                else if (e.ValueKind == JsonValueKind.True) d = 1;
                else if (e.ValueKind == JsonValueKind.False) d = 0;
                else return existing;
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l)) return l;
                if (type == typeof(char)) return (char)(int)d;
                return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in e.EnumerateArray()) items.Add(ReadValue(item, elem, DefaultOf(elem)));
                else if (e.ValueKind != JsonValueKind.Null)
                    return existing;
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing;
            object target = existing ?? NewInstance(type);
            return ReadInto(e, target, type);
        }

        private static object DefaultOf(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return null;
        }
    }
}
