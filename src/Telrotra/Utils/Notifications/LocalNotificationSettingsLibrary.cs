/*
 * Keeps the project-wide notification setup in one ScriptableObject: an iOS launch image path, the
 * Android activity name and the list of per-type LocalNotificationSettings. The factory supplies
 * the service by loading that asset from Resources. Callers can go from a type string to its
 * settings, or back from a shown title and message to the type. LocalNotificationType declares the
 * allowed type strings as constants and lists them through reflection.
 */
namespace Telrotra.Utils.Notifications
{
    using System;
    using System.Collections.Generic;

    using Telrotra.Utils.Attributes;
    using Telrotra.Utils.Services;

    using UnityEngine;

    public class LocalNotificationSettingsLibrary : ScriptableObject, IService
    {
        [Tooltip("iOS only. The path for the image used when starting the app by tapping on the notification. Preferably the same as the splash screen.\nPath starts from Assets/\nPath should include file extension.")]
        [SerializeField]
        private string loadingImagePath;
        [SerializeField]
        private string androidActivityName = "com.unity3d.player.UnityPlayerActivity";
        public string LoadingImagePath { get { return loadingImagePath; } }
        public string AndroidActivityName { get { return androidActivityName; } }
        [SerializeField]
        private LocalNotificationSettings[] notificationSettings;
        public LocalNotificationSettings[] NotificationSettings { get { return notificationSettings; } }

        /// <summary>
        /// Linear search that returns the first entry whose Type equals the argument, or null when
        /// none matches or the argument is null and no entry has a null type.
        /// </summary>
        public LocalNotificationSettings GetSettings(string localNotificationType)
        {
            foreach (LocalNotificationSettings settings in notificationSettings)
            {
                if (settings.Type == localNotificationType)
                {
                    return settings;
                }
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup that compares against localized text, so it matches only while the
        /// current language gives the same strings the notification was built with. Returns null
        /// when no entry matches.
        /// </summary>
        public string GetLocalNotificationType(string title, string message)
        {
            foreach (LocalNotificationSettings settings in notificationSettings)
            {
                if (settings.Title == title && settings.Message == message)
                {
                    return settings.Type;
                }
            }

            return null;
        }
    }

    public class LocalNotificationSettingsLibraryFactory : IServiceFactory<LocalNotificationSettingsLibrary>
    {
        public LocalNotificationSettingsLibrary Construct(Telrotra.Utils.Injection.IDependencyInjector serviceLocator)
        {
            // The asset must be named "LocalNotificationSettingsLibrary" and sit in a Resources
            // folder. The "as" cast yields null for a wrong type, which is handled the same way as
            // a missing asset.
            LocalNotificationSettingsLibrary library = Resources.Load("LocalNotificationSettingsLibrary", typeof(LocalNotificationSettingsLibrary)) as LocalNotificationSettingsLibrary;
            if (library == null)
            {
                throw new Exception("Cant find a 'LocalNotificationSettingsLibrary' in a resources folder");
            }

            return library;
        }
    }

    public class LocalNotificationType
    {
        public const string NONE = "None";
        public const string DAILY_GIFT_AVAILABLE = "DailyGiftAvailable";

        /// <summary>
        /// Collects every public static literal field, which here means each const string, for
        /// example "None" and "DailyGiftAvailable". The order follows what reflection returns.
        /// </summary>
        public static List<string> GetAvailableTypes()
        {
            var result = new List<string>();
            var fields = new List<System.Reflection.FieldInfo>(typeof(LocalNotificationType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static));
            foreach (var field in fields)
            {
                if (field.IsLiteral)
                {
                    // The cast assumes every constant on this class is a string. A constant of any
                    // other type would throw here.
                    result.Add((string)field.GetValue(null));
                }
            }

            return result;
        }
    }
}
