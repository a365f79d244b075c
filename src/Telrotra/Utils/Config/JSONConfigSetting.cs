/*
 * Pairs a configuration file name with its bundled text asset and remembers a hash of that text in
 * a serialized hidden field.
 */
using System;
using UnityEngine;

using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Config
{
    [Serializable]
    public class JSONConfigSetting
    {
        public string    jsonName;
        public TextAsset textAsset;
        [SerializeField]
        [HideInInspector]
        private int hash;

        /// <summary>
        /// Returns true and stores the new hash when the text's hash differs from the stored one,
        /// so a second call with unchanged text returns false; a missing asset logs an error and
        /// returns true on every call.
        /// </summary>
        public bool CheckHasChangedAndUpdate()
        {
            if(textAsset == null)
            {
                LogUtil.Error(LogTags.DATA, this, "Null text assets found in Configuration for jsonName: " + jsonName + "! Did you delete it and forget to remove it?",
                              GlobalServiceLocator.Instance.Get<Configuration>());
                return true;
            }
            int newHash = textAsset.text.GetHashCode();
            if (newHash != hash)
            {
                hash = newHash;
                return true;
            }
            return false;
        }
    }
}
