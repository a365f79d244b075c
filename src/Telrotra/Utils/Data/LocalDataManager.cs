using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Data
{
    /// <summary>
    /// Keeps one live DataPacket per key and saves each as a JSON file in the Data folder under
    /// Application.persistentDataPath, so the data stays on the device. A packet is read from its
    /// file the first time its key is asked for.
    /// </summary>
    public class LocalDataManager : IService
    {
        private const string DATA_FOLDER = "Data";

        private readonly Dictionary<string, DataPacket> packets = new Dictionary<string, DataPacket>();

        public DataPacket GetDataPacket(string key)
        {
            return GetDataPacket(key, false);
        }

        /// <summary>
        /// A secure packet keeps its numbers scrambled in memory as SecureDouble (as currency and
        /// scores are asked for). Once a key is asked for as secure, its packet stays secure.
        /// </summary>
        public DataPacket GetDataPacket(string key, bool secure)
        {
            DataPacket packet;
            if (!packets.TryGetValue(key, out packet))
            {
                packet = Load(key);
                packets.Add(key, packet);
            }

            if (secure)
                packet.MakeSecure();
            return packet;
        }

        public void Save(DataPacket packet)
        {
            string path = GetPath(packet.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, DataContainerJSONSerializer.Serialize(packet), Encoding.UTF8);
        }

        /// <summary>
        /// Saves every packet handed out so far.
        /// </summary>
        public void Save()
        {
            foreach (DataPacket packet in packets.Values)
                Save(packet);
        }

        /// <summary>
        /// A file that can't be read is logged, and the packet starts empty.
        /// </summary>
        private DataPacket Load(string key)
        {
            var packet = new DataPacket(key);
            string path = GetPath(key);
            if (!File.Exists(path))
                return packet;

            try
            {
                DataContainerJSONSerializer.Deserialize(File.ReadAllText(path, Encoding.UTF8), packet);
            }
            catch (Exception e) when (e is FormatException || e is IOException)
            {
                LogUtil.Error(LogTags.DATA, this, "Could not read the data packet \"" + key + "\" from " + path + ", starting it empty: " + e.Message);
                packet.Clear();
            }
            return packet;
        }

        private static string GetPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, DATA_FOLDER, GetFileName(key));
        }

        /// <summary>
        /// The key with every character but ASCII letters, digits, '-' and '_' replaced by '_'.
        /// </summary>
        private static string GetFileName(string key)
        {
            var name = new StringBuilder();
            foreach (char c in key)
            {
                bool safe = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_';
                name.Append(safe ? c : '_');
            }
            return name.Append(".json").ToString();
        }
    }
}
