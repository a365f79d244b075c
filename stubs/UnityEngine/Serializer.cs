// Stand-in of the Unity engine: Unity's serialization field rules, shared by JsonUtility, Resources and Instantiate.
// Public fields and [SerializeField] ones, of primitive, string, enum, Unity object, [Serializable] class or struct,
// array or List types; static, const, readonly and [NonSerialized] fields are left alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Told before its fields are written or copied, and after they are read or copied into it.</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject)
                     && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    chain.Insert(0, t);
                var fields = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !f.IsDefined(typeof(SerializeReference), true)) continue;
                        // Unity accepts abstract and interface field types on a field marked
                        // [SerializeReference]; here IsSerializable rejects them regardless of
                        // that attribute, so such fields are never serialized.
                        if (!IsSerializable(f.FieldType)) continue;
                        fields.Add(f);
                    }
                return fieldCache[type] = fields.ToArray();
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        /// <summary>The element type of an array or List, else null.</summary>
        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>
        /// As Unity's serializer does for a new object: a null field of a serializable class, array
        /// or List type gets an empty instance, and the classes' own fields likewise.
        /// </summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) continue;
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    f.SetValue(target, value);
                }
                if (ElementType(t) == null) FillDefaults(value, depth + 1);
            }
        }

        internal static object New(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        #region Reading

        internal sealed class ReadContext
        {
            /// <summary>The prefab being read: a reference may name an object in it by its path from the root.</summary>
            public GameObject prefabRoot;
        }

        /// <summary>Sets each serialized field named in the JSON object; fields it doesn't name keep their values.</summary>
        internal static void Populate(object target, JsonElement json, ReadContext ctx, int depth = 0)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!TryGetProperty(json, f, out JsonElement value)) continue;
                object current = f.GetValue(target);
                f.SetValue(target, Read(value, f.FieldType, current, ctx, depth + 1));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static bool TryGetProperty(JsonElement json, FieldInfo f, out JsonElement value)
        {
            if (json.TryGetProperty(f.Name, out value)) return true;
            foreach (var former in f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
                if (json.TryGetProperty(former.oldName, out value)) return true;
            return false;
        }

        internal static object Read(JsonElement json, Type type, object current, ReadContext ctx, int depth = 0)
        {
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : (json.ValueKind == JsonValueKind.Null ? null : json.GetRawText());
            if (type == typeof(bool))
                return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0);
            if (type.IsEnum)
            {
                if (json.ValueKind == JsonValueKind.String) return Enum.Parse(type, json.GetString(), true);
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive)
            {
                double number = json.ValueKind == JsonValueKind.String
                    ? double.Parse(json.GetString(), CultureInfo.InvariantCulture)
                    : json.ValueKind == JsonValueKind.Number ? json.GetDouble() : 0;
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return ReadReference(json, type, ctx);
            Type element = ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                if (json.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in json.EnumerateArray())
                        items.Add(Read(item, element, null, ctx, depth + 1));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (json.ValueKind != JsonValueKind.Object || depth > MaxDepth) return current;
            Type actual = type;
            if (json.TryGetProperty("$type", out JsonElement typeName))
            {
                Type named = TypeLookup.Find(typeName.GetString());
                if (named != null && type.IsAssignableFrom(named)) actual = named;
            }
            object target = current != null && actual.IsInstanceOfType(current) ? current : New(actual);
            Populate(target, json, ctx, depth);
            return target;
        }

        static Object ReadReference(JsonElement json, Type type, ReadContext ctx)
        {
            if (json.ValueKind != JsonValueKind.String) return null;
            string path = json.GetString();
            if (string.IsNullOrEmpty(path)) return null;
            if (ctx?.prefabRoot != null)
            {
                Transform found = path == "." ? ctx.prefabRoot.transform : ctx.prefabRoot.transform.Find(path.StartsWith("./") ? path.Substring(2) : path);
                if (found != null)
                {
                    if (type.IsAssignableFrom(typeof(GameObject))) return found.gameObject;
                    if (typeof(Component).IsAssignableFrom(type)) return found.gameObject.GetComponent(type);
                }
            }
            return Resources.Load(path, type);
        }

        #endregion

        #region Writing

        internal static void WriteObject(Utf8JsonWriter writer, object value, int depth = 0)
        {
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            writer.WriteStartObject();
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(value), f.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            switch (value)
            {
                case null when type == typeof(string): writer.WriteStringValue(""); return;
                case null when typeof(Object).IsAssignableFrom(type): writer.WriteNullValue(); return;
                case string s: writer.WriteStringValue(s); return;
                case bool b: writer.WriteBooleanValue(b); return;
                case Enum e: writer.WriteNumberValue(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
                case float fl: writer.WriteNumberValue(fl); return;
                case double d: writer.WriteNumberValue(d); return;
                // JsonUtility writes a Unity object reference as an object holding its instanceID;
                // this stub writes the string from Resources.NameOf, or null for an object that
                // tests false, and ReadReference turns that string back into an object by prefab
                // path or Resources.Load.
                case Object o: if (o) writer.WriteStringValue(Resources.NameOf(o)); else writer.WriteNullValue(); return;
            }
            if (value != null && value.GetType().IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
                return;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value)
                        WriteValue(writer, item, element, depth + 1);
                writer.WriteEndArray();
                return;
            }
            if (depth > MaxDepth) { writer.WriteNullValue(); return; }
            WriteObject(writer, value ?? New(type), depth);
        }

        #endregion

        #region Copying

        /// <summary>Copies the serialized fields, deep, with references to objects in map pointed at their copies.</summary>
        internal static void CopyFields(object source, object target, IDictionary<Object, Object> map, int depth = 0)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth + 1));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object CopyValue(object value, Type type, IDictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return typeof(Object).IsAssignableFrom(type) || type == typeof(string) || ElementType(type) != null ? null : (depth > MaxDepth ? null : New(type));
            if (value is Object o) return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            Type element = ElementType(type);
            if (element != null)
            {
                var source = ((IEnumerable)value).Cast<object>().ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, source.Count);
                    for (int i = 0; i < source.Count; i++) array.SetValue(CopyValue(source[i], element, map, depth + 1), i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in source) list.Add(CopyValue(item, element, map, depth + 1));
                return list;
            }
            if (depth > MaxDepth) return null;
            object result = New(t);
            CopyFields(value, result, map, depth);
            return result;
        }

        #endregion
    }
}
