/*
 * Holds one configuration rule: a key, a type name, an untyped value, tags, an active date range
 * and metadata. It can be built directly or read from a DataContainer, and SaveToDataContainer
 * writes the same keys back.
 */
using System;
using Telrotra.Utils.Data;
using Telrotra.Utils.Logging;
using Telrotra.Utils.MemoryScramble;
using UnityEngine;

namespace Telrotra.Utils.Config
{
    /// <summary>
    /// A rule is a key and a value; no frills.
    /// They usually exist inside of a RuleSet.
    /// </summary>
    public class Rule
    {
        string key;
        string type;
        object value;
        string[] tags;
        DateTime startDate;
        DateTime endDate;
        DataContainer metaData;

        public string Key { get { return key; } }
        public string Type { get  { return type; } }
        /// <summary>
        /// Casts directly, so a value that isn't a boxed bool throws InvalidCastException.
        /// </summary>
        public bool BoolValue { get { return (bool)value; } }
        /// <summary>
        /// Only a SecureDouble value yields its number; any other value logs an error and returns
        /// -1.
        /// </summary>
        public double DoubleValue
        {
            get
            {
                if (value is SecureDouble)
                    return ((SecureDouble) value).Value;

                LogUtil.Error(LogTags.DATA, this, $"Attempted to retrieve value of type {value.GetType()} as a double but it failed.");
                return -1;
            }
        }
        /// <summary>
        /// Truncates toward zero: 3.9 gives 3, and a non-SecureDouble value gives -1.
        /// </summary>
        public int IntValue { get { return (int)DoubleValue; } }
        /// <summary>
        /// A null value throws here instead of returning an empty string.
        /// </summary>
        public string StringValue { get { return value.ToString(); } }
        public object Value { get { return value; } }
        public string[] Tags { get { return tags; } }
        public DateTime StartDate { get { return startDate; } }
        public DateTime EndDate { get { return endDate; } }
        public DataContainer MetaData {  get { return metaData; } }

        public Rule(string key, string type, object value, string[] tags, DateTime startDate, DateTime endDate, DataContainer metaData)
        {
            this.key = key;
            this.type = type;
            this.value = value;
            this.tags = tags;
            this.startDate = startDate;
            this.endDate = endDate;
            this.metaData = metaData;
        }

        public Rule(DataContainer data)
        {
            key = data.GetString("key", "");
            type = data.GetString("type", "");
            value = data.GetObject("value");
            tags = data.GetStringArray("tags");

            // A missing start or the literal string "null" leaves the rule open from
            // DateTime.MinValue; a missing or "null" end likewise runs to DateTime.MaxValue.
            if (!data.ContainsKey("start") || data.GetString("start", "") == "null")
                startDate = DateTime.MinValue;
            else
                startDate = DateTime.Parse(data.GetString("start", ""));

            if (!data.ContainsKey("end") || data.GetString("end", "") == "null")
                endDate = DateTime.MaxValue;
            else
                endDate = DateTime.Parse(data.GetString("end", ""));

            // An empty container is passed as the default for a missing meta entry.
            metaData = data.GetDataContainer("meta", new DataContainer(), false);
        }

        public void SaveToDataContainer(DataContainer data)
        {
            data.Set("key", key);
            data.Set("type", type);
            data.SetObject("value", value);
            data.Set("tags", tags);
            // Dates are written with ToString, so open ranges are saved as the MinValue and
            // MaxValue dates rather than "null", and the constructor reads them back through
            // DateTime.Parse.
            data.Set("start", startDate.ToString());
            data.Set("end", endDate.ToString());
            data.Set("meta", metaData);
        }
    }
}
