/*
 * Tests the daily objective scheduler with an objective type defined here and served through the
 * fake config server. Each test serves the configuration and waits for the sync. It then backdates
 * the scheduler's saved date by a day and restarts, so the scheduler treats the start as a new
 * day. The first test follows one objective through progress, a same-day restart, completion with
 * its soft currency reward, and a later restart. The second checks that a progress listener
 * attached after startup is still called.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Config;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Objectives;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store;

namespace Turtles.Tests.Objectives
{
    internal class DailyObjectiveSchedulerTests : ServiceFixture
    {
        public class PracticeEvent : IEvent
        {
        }

        /// <summary>
        /// An objective type of the test's own configuration: one step per PracticeEvent.
        /// </summary>
        public class PracticeObjective : Objective
        {
            /// <summary>
            /// Tracking subscribes on start and unsubscribes on stop, so the objective only counts
            /// PracticeEvents while the scheduler is tracking it.
            /// </summary>
            protected override void OnStartTracking() { EventSystem.Subscribe<PracticeEvent>(OnPractice); }
            protected override void OnStopTracking() { EventSystem.Unsubscribe<PracticeEvent>(OnPractice); }
            /// <summary>
            /// Each event adds one step, so with the configured target of 2 the second event
            /// completes the objective.
            /// </summary>
            private void OnPractice(PracticeEvent e) { AddProgress(1); }
        }

        [Test]
        public void ANewDay_GetsAnObjective_WhichAwardsItsRewardOnceDone()
        {
            ServeConfig("{ \"objectives\": [ { \"objective\": \"" + typeof(PracticeObjective).FullName + "\", \"target\": 2, " +
                        "\"rewards\": [ { \"commodityType\": { \"commodityIdentifier\": \"softcurrency\" }, \"quantity\": 25 } ] } ] }");

            // The first day only notes the date.
            Assert.That(GlobalServiceLocator.Instance.Get<DailyObjectiveScheduler>().CurrentObjectives, Is.Empty);

            // The date is stored as a year, month, day array, and saving yesterday's date makes
            // the restart see a new day.
            DateTime yesterday = DateTime.Now.AddDays(-1);
            DataPacket schedulerData = GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("SchedulerPacket");
            schedulerData.Set("date", new[] { yesterday.Year, yesterday.Month, yesterday.Day });
            GlobalServiceLocator.Instance.Get<LocalDataManager>().Save(schedulerData);
            Restart();

            var scheduler = GlobalServiceLocator.Instance.Get<DailyObjectiveScheduler>();
            Objective objective = Single(scheduler);
            Assert.That(objective, Is.InstanceOf<PracticeObjective>());
            var events = GlobalServiceLocator.Instance.Get<IEventDispatcher>();
            events.Invoke(new PracticeEvent());
            Assert.That(objective.Progress, Is.EqualTo(1));

            // Kept on a restart the same day, with its progress.
            Restart();
            scheduler = GlobalServiceLocator.Instance.Get<DailyObjectiveScheduler>();
            objective = Single(scheduler);
            Assert.That(objective.Progress, Is.EqualTo(1));
            GlobalServiceLocator.Instance.Get<IEventDispatcher>().Invoke(new PracticeEvent());

            // Reaching the target awards and claims the objective in the same call, and it then
            // leaves the current list.
            Assert.That(objective.IsAwarded && objective.IsClaimed, Is.True);
            Assert.That(scheduler.CurrentObjectives, Is.Empty);
            // The 25 comes from the served reward entry for softcurrency.
            Assert.That(GlobalServiceLocator.Instance.Get<Wallet>().GetCommodityQuantity(Commodities.SoftCurrency).Quantity, Is.EqualTo(25));

            // A restart on the same day after completion neither brings the objective back nor
            // pays the reward twice.
            Restart();
            Assert.That(GlobalServiceLocator.Instance.Get<DailyObjectiveScheduler>().CurrentObjectives, Is.Empty);
            Assert.That(GlobalServiceLocator.Instance.Get<Wallet>().GetCommodityQuantity(Commodities.SoftCurrency).Quantity, Is.EqualTo(25));
        }

        [Test]
        public void AListenerAddedAfterStart_HearsTheObjectivesProgress()
        {
            ServeConfig("{ \"objectives\": [ { \"objective\": \"" + typeof(PracticeObjective).FullName + "\", \"target\": 2, \"rewards\": [] } ] }");
            DataPacket schedulerData = GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("SchedulerPacket");
            DateTime yesterday = DateTime.Now.AddDays(-1);
            schedulerData.Set("date", new[] { yesterday.Year, yesterday.Month, yesterday.Day });
            GlobalServiceLocator.Instance.Get<LocalDataManager>().Save(schedulerData);
            Restart();

            // Subscribed once the scheduler is built, as any screen does.
            var heard = new List<float>();
            // Subscribing only after the restart checks that the event reaches handlers added once
            // the scheduler already exists.
            GlobalServiceLocator.Instance.Get<DailyObjectiveScheduler>().ObjectiveProgressEvent += (objective, progress) => heard.Add(progress);
            GlobalServiceLocator.Instance.Get<IEventDispatcher>().Invoke(new PracticeEvent());
            // One event must give exactly one callback, so the listener is neither missed nor
            // called twice.
            Assert.That(heard, Has.Exactly(1).Items);
        }

        private static Objective Single(DailyObjectiveScheduler scheduler)
        {
            Assert.That(scheduler.CurrentObjectives, Has.Exactly(1).Items);
            // Returns the first entry, since the assert above has already required that there is
            // only one.
            foreach (Objective objective in scheduler.CurrentObjectives) return objective;
            return null;
        }

        /// <summary>
        /// The objectives configuration as the config server hands it out.
        /// </summary>
        private void ServeConfig(string dailyObjectives)
        {
            // Every endpoint the sync fetches is served, and the catalogs are empty so only the
            // objectives configuration matters.
            Server.Serve("/ping", "1700000000");
            Server.Serve("/config/v1/timestamp.txt", "100");
            Server.Serve("/config/v1/StoreCatalog.json", "{ \"inventory\": [] }");
            Server.Serve("/config/v1/ItemCatalog.json", "{ \"inventory\": [] }");
            Server.Serve("/config/v1/DailyObjectives.json", dailyObjectives);
            var config = GlobalServiceLocator.Instance.Get<ConfigDataManagerService>();
            bool? synced = null;
            // The handler is attached before stepping, StepUntil runs the engine until the handler
            // has reported, and the sync must then have succeeded.
            config.ServerSyncCompletedEvent += success => synced = success;
            StepUntil(() => synced.HasValue);
            Assert.That(synced, Is.True);
        }
    }
}
