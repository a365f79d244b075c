/*
 * Implements the notification wrapper for the editor. Only authorization has an effect: it sets
 * Authorized and reports it to the callback, while scheduling returns null and each cancel call
 * returns false without doing anything.
 */
using UnityEngine;

namespace Turtles.Notifications
{
    public class EditorNotificationWrapper : INotificationWrapper
    {
        /// <summary>
        /// False until Authorize is first called.
        /// </summary>
        public bool Authorized { get; private set; }

        public void Authorize(LocalNotificationService.AuthorizationDelegate onCompletedCallback)
        {
            Authorized = true;

            if (onCompletedCallback != null)
            {
                onCompletedCallback.Invoke(Authorized);
            }
        }

        public bool CancelAllNotifications()
        {
            return false;
        }

        public bool CancelAllScheduledNotifications()
        {
            return false;
        }

        public bool CancelNotification(string notificationID)
        {
            return false;
        }

        public string ScheduleNotification(LocalNotification notification)
        {
            return null;
        }
    }
}
