using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Parsing.JSON
{
    /// <summary>
    /// Reads JSON text into objects: typed with ToObject, or as Hashtable, ArrayList, double,
    /// string, bool and null with JsonDecode.
    /// </summary>
    public static class JSON
    {
        private static readonly JsonDocumentOptions options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>
        /// Creates a T (private and nested types too) and fills the fields marked
        /// [JsonSerializeField] or [SerializeField], whatever their access, and the other public
        /// fields that are not readonly: strings, bools, numbers, lists and nested objects. A
        /// field's key is its name, or the tag of its [DataTag]. Fields whose key is missing, or
        /// whose value doesn't fit, keep their initial value. Returns default(T) for empty text and
        /// throws a FormatException for malformed JSON.
        /// </summary>
        public static T ToObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default(T);

            try
            {
                using (JsonDocument document = JsonDocument.Parse(json, options))
                {
                    object value;
                    return TryRead(typeof(T), document.RootElement, out value) ? (T)value : default(T);
                }
            }
            catch (JsonException e)
            {
                throw new FormatException("Malformed JSON: " + e.Message, e);
            }
        }

        /// <summary>
        /// Objects become Hashtables, arrays ArrayLists and numbers doubles. Returns null for
        /// malformed or empty text.
        /// </summary>
        public static object JsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;

            try
            {
                using (JsonDocument document = JsonDocument.Parse(json, options))
                {
                    return Decode(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (JsonProperty property in element.EnumerateObject())
                        table[property.Name] = Decode(property.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(Decode(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static bool TryRead(Type type, JsonElement element, out object value)
        {
            value = null;

            if (element.ValueKind == JsonValueKind.Null)
                return !type.IsValueType;

            if (type == typeof(string))
            {
                if (element.ValueKind == JsonValueKind.String)
                    value = element.GetString();
                return value != null;
            }
            if (type == typeof(bool))
            {
                if (element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False)
                    value = element.GetBoolean();
                return value != null;
            }
            if (type.IsPrimitive)
                return TryReadNumber(type, element, out value);

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return TryReadList(type.GetGenericArguments()[0], element, out value);

            if (element.ValueKind != JsonValueKind.Object || type.IsAbstract || type.IsInterface)
                return false;

            value = CreateInstance(type);
            FillFields(value, type, element);
            return true;
        }

        /// <summary>
        /// A number that doesn't fit the type is refused.
        /// </summary>
        private static bool TryReadNumber(Type type, JsonElement element, out object value)
        {
            value = null;
            if (element.ValueKind != JsonValueKind.Number)
                return false;

            if (type == typeof(float))
            {
                value = (float)element.GetDouble();
                return true;
            }

            long integer;
            object number = type != typeof(double) && element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
            try
            {
                value = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is OverflowException || e is InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Elements that don't fit the element type are left out.
        /// </summary>
        private static bool TryReadList(Type elementType, JsonElement element, out object value)
        {
            value = null;
            if (element.ValueKind != JsonValueKind.Array)
                return false;

            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (JsonElement item in element.EnumerateArray())
            {
                object itemValue;
                if (TryRead(elementType, item, out itemValue))
                    list.Add(itemValue);
            }
            value = list;
            return true;
        }

        /// <summary>
        /// Through the parameterless constructor, private or not, so that field initializers run;
        /// a class without one is created uninitialized.
        /// </summary>
        private static object CreateInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// Fields of the base classes are filled too. A boxed struct is filled in place.
        /// </summary>
        private static void FillFields(object target, Type type, JsonElement element)
        {
            for (Type declaring = type; declaring != null && declaring != typeof(object) && declaring != typeof(ValueType); declaring = declaring.BaseType)
            {
                foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field))
                        continue;

                    JsonElement property;
                    object value;
                    if (TryGetProperty(element, field, out property) && TryRead(field.FieldType, property, out value))
                        field.SetValue(target, value);
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsDefined(typeof(JsonSerializeFieldAttribute), true) || field.IsDefined(typeof(UnityEngine.SerializeField), true))
                return true;
            return field.IsPublic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false);
        }

        /// <summary>
        /// The key is the tag of the field's first [DataTag] that the object has, else the field's
        /// name.
        /// </summary>
        private static bool TryGetProperty(JsonElement element, FieldInfo field, out JsonElement property)
        {
            foreach (DataTagAttribute tag in field.GetCustomAttributes<DataTagAttribute>(true))
            {
                if (tag.Tag != null && element.TryGetProperty(tag.Tag, out property))
                    return true;
            }
            return element.TryGetProperty(field.Name, out property);
        }
    }
}
