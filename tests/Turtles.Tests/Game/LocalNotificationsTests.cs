/*
 * Tests notification scheduling and the permission prompt, reading the scheduled reminders back
 * from the LocalDataManager packet that LocalNotificationService writes. Winning all three
 * tutorial levels must schedule two snack party reminders, one at the set's expiry and one 24
 * hours later. After a restart, the same two times must be scheduled again under new identifiers.
 * A Prompt state spawns the authorization screen and moves to Hub on
 * AcceptedNotificationAuthorizationEvent. Accepting must track the result and persist that
 * authorization was requested.
 */
using System;
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Data;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Notifications;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Local notifications. Winning a challenge set schedules a reminder for when the next
    /// set comes and one a day later, which the next start schedules again; the in-game prompt
    /// asks for permission once.
    /// </summary>
    internal class LocalNotificationsTests : EngineFixture
    {
        internal const string AuthorizationScreenGuid = "3012f5f1d89d4e20af40d358e988a0ee";

        /// <summary>
        /// Reads the saved identifier list and builds one LocalNotification from the container
        /// stored under each identifier, keeping the list's order.
        /// </summary>
        private static LocalNotification[] Scheduled()
        {
            DataContainer scheduled = GlobalServiceLocator.Instance.Get<LocalDataManager>()
                .GetDataPacket(LocalNotificationService.DATA_PACKET).GetDataContainer(LocalNotificationService.SCHEDULED_NOTIFICATIONS);
            return scheduled.GetStringArray(LocalNotificationService.IDENTIFIERS)
                .Select(id => new LocalNotification(scheduled.GetDataContainer(id))).ToArray();
        }

        [Test]
        public void WinningTheSetSchedulesTheNewSetReminders_AndTheNextStartSchedulesThemAgain()
        {
            CompleteTutorial();
            DisposeLocator();
            var levels = GlobalServiceLocator.Instance.Get<LevelSavingService>();
            foreach (Guid level in new[] { Nuf1, Nuf2, Nuf3 })
            {
                // A score of 10000 on each of the three levels wins the set; the expiry and
                // reminders are read right after.
                levels.SetHighscore(level, 10000);
            }
            // The cast assumes winning has set an expiration time.
            DateTime expiry = (DateTime)GlobalServiceLocator.Instance.Get<PlayerProgressionService>().SnackParty.ExpirationTime;
            // The tutorial set's timer has just started, so 295 to 300 of its 300 seconds should
            // remain.
            Assert.That((expiry - DateTime.UtcNow).TotalSeconds, Is.InRange(295, 300), "the tutorial set's timer");

            LocalNotification[] reminders = Scheduled();
            // The two reminders are stored in this order: first at expiry, then a day after it.
            Assert.That(reminders.Select(n => n.ScheduledTime), Is.EqualTo(new[] { expiry, expiry.AddHours(24) }));
            Assert.That(reminders.Select(n => n.Title).Distinct(), Is.EqualTo(new[] { "Notifications/SnackParty_Title" }));
            Assert.That(reminders.All(n => int.TryParse(n.Identifier, out _)), Is.True, "each was handed to the Android notification center");

            // A restart makes the new service schedule the same reminders again from saved data.
            DisposeLocator();
            Assert.That(GlobalServiceLocator.Instance.Get<LocalNotificationService>().HasScheduledNotification, Is.True);
            LocalNotification[] again = Scheduled();
            Assert.That(again.Select(n => n.ScheduledTime), Is.EqualTo(new[] { expiry, expiry.AddHours(24) }));
            Assert.That(again.Select(n => n.Identifier), Is.Not.EquivalentTo(reminders.Select(n => n.Identifier)), "under new ids");
        }

        [Test]
        public void AcceptingThePrompt_AuthorizesOnce_SoItIsNotShownAgain()
        {
            // The analytics call count is snapshotted so only the prompt's own AllowNotifications
            // call is searched.
            int analytics = ADBMobile.Calls.Count;
            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            // FlowEventRule matches the event by its full type name, written into the rule's JSON.
            stack.StateMachine.StateMachineData = FlowTestData.Flow("CoreFlow")
                .State("Prompt", Spawn(AuthorizationScreenGuid))
                .State("Hub")
                .Link("Prompt", "Hub", FlowTestData.Rule<FlowEventRule>("{\"eventType\":\"" + typeof(AcceptedNotificationAuthorizationEvent).FullName + "\"}"))
                .Build();
            Engine.Step(2);
            var screen = UnityEngine.Object.FindObjectOfType<NotificationAuthorizationScreen>();
            screen.GetComponentsInChildren<Button>().Single(b => b.name == "AcceptButton").onClick.Invoke();
            Engine.Step(2);

            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Hub"));
            Assert.That(screen == null, Is.True);
            // Single also proves AllowNotifications was tracked exactly once.
            Assert.That(ADBMobile.Calls.Skip(analytics).Single(c => c.Name == "AllowNotifications").Data["NotificationResult"], Is.EqualTo("accepted"));
            DisposeLocator();
            Assert.That(GlobalServiceLocator.Instance.Get<TurtlesNotifications>().RequestedAuthorization, Is.True, "kept for the next start");
        }
    }
}
