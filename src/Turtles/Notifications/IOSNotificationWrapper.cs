/*
 * Implements the notification wrapper with every member logging an error and doing nothing else,
 * returning false or null where a value is required.
 */
using UnityEngine;

namespace Turtles.Notifications
{
    public class IOSNotificationWrapper : INotificationWrapper
    {
        /// <summary>
        /// Logs the error on every read, so polling this property logs repeatedly.
        /// </summary>
        public bool Authorized
        {
            get
            {
                Debug.LogError("[NOTIFICATIONS] Trying to request wether authorized on IOS but you are not on the IOS platform!");
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of an identifier, so nothing can later be cancelled by id.
        /// </summary>
        public string ScheduleNotification(LocalNotification notification)
        {
            Debug.LogError("[NOTIFICATIONS] Trying to schedule a notification for IOS but you are not on the IOS platform!");
            return null;
        }

        public bool CancelNotification(string notificationID)
        {
            Debug.LogError("[NOTIFICATIONS] Trying to cancel a notification for IOS but you are not on the IOS platform!");
            return false;
        }

        public bool CancelAllNotifications()
        {
            Debug.LogError("[NOTIFICATIONS] Trying to cancel all notifications for IOS but you are not on the IOS platform!");
            return false;
        }

        public bool CancelAllScheduledNotifications()
        {
            Debug.LogError("[NOTIFICATIONS] Trying to cancel all scheduled notifications for IOS but you are not on the IOS platform!");
            return false;
        }

        /// <summary>
        /// The callback is never invoked, so a caller that waits for it gets no answer.
        /// </summary>
        public void Authorize(LocalNotificationService.AuthorizationDelegate onCompletedCallback)
        {
            Debug.LogError("[NOTIFICATIONS] Trying to authorize notifications for IOS but you are not on the IOS platform!");
        }
    }
}
