/*
 * Describes one local notification with shared fields plus Android- and iOS-specific ones, and
 * mirrors every property into a DataContainer so it can be stored and rebuilt. Each setter updates
 * its backing field and writes the value under a fixed key. The DataContainer constructor reads
 * those keys back and uses the field initializers as fallbacks for anything missing. The scheduled
 * time is kept as UTC kind and stored as the string of its ToBinary value.
 */
using System;
using Telrotra.Utils.Data;

namespace Turtles.Notifications
{
    public class LocalNotification
    {
        public DataContainer Data { get; private set; }
        /// <summary>
        /// In the first two constructors the field starts as a new GUID that is not written to Data
        /// until Identifier is assigned, for example when the Android wrapper writes back its id.
        /// </summary>
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; Data.Set(IDENTIFIER, value); }
        }
        public string Title
        {
            get { return title; }
            set { title = value; Data.Set(TITLE, value); }
        }
        public string Description
        {
            get { return description; }
            set { description = value; Data.Set(DESCRIPTION, value); }
        }
        public DateTime ScheduledTime
        {
            get { return scheduledTime; }
            // SpecifyKind only relabels the value and does not convert it: a local 14:00 stays
            // 14:00 and is treated as UTC. ToBinary keeps the kind, so the round trip in
            // ApplyAllData restores it.
            set { scheduledTime = DateTime.SpecifyKind(value, DateTimeKind.Utc); Data.Set(SCHEDULED_TIME, scheduledTime.ToBinary().ToString()); }
        }

        #region Android
        public string SmallIcon
        {
            get { return smallIcon; }
            set { smallIcon = value; Data.Set(SMALL_ICON, value); }
        }
        public string LargeIcon
        {
            get { return largeIcon; }
            set { largeIcon = value; Data.Set(LARGE_ICON, value); }
        }
        public string AndroidChannelID
        {
            get { return channelId; }
            set { channelId = value; Data.Set(CHANNEL_ID, value); }
        }
        #endregion

        #region IOS
        public bool ShowInForeground
        {
            get { return showInForeground; }
            set { showInForeground = value; Data.Set(SHOW_IN_FOREGROUND, value); }
        }
        public string CategoryIdentifier
        {
            get { return categoryIdentifier; }
            set { categoryIdentifier = value; Data.Set(CATEGORY_IDENTIFIER, value); }
        }
        #endregion

        private readonly string IDENTIFIER = "IDENTIFIER";
        private string identifier = System.Guid.NewGuid().ToString();

        private readonly string TITLE = "TITLE";
        private string title;

        private readonly string DESCRIPTION = "DESCRIPTION";
        private string description;

        private readonly string SCHEDULED_TIME = "SCHEDULED_TIME";
        private DateTime scheduledTime;

        #region Android
        private readonly string SMALL_ICON = "SMALL_ICON";
        private string smallIcon = "icon_0";

        private readonly string LARGE_ICON = "LARGE_ICON";
        private string largeIcon = "icon_1";

        private readonly string CHANNEL_ID = "CHANNEL_ID";
        private string channelId;
        #endregion

        #region IOS
        private readonly string SHOW_IN_FOREGROUND = "SHOW_IN_FOREGROUND";
        private bool showInForeground = true;

        private readonly string CATEGORY_IDENTIFIER = "CATEGORY_IDENTIFIER";
        private string categoryIdentifier = "category_a";
        #endregion

        /// <summary>
        /// A call with just these three arguments picks this overload over the one with optional
        /// parameters, so the Android and iOS fields keep their initial values and are not written
        /// to Data. The channel id stays null, which the Android wrapper treats as the default
        /// channel.
        /// </summary>
        public LocalNotification(string title, string description, DateTime scheduledTime)
        {
            Data = new DataContainer();

            Title = title;
            Description = description;
            ScheduledTime = scheduledTime;
        }

        /// <summary>
        /// Writes every field to Data, including the defaults, unlike the three-argument
        /// constructor.
        /// </summary>
        public LocalNotification(string title, string description, DateTime scheduledTime, string androidSmallIcon = "icon_0", string androidLargeIcon = "icon_1", string androidChannelId = "default", bool iosShowInForeground = true, string iosCategoryIdentifier = "category_a")
        {
            Data = new DataContainer();

            Title = title;
            Description = description;
            ScheduledTime = scheduledTime;

            SmallIcon = androidSmallIcon;
            LargeIcon = androidLargeIcon;
            AndroidChannelID = androidChannelId;

            ShowInForeground = iosShowInForeground;
            CategoryIdentifier = iosCategoryIdentifier;
        }

        /// <summary>
        /// Rebuilds a notification from data written by the setters; the key fields are initialized
        /// before this body runs, so ApplyAllData can use them.
        /// </summary>
        public LocalNotification(DataContainer data)
        {
            Data = data;
            ApplyAllData();
        }

        private void ApplyAllData()
        {
            // Each read falls back to the current field value, which here is the field
            // initializer; for example, a missing SMALL_ICON gives "icon_0".
            identifier = Data.GetString(IDENTIFIER, identifier);
            title = Data.GetString(TITLE, title);
            description = Data.GetString(DESCRIPTION, description);

            // A missing time becomes the current UTC time; a non-numeric stored value makes
            // Convert.ToInt64 throw FormatException.
            var scheduledTimeString = Data.GetString(SCHEDULED_TIME, "");
            scheduledTime = DateTime.SpecifyKind(string.IsNullOrEmpty(scheduledTimeString) ? DateTime.UtcNow : DateTime.FromBinary(Convert.ToInt64(scheduledTimeString)), DateTimeKind.Utc);

            #region Android
            smallIcon = Data.GetString(SMALL_ICON, smallIcon);
            largeIcon = Data.GetString(LARGE_ICON, largeIcon);
            channelId = Data.GetString(CHANNEL_ID, channelId);
            #endregion

            #region IOS
            showInForeground = Data.GetBool(SHOW_IN_FOREGROUND, showInForeground);
            categoryIdentifier = Data.GetString(CATEGORY_IDENTIFIER, categoryIdentifier);
            #endregion
        }

        public override string ToString()
        {
            string result = "LocalNotification:";

            result += "\n\n[Universal]";
            result += "\nIdentifier: " + Identifier;
            result += "\nTitle: " + Title;
            result += "\nDescription: " + Description;
            // Long date and time strings follow the current culture, so this text varies by
            // locale.
            result += "\nScheduled Time (UTC): " + ScheduledTime.ToLongDateString() + ", " + ScheduledTime.ToLongTimeString();

            result += "\n\n[Android]";
            result += "\nSmall Icon: " + SmallIcon;
            result += "\nLarge Icon: " + LargeIcon;
            result += "\nChannel ID: " + AndroidChannelID;

            result += "\n\n[IOS]";
            result += "\nShow in foreground: " + ShowInForeground.ToString();
            result += "\nCategory Identifier: " + CategoryIdentifier;

            result += "\n\n";

            return result;
        }
    }
}
