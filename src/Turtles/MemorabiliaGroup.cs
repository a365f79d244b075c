/*
 * Holds back a set of hangout memorabilia until a countdown in real seconds runs out, and carries
 * the remaining time across sessions. Start loads the saved time and clamps it to the configured
 * duration. It then either makes every item available at once or schedules a local notification
 * for when the time ends. Update counts down with unscaled time, and OnDestroy stores the
 * remaining seconds together with the UTC time. A hardLocked group removes itself in Start and
 * never saves.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Turtles
{
    public class MemorabiliaGroup : MonoBehaviour
    {
        private const string GROUP_TYPE = "memoribilliaGroup";
        private const string TIME_LEFT = "memoribilliaGroupTimeLeft";
        private const string DATE_TIME = "memoribilliaGroupDatetime";
        private const string DATA_GROUP = "NOTIFICATION_DATA";

        [Tooltip("Wait for app version update or other special events to show this memoribillia")]
        [SerializeField] private bool hardLocked = false;
        [Tooltip("The max time in seconds")]
        [SerializeField] private float originalUnlockDuration = default;
        [SerializeField] private List<HangoutCustomizable> memorabilias = null;
        [SerializeField] private int msgPairIndex = 0;
        private TurtlesNotifications turtlesNotifications;
        private LocalDataManager localDataManager;
        private float currentLeftDuration;

        private void Start()
        {
            if (hardLocked)
            {
                enabled = false;
                Destroy(gameObject);
                return;
            }

            turtlesNotifications = GlobalServiceLocator.Instance.Get<TurtlesNotifications>();
            localDataManager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            // Any notification pending from an earlier session is cancelled first; a new one is
            // scheduled only if time still remains.
            turtlesNotifications.CancelNotification(Challenge.MEMORABILIA, msgPairIndex.ToString());

            currentLeftDuration = LoadTime();
            // Because of this clamp, lowering originalUnlockDuration in the inspector also
            // shortens a countdown that was already saved.
            if (currentLeftDuration > originalUnlockDuration)
            {
                currentLeftDuration = originalUnlockDuration;
            }

            if (currentLeftDuration <= 0)
            {
                foreach (HangoutCustomizable madeMemorabilia in memorabilias)
                {
                    madeMemorabilia.MakeAvailable();
                }
            }
            else
            {
                ScheduleNotifications();
            }
        }

        private void ScheduleNotifications()
        {
            // The remaining seconds are truncated to an int, and msgPairIndex is passed both as an
            // int and in its string form.
            turtlesNotifications.ScheduleNotification(Challenge.MEMORABILIA, DateTime.UtcNow + new TimeSpan(0, 0, (int)currentLeftDuration), msgPairIndex, msgPairIndex.ToString());
        }

        private void Update()
        {
            // Unscaled time keeps the countdown running at real speed even when Time.timeScale
            // changes.
            currentLeftDuration -= Time.unscaledDeltaTime;
            if (currentLeftDuration <= 0)
            {
                Unlock();
            }
        }

        public void Unlock()
        {
            foreach (HangoutCustomizable madeMemorabilia in memorabilias)
            {
                madeMemorabilia.MakeAvailable();
            }
        }


        private void OnDestroy()
        {
            if (hardLocked)
            {
                return;
            }

            SaveTime();
        }

        //save last unlock time
        public void SaveTime()
        {
            DataContainer newDataContainer = new DataContainer();
            // Stores the remaining seconds truncated to an int and the current UTC time as a
            // string, both keyed with msgPairIndex, inside a container named for this group.
            newDataContainer.Set(TIME_LEFT + msgPairIndex, (int)currentLeftDuration);
            newDataContainer.Set(DATE_TIME + msgPairIndex, DateTime.UtcNow.ToString());
            DataPacket dataPacket = localDataManager.GetDataPacket(DATA_GROUP, false);
            dataPacket.Set(GROUP_TYPE + msgPairIndex, newDataContainer);
            localDataManager.Save(dataPacket);
        }

        //load time left to unlock
        public int LoadTime()
        {
            DataPacket dataPacket = localDataManager.GetDataPacket(DATA_GROUP, false);
            if (dataPacket == null)
            {
                // With no saved packet or container, the full duration is returned, truncated to
                // an int.
                return (int)originalUnlockDuration;
            }

            DataContainer dataContainer = dataPacket.GetDataContainer(GROUP_TYPE + msgPairIndex, null, false);
            if (dataContainer == null)
            {
                return (int)originalUnlockDuration;
            }

            DateTime savedDateTime = DateTime.Parse(dataContainer.GetString(DATE_TIME + msgPairIndex, DateTime.UtcNow.ToString()));
            // When this runs from Start, currentLeftDuration is still 0, so a missing time-left
            // key falls back to 0.
            int savedTimeLeft = dataContainer.GetInt(TIME_LEFT + msgPairIndex, (int)currentLeftDuration);

            TimeSpan timeSpanDifference = DateTime.UtcNow.Subtract(savedDateTime);
            // Example: 300 seconds were saved and the saved time is 120 seconds ago, which gives
            // 180. The result can go negative, and Start treats that as already unlocked.
            return savedTimeLeft - (int)timeSpanDifference.TotalSeconds;

        }
    }
}
