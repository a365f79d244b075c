namespace Telrotra.Utils.Data
{
    /// <summary>
    /// A set of values under string keys, read back with a typed getter and a default for a
    /// missing or mismatched key.
    /// </summary>
    public interface IDataContainer
    {
        int Count { get; }

        void Set<T>(string key, T value);

        void SetObject(string key, object value);

        bool ContainsKey(string key);

        void RemoveKey(string key);

        void Clear();

        string[] GetKeys();

        string GetString(string key, string defaultValue = null);

        int GetInt(string key, int defaultValue = 0);

        float GetFloat(string key, float defaultValue = 0f);

        bool GetBool(string key, bool defaultValue = false);

        /// <summary>
        /// Returns the live child container under key. When there is none and storeDefault is
        /// true, defaultValue (a new empty container when it is null) is stored under key first.
        /// </summary>
        DataContainer GetDataContainer(string key, DataContainer defaultValue = null, bool storeDefault = true);

        /// <summary>
        /// As GetDataContainer, for an array of containers; a null default stores an empty array.
        /// </summary>
        DataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue = null, bool storeDefault = true);
    }
}
