using Telrotra.Utils.Config;
using UnityEngine;

namespace Telrotra.Utils.Server
{
    /// <summary>
    /// Settings of the PingServer, listed in the Configuration asset.
    /// </summary>
    public class ConfigDataPingServer : ScriptableObject, IConfigData
    {
        /// <summary>
        /// Answers a GET with the server's time, in seconds since 1970-01-01 UTC, as plain text.
        /// </summary>
        [SerializeField]
        private string pingURL = "";
        /// <summary>
        /// Seconds a ping may take before it counts as failed; 0 waits as long as the request runs.
        /// </summary>
        [SerializeField]
        private int pingTimeOut = 10;

        public string PingURL     { get { return pingURL; } }
        public int    PingTimeOut { get { return pingTimeOut; } }
    }
}
