/*
 * Holds the serialized setup for one kind of local notification: its type tag, localization keys
 * for title and message, a sound file, and Android sound and vibration switches. Title and Message
 * look up their keys through I2 localization on every read, so they follow the current language.
 * Sound is exposed both as a full path under the Android raw resources folder and as a bare name
 * without its extension.
 */
namespace Telrotra.Utils.Notifications
{
    using Telrotra.Utils.Attributes;
    using Telrotra.Utils.Services;

    using UnityEngine;

    [System.Serializable]
    public class LocalNotificationSettings
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(LocalNotificationType))]
        private string type;
        [SerializeField]
        private string titleKey;
        [SerializeField]
        private string messageString;
        [SerializeField]
        [Tooltip("The name of the sound played when the notification is fired, including extension.\nThis file should be placed in Plugins/Android/res/raw")]
        private string soundFileName;
        [SerializeField]
        [Tooltip("Should a vibration be performed when this notification is triggered? Android only.")]
        private bool useVibration = true;
        [SerializeField]
        [Tooltip("Should a sound be played when this notification is triggered? Android only, iOS always plays sound.")]
        private bool useSound = true;

        public string Type => type;
        public string Title => I2.Loc.ScriptLocalization.Get(titleKey);
        public string Message => I2.Loc.ScriptLocalization.Get(messageString);

        /// <summary>
        /// Built from the application data path, so it points at the source asset rather than at
        /// anything inside a built package.
        /// </summary>
        public string SoundFilePath => Application.dataPath + "/Plugins/Android/res/raw/" + soundFileName;

        public string SoundFileName
        {
            get
            {
                if (!string.IsNullOrEmpty(soundFileName) && soundFileName.Contains("."))
                {
                    return soundFileName.Substring(0, soundFileName.LastIndexOf("."));
                }
                else
                {
                    return soundFileName;
                }
            }
        }

        public bool UseSound => useSound;
        public bool UseVibration => useVibration;
    }
}
