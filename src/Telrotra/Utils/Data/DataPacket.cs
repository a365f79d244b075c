namespace Telrotra.Utils.Data
{
    /// <summary>
    /// The top-level container that LocalDataManager keeps under a key and saves as one file.
    /// </summary>
    public class DataPacket : DataContainer
    {
        internal string Key { get; private set; }

        internal DataPacket(string key)
        {
            Key = key;
        }
    }
}
