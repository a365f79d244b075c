// Stand-in of the Mobile Notifications package (Unity.Notifications.Android): there is no Android notification
// service here; channels and scheduled notifications are kept in memory, and none is ever shown.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance { None = 0, High = 4 }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
        public bool Enabled => Importance != Importance.None;
    }

    public struct AndroidNotification
    {
        public AndroidNotification(string title, string text, DateTime fireTime)
        {
            Title = title;
            Text = text;
            FireTime = fireTime;
            SmallIcon = null;
            LargeIcon = null;
        }

        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        static readonly Dictionary<int, (AndroidNotification notification, string channel)> scheduled = new Dictionary<int, (AndroidNotification, string)>();
        static int nextId = 1;

        internal static void Reset()
        {
            channels.Clear();
            scheduled.Clear();
            nextId = 1;
        }

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            if (string.IsNullOrEmpty(channel.Id)) throw new Exception("Cannot register notification channel, the channel ID is not specified.");
            channels[channel.Id] = channel;
        }

        /// <summary>An unknown channel reads as a blank, disabled one, as on the device.</summary>
        public static AndroidNotificationChannel GetNotificationChannel(string channelId)
            => channelId != null && channels.TryGetValue(channelId, out AndroidNotificationChannel c) ? c : new AndroidNotificationChannel();

        /// <summary>
        /// Only keeps the notification in memory, with its channel id unchecked; on a device it
        /// would be scheduled and shown at its FireTime.
        /// </summary>
        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            int id = nextId++;
            scheduled[id] = (notification, channelId);
            return id;
        }

        public static void CancelNotification(int id) => scheduled.Remove(id);
        public static void CancelAllNotifications() => scheduled.Clear();
        public static void CancelAllScheduledNotifications() => scheduled.Clear();
        public static void CancelAllDisplayedNotifications() { }
    }
}
