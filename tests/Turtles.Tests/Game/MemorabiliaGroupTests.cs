/*
 * Checks that a memorabilia group with a 600-second countdown keeps its spot coming soon, refuses
 * taps and schedules a MEMORABILIA_0 reminder. It then saves the remaining time when the group is
 * destroyed. The saved start time is moved 700 seconds back and the app restarts. The group placed
 * again must then be open, selectable, and have no scheduled reminder.
 */
using System;
using NUnit.Framework;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;
using Turtles.Notifications;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Timed "coming soon" memorabilia groups. A group's spots stay coming soon, with a
    /// reminder scheduled for when they open, until its countdown has run out, also while the app
    /// was closed.
    /// </summary>
    internal class MemorabiliaGroupTests : EngineFixture
    {
        /// <summary>
        /// The duration is written into the group right after instantiation, before any frame is
        /// stepped. The two steps let the group and its spot start.
        /// </summary>
        private static HangoutCustomizable PlaceGroup(float unlockSeconds)
        {
            var group = Object.Instantiate(Resources.Load<GameObject>("Hangout/MemorabiliaGroup"));
            JsonUtility.FromJsonOverwrite("{\"originalUnlockDuration\":" + unlockSeconds + "}", group.GetComponent<MemorabiliaGroup>());
            Engine.Step(2);
            return group.GetComponentInChildren<HangoutCustomizable>();
        }

        [Test]
        public void AGroupStaysComingSoonWithAReminder_UntilItsTimeHasPassedWhileTheAppWasClosed()
        {
            // 600 seconds keeps the group closed for the whole first half of the test.
            HangoutCustomizable spot = PlaceGroup(600);
            var hangout = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That((spot.ComingSoon, spot.GroupUnlocked), Is.EqualTo((true, false)));
            spot.Tap(Vector3.zero, null);
            Assert.That(hangout.IsCustomizing, Is.False, "a coming-soon spot can't be opened");
            Assert.That(spot.transform.Find("WrapperUI/ComingSoonPivot").GetComponentInChildren<HangoutCustomizableUI>().transform.Find("ComingSoonImage").gameObject.activeSelf, Is.True);

            var data = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            DataContainer scheduled = data.GetDataPacket(LocalNotificationService.DATA_PACKET).GetDataContainer(LocalNotificationService.SCHEDULED_NOTIFICATIONS);
            Assert.That(scheduled.GetStringArray(LocalNotificationService.IDENTIFIERS), Is.EqualTo(new[] { "MEMORABILIA_0" }));
            var reminder = new LocalNotification(scheduled.GetDataContainer("MEMORABILIA_0"));
            Assert.That(reminder.Title, Is.EqualTo("Notifications/Memorabilia_Title"));
            // The reminder is due when the countdown ends, 590 to 600 seconds from now.
            Assert.That((reminder.ScheduledTime - DateTime.UtcNow).TotalSeconds, Is.InRange(590, 600));

            // The app closes; the countdown is saved, and 700 s pass before the next start.
            Object.Destroy(spot.transform.parent.gameObject);
            // Destroying the group saves its countdown under the NOTIFICATION_DATA packet, read
            // back here.
            Engine.Step();
            DataContainer countdown = data.GetDataPacket("NOTIFICATION_DATA").GetDataContainer("memoribilliaGroup0");
            Assert.That(countdown.GetInt("memoribilliaGroupTimeLeft0"), Is.InRange(595, 600));
            // Moving the saved start time 700 seconds back makes more than the 600-second duration
            // appear to have passed.
            countdown.Set("memoribilliaGroupDatetime0", DateTime.Parse(countdown.GetString("memoribilliaGroupDatetime0")).AddSeconds(-700).ToString());
            // The packet is saved before the restart so the next group reads the moved time.
            data.Save(data.GetDataPacket("NOTIFICATION_DATA"));
            DisposeLocator();

            spot = PlaceGroup(600);
            // With 700 of 600 seconds gone, the group opens at once.
            Assert.That((spot.ComingSoon, spot.GroupUnlocked), Is.EqualTo((false, true)));
            spot.Tap(Vector3.zero, null);
            Assert.That(GlobalServiceLocator.Instance.Get<CustomizableHangoutService>().SelectedCustomizable, Is.SameAs(spot));
            // Opening the group also cancels its reminder.
            Assert.That(GlobalServiceLocator.Instance.Get<LocalNotificationService>().HasScheduledNotification, Is.False, "its reminder is withdrawn");
        }
    }
}
