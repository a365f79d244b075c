// Stand-in of the Unity engine (UnityEngine.PlayerPrefs), kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        string kind = p.Value.GetProperty("type").GetString();
                        JsonElement v = p.Value.GetProperty("value");
                        values[p.Name] = kind == "int" ? v.GetInt32() : kind == "float" ? (object)v.GetSingle() : v.GetString();
                    }
                }
                return values;
            }
        }

        /// <summary>Read again from the file on next use, for a new data folder.</summary>
        internal static void Reload() => values = null;

        /// <summary>
        /// Each SetInt writes the whole file straight away here, while Unity keeps the change in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            using var stream = File.Create(FilePath);
            using var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true });
            writer.WriteStartObject();
            foreach (var pair in Values)
            {
                writer.WritePropertyName(pair.Key);
                writer.WriteStartObject();
                switch (pair.Value)
                {
                    case int i: writer.WriteString("type", "int"); writer.WriteNumber("value", i); break;
                    case float f: writer.WriteString("type", "float"); writer.WriteNumber("value", f); break;
                    default: writer.WriteString("type", "string"); writer.WriteString("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture)); break;
                }
                writer.WriteEndObject();
            }
            writer.WriteEndObject();
        }
    }
}
