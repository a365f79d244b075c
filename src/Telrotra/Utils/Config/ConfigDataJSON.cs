using System;
using UnityEngine;

using Telrotra.Utils.Extensions;

namespace Telrotra.Utils.Config
{
    public class ConfigDataJSON : ScriptableObject, IConfigData
    {
        [SerializeField]
        private string               jsonURL   = "";
        [SerializeField]
        private string               jsonBranch = "v1";
        [SerializeField]
        private string               rulesURL = "";
        /// <summary>
        /// The factory parses this with Double.Parse, so it must stay numeric. "-1" stays in place
        /// until the first restamp.
        /// </summary>
        [SerializeField]
        private string               configTimestamp = "-1";
        /// <summary>
        /// Number of entries at the last restamp, used to detect entries that were added or
        /// removed.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private int                  savedConfigs;
        [SerializeField]
        private bool                 syncJSONWithServerInEditor = true;
        [SerializeField]
        private JSONConfigSetting[]  jsonConfig = new JSONConfigSetting[0];

        public string               JSONUrl            { get { return jsonURL; } }
        public string               JSONBranch         { get { return jsonBranch; } }
        public string               RulesURL           { get { return rulesURL; } }
        public string               ConfigTimestamp    { get { return configTimestamp; } }
        public bool                 SyncJSONWithServerInEditor { get { return syncJSONWithServerInEditor; } }
        public JSONConfigSetting[]  JSONConfig         { get { return jsonConfig; } }

        /// <summary>
        /// Checks whether the timestamp variable needs updating and updates it if so.
        /// </summary>
        public void CheckConfigTimeStamp()
        {
            // A change in entry count restamps straight away, without comparing hashes first.
            if (savedConfigs != JSONConfig.Length)
            {
                UpdateConfigTimestamp();
                return;
            }
            // Stops at the first changed entry. UpdateConfigTimestamp then refreshes every hash,
            // so the next check sees no change.
            foreach (var jsonConfig in JSONConfig)
            {
                if (jsonConfig.CheckHasChangedAndUpdate())
                {
                    UpdateConfigTimestamp();
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the saved configs so we know if a new entry was added in the configuration
        /// and updates the local configuration timestamp with the current time
        /// </summary>
        void UpdateConfigTimestamp()
        {
            savedConfigs = JSONConfig.Length;

            foreach (var jsonConfig in JSONConfig)
            {
                // An entry with no TextAsset reports a change on every call, so it causes a
                // restamp each time.
                jsonConfig.CheckHasChangedAndUpdate(); // Update the hash
            }

            // Stored as a string and read back by Double.Parse in the factory.
            SetConfigurationTimestamp(DateTime.UtcNow.DateTimeToUnixTimeStamp().ToString());
        }

        /// <summary>
        /// Sets the local configuration timestamp.
        /// </summary>
        /// <param name="newTimestamp">New timestamp.</param>
        void SetConfigurationTimestamp(string newTimestamp)
        {
            configTimestamp = newTimestamp;
        }
    }
}
