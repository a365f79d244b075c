using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Telrotra.Utils.MemoryScramble;

namespace Telrotra.Utils.Data
{
    /// <summary>
    /// Values under string keys: strings, bools, numbers, arrays of them, and nested containers
    /// and container arrays, which are held live (a child read back is the same instance).
    /// Numbers read from JSON are held as SecureDouble; the number getters accept either form.
    /// </summary>
    public class DataContainer : IDataContainer
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// A secure container keeps every number it is given as a SecureDouble, and makes the
        /// containers stored in it secure too.
        /// </summary>
        internal bool IsSecure { get; private set; }

        public int Count { get { return values.Count; } }

        public void Set<T>(string key, T value)
        {
            SetObject(key, value);
        }

        public void SetObject(string key, object value)
        {
            values[key] = IsSecure ? Secure(value) : value;
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public void RemoveKey(string key)
        {
            values.Remove(key);
        }

        public void Clear()
        {
            values.Clear();
        }

        public string[] GetKeys()
        {
            var keys = new string[values.Count];
            values.Keys.CopyTo(keys, 0);
            return keys;
        }

        /// <summary>
        /// The stored value as it is, or null when the key is missing.
        /// </summary>
        public object GetObject(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key, string defaultValue = null)
        {
            return GetObject(key) as string ?? defaultValue;
        }

        /// <summary>
        /// Truncates toward zero, so a stored 2.9 reads as 2; a number out of the int range
        /// reads as the default.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0)
        {
            object value = GetObject(key);
            if (value is int)
                return (int)value;

            double number;
            if (TryGetNumber(value, out number) && number > int.MinValue - 1d && number < int.MaxValue + 1d)
                return (int)number;
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            object value = GetObject(key);
            if (value is float)
                return (float)value;

            double number;
            return TryGetNumber(value, out number) ? (float)number : defaultValue;
        }

        public double GetDouble(string key, double defaultValue = 0)
        {
            double number;
            return TryGetNumber(GetObject(key), out number) ? number : defaultValue;
        }

        /// <summary>
        /// A stored number reads as true when it is not 0.
        /// </summary>
        public bool GetBool(string key, bool defaultValue = false)
        {
            object value = GetObject(key);
            if (value is bool)
                return (bool)value;
            if (value is string)
                return defaultValue;

            double number;
            return TryGetNumber(value, out number) ? number != 0 : defaultValue;
        }

        public string[] GetStringArray(string key, string[] defaultValue = null)
        {
            string[] array;
            return TryGetArray(GetObject(key), element => element == null || element is string, element => (string)element, out array) ? array : defaultValue;
        }

        public int[] GetIntArray(string key, int[] defaultValue = null)
        {
            int[] array;
            return TryGetArray(GetObject(key), element => TryGetNumber(element, out _), element => { TryGetNumber(element, out double number); return (int)number; }, out array) ? array : defaultValue;
        }

        public bool[] GetBoolArray(string key, bool[] defaultValue, bool storeDefault)
        {
            bool[] array;
            if (TryGetArray(GetObject(key), element => element is bool, element => (bool)element, out array))
                return array;

            if (storeDefault && defaultValue == null)
                defaultValue = new bool[0];
            return StoreDefault(key, defaultValue, storeDefault);
        }

        public DataContainer GetDataContainer(string key, DataContainer defaultValue = null, bool storeDefault = true)
        {
            var container = GetObject(key) as DataContainer;
            if (container != null)
                return container;

            if (storeDefault && defaultValue == null)
                defaultValue = new DataContainer();
            return StoreDefault(key, defaultValue, storeDefault);
        }

        public DataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue = null, bool storeDefault = true)
        {
            DataContainer[] array;
            if (TryGetArray(GetObject(key), element => element is DataContainer, element => (DataContainer)element, out array))
            {
                // A converted array (an empty or mixed one read from JSON) is stored back, so the
                // array returned is the one held under key.
                if (!ReferenceEquals(array, GetObject(key)))
                    values[key] = array;
                return array;
            }

            if (storeDefault && defaultValue == null)
                defaultValue = new DataContainer[0];
            return StoreDefault(key, defaultValue, storeDefault);
        }

        internal void MakeSecure()
        {
            if (IsSecure)
                return;

            IsSecure = true;
            foreach (string key in GetKeys())
                values[key] = Secure(values[key]);
        }

        private T StoreDefault<T>(string key, T defaultValue, bool storeDefault)
        {
            if (storeDefault && defaultValue != null)
            {
                SetObject(key, defaultValue);
            }
            return defaultValue;
        }

        private static object Secure(object value)
        {
            var container = value as DataContainer;
            if (container != null)
            {
                container.MakeSecure();
                return value;
            }

            var containers = value as DataContainer[];
            if (containers != null)
            {
                foreach (DataContainer element in containers)
                    if (element != null) element.MakeSecure();
                return value;
            }

            double number;
            if (value != null && !(value is string) && !(value is bool) && !(value is SecureDouble) && TryGetNumber(value, out number))
                return new SecureDouble(number);
            return value;
        }

        /// <summary>
        /// Numbers of any type, SecureDouble, enums, bools (1 or 0) and strings that parse as
        /// numbers in the invariant culture.
        /// </summary>
        internal static bool TryGetNumber(object value, out double number)
        {
            number = 0;
            if (value == null)
                return false;
            if (value is SecureDouble)
            {
                number = ((SecureDouble)value).Value;
                return true;
            }
            if (value is bool)
            {
                number = (bool)value ? 1 : 0;
                return true;
            }
            if (value is string)
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            if (value is Enum)
            {
                number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                return true;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An array of T is returned as it is (the live array); any other array or list is
        /// converted when each of its elements is accepted.
        /// </summary>
        private static bool TryGetArray<T>(object value, Func<object, bool> accepts, Func<object, T> convert, out T[] array)
        {
            array = value as T[];
            if (array != null)
                return true;

            var list = value as IList;
            if (list == null || value is string)
                return false;

            foreach (object element in list)
            {
                if (!accepts(element))
                    return false;
            }

            array = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
                array[i] = convert(list[i]);
            return true;
        }
    }
}
