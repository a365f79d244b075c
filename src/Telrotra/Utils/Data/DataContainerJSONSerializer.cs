/*
 * Converts between JSON text and DataContainer trees in both directions. Deserialize parses the
 * whole text with System.Text.Json, checks that the root is an object, and then walks it through
 * ReadObject, ReadValue and ReadArray, which call each other recursively for nested objects and
 * arrays. Serialize walks a container the other way, through WriteContainer and WriteValue, into a
 * Utf8JsonWriter over a memory stream. WriteNumber keeps non-finite values out of the JSON number
 * form. The only shared state is the read options, which never change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using Telrotra.Utils.MemoryScramble;

namespace Telrotra.Utils.Data
{
    /// <summary>
    /// Reads a JSON object into a DataContainer and writes one back. Objects become containers,
    /// arrays of objects container arrays, arrays of strings or bools typed arrays, and numbers
    /// SecureDouble; a null member is left out, so it reads as missing.
    /// </summary>
    public static class DataContainerJSONSerializer
    {
        private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>
        /// Throws a FormatException when the text is not JSON or its top level is not an object.
        /// </summary>
        public static DataContainer Deserialize(string json)
        {
            var container = new DataContainer();
            Deserialize(json, container);
            return container;
        }

        /// <summary>
        /// Adds the members of the JSON object to target.
        /// </summary>
        public static void Deserialize(string json, DataContainer target)
        {
            try
            {
                // A null text is parsed as empty input, which the parser rejects, so it ends as a
                // FormatException like any other malformed text.
                using (JsonDocument document = JsonDocument.Parse(json ?? "", readOptions))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                        throw new FormatException("The top level of the JSON is a " + document.RootElement.ValueKind + ", not an object.");

                    // Parsing finishes before this call, so malformed text or a non-object root
                    // throws before anything is added to target. Members are added on top of what
                    // target already holds.
                    ReadObject(document.RootElement, target);
                }
            }
            catch (JsonException e)
            {
                // Parser errors are rethrown as FormatException, so both failure cases surface as
                // the one exception type the summary names.
                throw new FormatException("Malformed JSON: " + e.Message, e);
            }
        }

        /// <summary>
        /// Numbers that JSON can't hold (NaN, infinities) are written as strings, which the number
        /// getters parse back.
        /// </summary>
        public static string Serialize(DataContainer data)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    // The writer is disposed, and so flushed, before the stream is read. If the
                    // stream were read earlier, buffered output could still be missing.
                    WriteContainer(writer, data);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void ReadObject(JsonElement element, DataContainer target)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                // A JSON null yields null here and is skipped, so the key stays absent instead of
                // being stored as null.
                object value = ReadValue(property.Value);
                if (value != null)
                    target.SetObject(property.Name, value);
            }
        }

        private static object ReadValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var container = new DataContainer();
                    ReadObject(element, container);
                    return container;
                case JsonValueKind.Array:
                    return ReadArray(element);
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    // Every number, integer or not, becomes a SecureDouble, so 3 and 3.0 read back
                    // the same way.
                    return new SecureDouble(element.GetDouble());
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An array whose elements all have one kind becomes an array of that type; an empty or
        /// mixed one an object[].
        /// </summary>
        private static object ReadArray(JsonElement element)
        {
            var items = new List<object>();
            foreach (JsonElement item in element.EnumerateArray())
                items.Add(ReadValue(item));

            if (items.Count > 0)
            {
                // Types must match exactly. Three numbers give a SecureDouble[], but one number
                // among strings, or a null first item, falls through to object[].
                Type type = items[0] != null ? items[0].GetType() : null;
                if (type != null && items.TrueForAll(item => item != null && item.GetType() == type))
                {
                    Array typed = Array.CreateInstance(type, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        typed.SetValue(items[i], i);
                    return typed;
                }
            }
            // Unlike object members, null items are kept in an array, so [null, "a"] reads as an
            // object[] of length two.
            return items.ToArray();
        }

        private static void WriteContainer(Utf8JsonWriter writer, DataContainer data)
        {
            writer.WriteStartObject();
            foreach (string key in data.GetKeys())
            {
                writer.WritePropertyName(key);
                WriteValue(writer, data.GetObject(key));
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is DataContainer)
            {
                WriteContainer(writer, (DataContainer)value);
            }
            else if (value is IEnumerable)
            {
                // This branch is reached only after string and DataContainer have been handled, so
                // a string is never written as an array of its chars.
                writer.WriteStartArray();
                foreach (object element in (IEnumerable)value)
                    WriteValue(writer, element);
                writer.WriteEndArray();
            }
            else if (value is float)
            {
                // A float keeps its own overload, so 0.1f is written as 0.1 rather than the
                // 0.10000000149011612 it becomes when widened to double.
                WriteNumber(writer, (float)value);
            }
            else if (value is long)
            {
                // A long is written exactly. Through double, 9007199254740993 would come out as
                // 9007199254740992.
                writer.WriteNumberValue((long)value);
            }
            else
            {
                double number;
                // Any other value goes through TryGetNumber. Anything it rejects is written as its
                // ToString text and so reads back as a string.
                if (DataContainer.TryGetNumber(value, out number))
                    WriteNumber(writer, number);
                else
                    writer.WriteStringValue(value.ToString());
            }
        }

        private static void WriteNumber(Utf8JsonWriter writer, float number)
        {
            // NaN and the infinities are not valid JSON numbers, so they are written as strings
            // such as "NaN".
            if (float.IsFinite(number))
                writer.WriteNumberValue(number);
            else
                writer.WriteStringValue(number.ToString(CultureInfo.InvariantCulture));
        }

        private static void WriteNumber(Utf8JsonWriter writer, double number)
        {
            if (double.IsFinite(number))
                writer.WriteNumberValue(number);
            else
                writer.WriteStringValue(number.ToString(CultureInfo.InvariantCulture));
        }
    }
}
