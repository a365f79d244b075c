using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;

namespace Turtles.Notifications
{
    /// <summary>
    /// Service used to locally schedule notifications.
    /// </summary>
    public class LocalNotificationService : IBootstrapService
    {
        /// <summary>
        /// The data packet's key in LocalDataManager; its two containers hold the scheduled and
        /// on-hold notifications, each storing its key list under IDENTIFIERS.
        /// </summary>
        public const string DATA_PACKET = "NOTIFICATION_DATA";
        public const string SCHEDULED_NOTIFICATIONS = "SCHEDULED_NOTIFICATIONS";
        public const string NOTIFICATIONS_ON_HOLD = "NOTIFICATIONS_ON_HOLD";
        public const string IDENTIFIERS = "IDENTIFIERS";

        public delegate void AuthorizationDelegate(bool authorized);



        private INotificationWrapper notificationWrapper;

        private LocalDataManager localDataManager;
        private DataPacket dataPacket;
        private DataContainer scheduledNotificationsData;
        private DataContainer notificationsOnHoldData;

        private UnityCallbackService unityCallbackService;
        private CoroutineService coroutineService;

        /// <summary>
        /// Keys are caller-chosen identifiers, separate from LocalNotification.Identifier, which is
        /// the id the wrapper cancels by.
        /// </summary>
        private Dictionary<string, LocalNotification> scheduledNotifications;
        private Dictionary<string, LocalNotification> notificationsOnHold;

        /// <summary>
        /// Starts one check period in the past, so the first Update runs an expiration check
        /// straight away.
        /// </summary>
        private DateTime lastExpirationCheck = DateTime.UtcNow - new TimeSpan(0, 0, expirationCheckRate);
        private const int expirationCheckRate = 1;

        /// <summary>
        /// Returns whether the user has authorized alerts.
        /// </summary>
        public bool Authorized {
            get {
                return notificationWrapper.Authorized;
            }
        }

        /// <summary>
        /// Returns whether there are any scheduled notifications.
        /// </summary>
        public bool HasScheduledNotification {
            get {
                return scheduledNotifications.Count > 0;
            }
        }

        /// <summary>
        /// Returns whether there any notifications on hold.
        /// </summary>
        public bool HasNotificationsOnHold {
            get {
                return notificationsOnHold.Count > 0;
            }
        }



        /// <summary>
        /// Order matters: the stored data must be loaded before CancelAndRescheduleForStartup,
        /// which works only on the in-memory dictionaries.
        /// </summary>
        public LocalNotificationService(LocalDataManager localDataManager, UnityCallbackService unityCallbackService, CoroutineService coroutineService) {
            this.localDataManager = localDataManager;
            this.unityCallbackService = unityCallbackService;
            this.coroutineService = coroutineService;

            // instantiate the notification wrapper
            this.notificationWrapper = new AndroidNotificationWrapper();

            // subscribe to update so we can perform checks over time
            unityCallbackService.UpdateEvent += Update;

            // load our local cache
            this.dataPacket = localDataManager.GetDataPacket(DATA_PACKET);

            // load scheduled notifications, create new container if it didn't exist
            this.scheduledNotificationsData = dataPacket.GetDataContainer(SCHEDULED_NOTIFICATIONS);

            // load notifications on hold
            this.notificationsOnHoldData = dataPacket.GetDataContainer(NOTIFICATIONS_ON_HOLD);

            // load up stored notification data
            LoadAllNotifications();

            // setup notifications for the start of the application
            CancelAndRescheduleForStartup();
        }



        #region Public Functions

