/*
 * Holds a local notification's content and schedule, and tracks the id it was scheduled under.
 * Save writes the keys that the DataContainer constructor reads back, storing the fire date and
 * repeat interval as strings. Equality and hashing use the scheduled id once either side has one,
 * and otherwise compare the content fields.
 */
using System;
using System.Collections;
using Telrotra.Utils.Data;
using UnityEngine;

#pragma warning disable 0108

namespace Telrotra.Utils.Notifications
{
    public class StickyLocalNotification
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string LoadingImage { get; private set; }
        public int ApplicationIconBadgeNumber { get; private set; }
        public DateTime FireDate { get; private set; }
        public bool HasAction { get; private set; }
        public StickyCalendarUnit RepeatInterval { get; private set; }
        public string SoundName { get; private set; }
        public string TimeZone { get; private set; }
        public IDictionary UserInfo { get; private set; }
        public bool UseSound { get; private set; }
        public bool UseVibration { get; private set; }
        /// <summary>
        /// -1 means not scheduled; the id is set by Schedule or by the stored id key.
        /// </summary>
        public bool HasBeenScheduled { get { return scheduledID != -1; } }
        public string LocalNotificationType { get; private set; }
        public string CustomID { get; private set; }
        public int ScheduledID {get {return scheduledID;}}
        private int scheduledID = -1;

        /// <summary>
        /// customID defaults to an empty string, and the instance starts unscheduled.
        /// </summary>
        internal StickyLocalNotification(string localNotificationType, string title, string message, string loadingImage,
            int applicationIconBadgeNumber, DateTime fireDate, bool hasAction, StickyCalendarUnit repeatInterval,
            string soundName, string timeZone, IDictionary userInfo, bool useSound, bool useVibration, string customID = "")
        {
            LocalNotificationType = localNotificationType;
            Title = title;
            Message = message;
            LoadingImage = loadingImage;
            ApplicationIconBadgeNumber = applicationIconBadgeNumber;
            FireDate = fireDate;
            HasAction = hasAction;
            RepeatInterval = repeatInterval;
            SoundName = soundName;
            TimeZone = timeZone;
            UserInfo = userInfo;
            UseSound = useSound;
            UseVibration = useVibration;
            CustomID = customID;
        }
        
        /// <summary>
        /// Reads the keys written by Save. A missing fireDate or repeatInterval leaves an empty
        /// string, on which DateTime.Parse throws FormatException and Enum.Parse throws
        /// ArgumentException. A missing id leaves the notification unscheduled.
        /// </summary>
        internal StickyLocalNotification(DataContainer dataContainer)
        {
            LocalNotificationType = dataContainer.GetString("type", "");
            Title = dataContainer.GetString("title", "");
            Message = dataContainer.GetString("message", "");
            LoadingImage = dataContainer.GetString("loadingImage", "");
            ApplicationIconBadgeNumber = dataContainer.GetInt("applicationIconBadgeNumber", -1);
            // Parsed with the current culture, so it reads the FireDate.ToString() output from
            // Save only under the same culture.
            FireDate = DateTime.Parse(dataContainer.GetString("fireDate", ""));
            HasAction = dataContainer.GetBool("hasAction", false);
            RepeatInterval = (StickyCalendarUnit)Enum.Parse(typeof(StickyCalendarUnit), dataContainer.GetString("repeatInterval", ""));
            SoundName = dataContainer.GetString("soundName", "");
            TimeZone = dataContainer.GetString("timeZone", "");
            UseSound = dataContainer.GetBool("useSound", false);
            UseVibration = dataContainer.GetBool("useVibration", false);
            scheduledID = dataContainer.GetInt("id", -1);
            CustomID = dataContainer.GetString("customID", "");
        }

        /// <summary>
        /// Stores the date and the enum as strings, which the container constructor parses back.
        /// </summary>
        public void Save(IDataContainer dataContainer)
        {
            dataContainer.Set("type", LocalNotificationType);
            dataContainer.Set("title", Title);
            dataContainer.Set("message", Message);
            dataContainer.Set("loadingImage", LoadingImage);
            dataContainer.Set("applicationIconBadgeNumber", ApplicationIconBadgeNumber);
            dataContainer.Set("fireDate", FireDate.ToString());
            dataContainer.Set("hasAction", HasAction);
            dataContainer.Set("repeatInterval", RepeatInterval.ToString());
            dataContainer.Set("soundName", SoundName);
            dataContainer.Set("timeZone", TimeZone);
            dataContainer.Set("useSound", UseSound);
            dataContainer.Set("useVibration", UseVibration);
            dataContainer.Set("id", scheduledID);
            dataContainer.Set("customID", CustomID);
        }

        /// <summary>
        /// Only records the id; HasBeenScheduled turns true for any id other than -1.
        /// </summary>
        public void Schedule(int id)
        {
            scheduledID = id;
        }

        public override bool Equals(object obj)
        {
            //Typeof comparison is b0rked at the moment, because unity reloads DLLs 
            //which would result in types being different
            if(!(obj is StickyLocalNotification))
            {
                return false;
            }

            var c = (StickyLocalNotification) obj;

            // If either side has an id, only the ids are compared. For example, ids 5 and 5 are
            // equal whatever their content, while 5 and an unscheduled copy with the same content
            // are not.
            if (c.scheduledID != -1 || scheduledID != -1)
            {
                return c.ScheduledID == ScheduledID;
            }
            // When both are unscheduled, they are equal if title, message, fire date, type and
            // custom id match; badge, sound and the other fields are ignored.
            return c.Title == Title &&
                   c.Message == Message &&
                   c.FireDate == FireDate &&
                   c.LocalNotificationType == LocalNotificationType &&
                   c.CustomID == CustomID;
        }

        /// <summary>
        /// Mirrors Equals: a scheduled notification hashes its id, otherwise the content fields are
        /// combined with XOR. The string fields must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            if (scheduledID != -1)
            {
                return scheduledID.GetHashCode();
            }
            return Mathf.RoundToInt((LocalNotificationType.GetHashCode() ^ scheduledID.GetHashCode() ^ CustomID.GetHashCode() ^ Title.GetHashCode() ^ Message.GetHashCode() ^
                   FireDate.GetHashCode()));
        }
    }
}
