using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Config
{
    /// <summary>
    /// Android settings asset, loaded from Resources by its type name when a service asks for it.
    /// </summary>
    public class ConfigDataAndroid : ScriptableObject, IConfigData, IService
    {
        /// <summary>
        /// The app's Google Play licensing public key, which the expansion-file download checks
        /// the licence with.
        /// </summary>
        [SerializeField]
        private string androidPlayStorePublicKey = "";

        public string AndroidPlayStorePublicKey { get { return androidPlayStorePublicKey; } }
    }
}