        /// <summary>
        /// Creates and schedules a notification.
        /// </summary>
        public bool ScheduleNotification(string identifier, LocalNotification notification, bool overwrite = false) {
            if (notificationWrapper == null) {
                Debug.LogWarning($"[NOTIFICATIONS] Not on Android or IOS so cannot schedule mobile notification!\n\n{notification}");
                return false;
            }

            // While alerts are not authorized, notifications wait in the on-hold set, and Update
            // schedules them once authorization appears. This branch returns false even when the
            // notification was stored.
            if (!notificationWrapper.Authorized) {
                Debug.LogWarning($"[NOTIFICATIONS] Device is not authorized to show notifications, putting notification on hold.\n\n{notification}");

                // notification wrapper isn't authorized yet so put notification on hold
                if (notificationsOnHold.ContainsKey(identifier)) {
                    if (overwrite) {
                        notificationsOnHold[identifier] = notification;
                    }
                    else {
                        Debug.LogWarning($"[NOTIFICATIONS] Notification with identifier '{identifier}' is already on hold and overwrite is disabled, cancel it first or enable overwrite!\n\n{notification}");
                        return false;
                    }
                } else {
                    notificationsOnHold.Add(identifier, notification);
                }

                Save(); // save the now current data

                return false;
            }

            bool replaced = false;

            // With overwrite, the existing entry is cancelled first, because Dictionary.Add below
            // throws on a duplicate key.
            if (scheduledNotifications.ContainsKey(identifier)) {
                if (overwrite) {
                    CancelNotification(identifier); // cancel so we're able to overwrite
                    replaced = true;
                }
                else {
                    Debug.LogWarning($"[NOTIFICATIONS] Notification with identifier '{identifier}' is already scheduled and overwrite is disabled, cancel it first or enable overwrite!\n\n{notification}");
                    return false;
                }
            }

            // schedule the notification
            notificationWrapper.ScheduleNotification(notification);

            // add it to our cache
            scheduledNotifications.Add(identifier, notification);

            // save the now current data
            Save();

            Debug.Log($"[NOTIFICATIONS]{(replaced ? " Overwriting" : "")} Scheduled Notification With Following Data:\n\n{notification}");

            return true;
        }

        /// <summary>
        /// Creates and schedules a notification.
        /// </summary>
        public bool ScheduleNotification(string identifier, string title, string description, DateTime scheduledTime, bool overwrite = false) {
            var notification = new LocalNotification(title, description, scheduledTime);

            return ScheduleNotification(identifier, notification, overwrite);
        }

        /// <summary>
        /// Requests authorization to notify the user.
        /// </summary>
        public void RequestAuthorization(AuthorizationDelegate onCompletedCallback) {
            notificationWrapper.Authorize(onCompletedCallback);
        }

        /// <summary>
        /// Cancel the scheduled notification.
        /// </summary>
        public bool CancelNotification(string identifier) {
            // check if the notification is on-hold
            if (notificationsOnHold.ContainsKey(identifier)) {
                notificationsOnHold.Remove(identifier);
                Save();
            }

            // check if the scheduled notification exists
            if (!scheduledNotifications.ContainsKey(identifier)) {
                return false;
            }

            // cancel the notification using its --actual-- identifier
            LocalNotification notification = scheduledNotifications[identifier];
            bool success = notificationWrapper.CancelNotification(notification.Identifier);

            // remove our local notification from cache
            this.scheduledNotifications.Remove(identifier);

            // remove our notification entry from the data-container
            this.dataPacket.RemoveKey(identifier);

            // save the now current data
            Save();

            return success;
        }

        /// <summary>
        /// Cancels all notifications that contain the string `identifier` within its key.
        /// Returns whether any notifications were cancelled.
        /// </summary>
        public bool CancelAllNotificationsThatContainId(string identifier) {
            int removed = 0;

            // build temp list to make sure we don't modify dictionary while looping over it
            var notificationsOnHoldTemp = new List<KeyValuePair<string, LocalNotification>>(notificationsOnHold.AsEnumerable());

            foreach(var kvp in notificationsOnHoldTemp) {
                if (kvp.Key.Contains(identifier)) {
                    notificationsOnHold.Remove(kvp.Key);
                    removed++;
                }
            }

            notificationsOnHoldTemp.Clear();

            // build temp list to make sure we don't modify dictionary while looping over it
            var scheduledNotificationsTemp = new List<KeyValuePair<string, LocalNotification>>(scheduledNotifications.AsEnumerable());

            foreach (var kvp in scheduledNotificationsTemp) {
                // A scheduled match counts only when the wrapper reports a successful cancel.
                if (kvp.Key.Contains(identifier) && CancelNotification(kvp.Key)) {
                    removed++;
                }
            }

            // save the now current data
            Save();

            // find color for debug-log
            string color = removed > 0 ? "green" : "red";

            Debug.Log($"<color={color}>[NOTIFICATIONS] Found and canceled {removed} notifications with id '{identifier}'.</color>");

            return removed > 0;
        }

