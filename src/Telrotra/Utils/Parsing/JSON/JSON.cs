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
        /// fields that are not readonly. A field's key is its name, or the tag of its [DataTag].
        /// Fields whose key is missing, or whose value doesn't fit, keep their initial value.
        /// Returns default(T) for empty text and throws a FormatException for malformed JSON.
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
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;

            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type == typeof(object))
            {
                value = Decode(element);
                return true;
            }
            if (type == typeof(string))
            {
                if (element.ValueKind == JsonValueKind.String)
                    value = element.GetString();
                else if (element.ValueKind != JsonValueKind.Object && element.ValueKind != JsonValueKind.Array)
                    value = element.GetRawText();
                return value != null;
            }
            if (type == typeof(bool))
                return TryReadBool(element, out value);
            if (type.IsEnum)
                return TryReadEnum(type, element, out value);
            if (type.IsPrimitive || type == typeof(decimal))
                return TryReadNumber(type, element, out value);
            if (type.IsArray)
                return TryReadArray(type, element, out value);

            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                Type[] arguments = type.GetGenericArguments();
                if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>))
                    return TryReadList(arguments[0], element, out value);
                if ((definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>)) && arguments[0] == typeof(string))
                    return TryReadDictionary(arguments[1], element, out value);
            }

            if (element.ValueKind != JsonValueKind.Object || type.IsAbstract || type.IsInterface)
                return false;

            value = CreateInstance(type);
            FillFields(value, type, element);
            return true;
        }

        private static bool TryReadBool(JsonElement element, out object value)
        {
            value = null;
            switch (element.ValueKind)
            {
                case JsonValueKind.True:
                    value = true;
                    break;
                case JsonValueKind.False:
                    value = false;
                    break;
                case JsonValueKind.Number:
                    value = element.GetDouble() != 0;
                    break;
                case JsonValueKind.String:
                    bool b;
                    if (bool.TryParse(element.GetString(), out b))
                        value = b;
                    break;
            }
            return value != null;
        }

        private static bool TryReadEnum(Type type, JsonElement element, out object value)
        {
            value = null;
            long number;
            if (element.ValueKind == JsonValueKind.Number && element.TryGetInt64(out number))
                value = Enum.ToObject(type, number);
            else if (element.ValueKind == JsonValueKind.String)
                Enum.TryParse(type, element.GetString(), true, out value);
            return value != null;
        }

        /// <summary>
        /// A number, or a string holding one; a number that doesn't fit the type is refused.
        /// </summary>
        private static bool TryReadNumber(Type type, JsonElement element, out object value)
        {
            value = null;
            double number;
            if (element.ValueKind == JsonValueKind.Number)
            {
                long integer;
                if (type == typeof(decimal))
                {
                    value = element.GetDecimal();
                    return true;
                }
                if (type != typeof(float) && type != typeof(double) && element.TryGetInt64(out integer))
                    return TryConvert(integer, type, out value);
                number = element.GetDouble();
            }
            else if (element.ValueKind != JsonValueKind.String || !double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }

            if (type == typeof(float))
            {
                value = (float)number;
                return true;
            }
            return TryConvert(number, type, out value);
        }

        private static bool TryConvert(object number, Type type, out object value)
        {
            try
            {
                value = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is OverflowException || e is InvalidCastException)
            {
                value = null;
                return false;
            }
        }

        private static bool TryReadArray(Type type, JsonElement element, out object value)
        {
            value = null;
            object list;
            if (!TryReadList(type.GetElementType(), element, out list))
                return false;

            var items = (IList)list;
            Array array = Array.CreateInstance(type.GetElementType(), items.Count);
            items.CopyTo(array, 0);
            value = array;
            return true;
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

        private static bool TryReadDictionary(Type valueType, JsonElement element, out object value)
        {
            value = null;
            if (element.ValueKind != JsonValueKind.Object)
                return false;

            var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), valueType));
            foreach (JsonProperty property in element.EnumerateObject())
            {
                object itemValue;
                if (TryRead(valueType, property.Value, out itemValue))
                    dictionary[property.Name] = itemValue;
            }
            value = dictionary;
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
