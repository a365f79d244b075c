/*
 * Implements the notification wrapper on Android through Unity's AndroidNotificationCenter and
 * keeps a cache of channels by id. The constructor makes sure a channel with the id "default"
 * exists, which ScheduleNotification relies on when a notification names no channel. Scheduling
 * returns the integer id assigned by Android as a string, and CancelNotification expects that same
 * string back.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Notifications.Android;

namespace Turtles.Notifications
{
    public class AndroidNotificationWrapper : INotificationWrapper
    {
        public bool Authorized => true; //Doesn't need authorization on android

        /// <summary>
        /// Filled by GetOrCreateNotificationChannel; besides that method, the default-channel
        /// lookup in ScheduleNotification is its only reader.
        /// </summary>
        private Dictionary<string, AndroidNotificationChannel> channels;

        public AndroidNotificationWrapper()
        {
            channels = new Dictionary<string, AndroidNotificationChannel>();
            GetOrCreateNotificationChannel("default", "Default Android notification channel", Unity.Notifications.Android.Importance.High, "Default Android notification channel");
        }

        public AndroidNotificationChannel GetOrCreateNotificationChannel(string id, string name, Unity.Notifications.Android.Importance importance, string description)
        {
            // A cached channel is returned as is; the name, importance and description passed now
            // are ignored.
            if (channels.ContainsKey(id))
            {
                return channels[id];
            }

            AndroidNotificationChannel tempChannel = AndroidNotificationCenter.GetNotificationChannel(id);
            // A channel the system reports as enabled is reused and cached without changing its
            // settings; otherwise a new one is built from the arguments and registered.
            if (tempChannel.Enabled)
            {
                channels.Add(id, tempChannel);
                return tempChannel;
            }

            var channel = new AndroidNotificationChannel()
            {
                Id = id,
                Name = name,
                Importance = importance,
                Description = description,
            };
            AndroidNotificationCenter.RegisterNotificationChannel(channel);
            channels.Add(id, channel);
            return channel;
        }

        public string ScheduleNotification(LocalNotification notification)
        {
            AndroidNotification localNotification = new AndroidNotification(notification.Title, notification.Description, notification.ScheduledTime);

            // Icons are copied only when non-empty, so an empty value leaves the
            // AndroidNotification's own default in place.
            if (!string.IsNullOrEmpty(notification.SmallIcon))
            {
                localNotification.SmallIcon = notification.SmallIcon;
            }
            if (!string.IsNullOrEmpty(notification.LargeIcon))
            {
                localNotification.LargeIcon = notification.LargeIcon;
            }
            int notificationIntId = -1;
            if (!string.IsNullOrEmpty(notification.AndroidChannelID))
            {
                notificationIntId = AndroidNotificationCenter.SendNotification(localNotification, notification.AndroidChannelID);
            }
            else
            {
                AndroidNotificationChannel channel = channels["default"];
                notificationIntId = AndroidNotificationCenter.SendNotification(localNotification, channel.Id);
            }
            // The numeric id is also written back to the notification, which stores it in its data
            // container.
            notification.Identifier = notificationIntId.ToString();

            return notificationIntId.ToString();
        }

        public bool CancelNotification(string id)
        {
            int parsedInt = -1;
            // Only ids that parse as an int can be cancelled: "42" cancels notification 42, while
            // "abc" logs a warning and returns false.
            if (int.TryParse(id, out parsedInt))
            {
                Debug.LogWarning($"[ANDROID NOTIFICATION WRAPPER] Cancel notification with ID: '{id}'.");
                AndroidNotificationCenter.CancelNotification(parsedInt);
                return true;
            }
            Debug.LogWarning($"[ANDROID NOTIFICATION WRAPPER] Could not cancel notification with ID: '{id}' because it is not an int.");
            return false;
        }

        public bool CancelAllNotifications()
        {
            // Removes both pending notifications and those already shown.
            AndroidNotificationCenter.CancelAllNotifications();
            AndroidNotificationCenter.CancelAllDisplayedNotifications();
            return false;
        }
        public bool CancelAllScheduledNotifications()
        {
            AndroidNotificationCenter.CancelAllScheduledNotifications();
            return false;
        }

        /* 
         * This don't need authorization on android so we invoke the onCompletedCallback instantly
         */
        public void Authorize(LocalNotificationService.AuthorizationDelegate onCompletedCallback)
        {
            if (onCompletedCallback != null)
            {
                onCompletedCallback.Invoke(true);
            }
        }
    }
}