        /// <summary>
        /// Cancels all notifications.
        /// </summary>
        public bool CancelAllNotifications() {
            bool success = notificationWrapper.CancelAllNotifications();
            this.scheduledNotifications.Clear();
            this.notificationsOnHold.Clear();
            dataPacket.Clear(); // Reset entire local cache

            // save the now current data
            Save();

            return success;
        }

        #endregion


        #region Startup Functions

        /// <summary>
        /// Cancels all currently scheduled notifications
        /// and then re-schedules all notifications that should still be valid.
        /// </summary>
        void CancelAndRescheduleForStartup() {
            // cancel all notifications
            notificationWrapper.CancelAllNotifications(); // cancel everything from previous run-cycle

            // cancel notifications not on hold yet
            foreach (KeyValuePair<string, LocalNotification> kvp in scheduledNotifications) {
                LocalNotification notification = scheduledNotifications[kvp.Key];

                Debug.Log($"[NOTIFICATIONS] Startup: cancel '{notification}'");
                notificationWrapper.CancelNotification(notification.Identifier);
            }

            // check expiration dates for notifications that are still active
            CheckExpirationDates();

            // Without authorization, every surviving scheduled notification moves to the on-hold
            // set. Add throws if the same key is already on hold.
            if (!Authorized) {
                foreach (KeyValuePair<string, LocalNotification> kvp in scheduledNotifications) {
                    notificationsOnHold.Add(kvp.Key, kvp.Value);
                }

                scheduledNotifications.Clear();
            }
            else {
                // re-create notifications as `voice` would be lost
                foreach (KeyValuePair<string, LocalNotification> kvp in scheduledNotifications) {
                    notificationWrapper.ScheduleNotification(kvp.Value);
                }
            }

            // save the now current data
            Save();
        }

        /// <summary>
        /// Each entry goes through ScheduleNotification with overwrite true, so a key that is
        /// already scheduled gets replaced rather than rejected.
        /// </summary>
        void ScheduleAllOnHoldNotifications() {
            if (!Authorized) {
                Debug.LogError("[NOTIFICATIONS] ScheduleAllOnHoldNotifications(): Used still has not given authorization so we can't schedule the notifications that are on hold.");
                return;
            }

            // add the notifications to the scheduled notifications, ready to be scheduled
            foreach (KeyValuePair<string, LocalNotification> kvp in notificationsOnHold.ToList()) {
                ScheduleNotification(kvp.Key, kvp.Value, true);
            }

            // Cleared after the loop, never during it, because changing a dictionary while
            // enumerating it throws.
            notificationsOnHold.Clear();

            Save();
        }

        #endregion


        #region Notification Management
        /// <summary>
        /// Loads all notifications from the data-container.
        /// </summary>
        void LoadAllNotifications() {
            this.scheduledNotifications = new Dictionary<string, LocalNotification>();
            this.notificationsOnHold = new Dictionary<string, LocalNotification>();

            LoadNotifications(this.scheduledNotificationsData, this.scheduledNotifications);
            LoadNotifications(this.notificationsOnHoldData, this.notificationsOnHold);

            Debug.Log($"[NOTIFICATIONS] Loaded {this.scheduledNotifications.Count} scheduled notifications and {this.notificationsOnHold.Count} notifications on hold.");
        }

        /// <summary>
        /// Loads all notifications from the specified data-container and puts it in the specified dictionary.
        /// </summary>
        void LoadNotifications(DataContainer dataContainer, Dictionary<string, LocalNotification> dictionary) {
            // clear dictionary before filling it up again
            dictionary.Clear();

            // A null array means nothing was ever saved under this container, and the dictionary
            // stays empty.
            string[] identifiers = dataContainer.GetStringArray(IDENTIFIERS);

            if (identifiers == null) {
                return;
            }

            for (int i = 0; i < identifiers.Length; ++i) {
                var notification = new LocalNotification(dataContainer.GetDataContainer(identifiers[i]));

                dictionary.Add(identifiers[i], notification);
            }
        }




        /// <summary>
        /// This function serializes the notification
        /// and adds it to the specified the data-packet.
        /// 
        /// Saves all the notifications.
        /// </summary>
        void Save() {
            SaveNotifications(this.scheduledNotificationsData, this.scheduledNotifications);
            dataPacket.Set(SCHEDULED_NOTIFICATIONS, this.scheduledNotificationsData);

            SaveNotifications(this.notificationsOnHoldData, this.notificationsOnHold);
            dataPacket.Set(NOTIFICATIONS_ON_HOLD, this.notificationsOnHoldData);

            localDataManager.Save(dataPacket);
        }

        /// <summary>
        /// This function serializes the notification
        /// and adds it to the specified the data-packet.
        /// </summary>
        void SaveNotifications(DataContainer dataContainer, Dictionary<string, LocalNotification> dictionary) {
            // Get all identifiers from dictionary
            string[] identifiers = new string[dictionary.Count];
            dictionary.Keys.CopyTo(identifiers, 0);

            // Go over dictionary to save notification data by following identifiers
            foreach (string identifier in identifiers) {
                LocalNotification notification = dictionary[identifier];

                // Past entries are removed only when the container already holds them. An expired
                // entry that was never saved keeps its data unwritten.
                if (notification.ScheduledTime > DateTime.UtcNow) {
                    // This notification is of course in the future so we need to save it.
                    dataContainer.Set(identifier, notification.Data);
                }
                else if (dataContainer.ContainsKey(identifier)) {
                    // We should remove this notification as it has expired.
                    dataContainer.RemoveKey(identifier);
                    dictionary.Remove(identifier);
                }
            }

            // Save identifiers to the data-container
            dataContainer.Set(IDENTIFIERS, dictionary.Keys.Where(k => dataContainer.ContainsKey(k)).ToArray());
        }
        #endregion





        /// <summary>
        /// Driven by UnityCallbackService.UpdateEvent, which the constructor subscribes to.
        /// </summary>
        void Update() {
            if (this.scheduledNotifications != null && this.notificationsOnHold != null) {
                DateTime now = DateTime.UtcNow;

                // allow one check per second
                if ((now - lastExpirationCheck).TotalSeconds > expirationCheckRate) {
                    CheckExpirationDates();
                    lastExpirationCheck = now;
                }

                // use has authorized alerts, schedule notifications that are on hold
                if (Authorized && notificationsOnHold.Count > 0) {
                    Debug.Log($"<color=green>[NOTIFICATIONS] User has granted authorization, scheduling {notificationsOnHold.Count} notifications that are on hold.</color>");
                    ScheduleAllOnHoldNotifications();
                }
            }
        }

        /// <summary>
        /// Works on a combined copy because CancelNotification removes entries from both
        /// dictionaries.
        /// </summary>
        void CheckExpirationDates() {
            var totalNotificationList = new List<KeyValuePair<string, LocalNotification>>(scheduledNotifications.AsEnumerable());
            totalNotificationList.AddRange(notificationsOnHold.AsEnumerable());

            // check all exipired notifications
            foreach (var kvp in totalNotificationList) {
                // Anything due within 5 seconds is dropped while the game runs. A time 3 seconds
                // from now gives 3 < 5, so it is cancelled.
                if ((float)(kvp.Value.ScheduledTime - DateTime.UtcNow).TotalSeconds < 5f) {
                    CancelNotification(kvp.Key);

                    Debug.Log("[NOTIFICATIONS] Canceling notification (" + kvp.Value.Title + ", " + kvp.Value.Description + ") because application is still active.");
                }
            }
        }
    }
}
