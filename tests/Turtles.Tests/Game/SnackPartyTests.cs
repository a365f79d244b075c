/*
 * Drives one snack party level through a flow the test builds, and checks what the round saves and
 * sends out. The first test picks a level and spawns the station and turtle prefabs. It moves the
 * flow from Intro to Playing by event and gives the turtle a small brain so the arbiter can grant
 * it a wish. It then scores and steps the clock to time-up while collecting audio and analytics
 * calls. The second test plays two rounds through a level-select loop and checks that the attempt
 * count survives a service restart.
 */
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The snack party. The round runs the picked level: its station and turtle are
    /// spawned, the arbiter gives the turtle a wish the station can make, the clock runs down and
    /// ticks near the end, and time-up closes the round with its stars.
    /// </summary>
    internal class SnackPartyTests : EngineFixture
    {
        [Test]
        public void ARound_GivesTheTurtleAWishTheStationMakes_AndEndsWhenTheClockRunsOut()
        {
            CompleteTutorial();
            // Disposing the locator makes later Get calls build new service instances, which load
            // the saved tutorial completion.
            DisposeLocator();
            SnackPartyService party = PickLevel(Nuf1);
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var sounds = new System.Collections.Generic.List<string>();
            // Each audio event is logged as its command and action joined by a space, which is the
            // form the tick and finish checks below compare against.
            events.Subscribe<AudioEvent>(e => sounds.Add(e.AudioCommand + " " + e.AudioAction));
            FlowLayerStack flow = StartFlow(FlowTestData.Flow("SnackPartyFlow")
                .State("Intro", ScopedServices(typeof(SnackPartyService)))
                .State("Playing", ScopedServices(typeof(SnackPartyService), typeof(SnackPartyArbiterService)), new CountLevelTimeAction(), Spawn(HudGuid))
                .State("Outro", ScopedServices(typeof(SnackPartyService)))
                .Link("Intro", "Playing", FlowTestData.OnGlobalEvent<SnackPartyIntroFinishedEvent>())
                .Link("Playing", "Outro", FlowTestData.OnGlobalEvent<LevelTimeUpEvent>())
                .Build());
            Object.Instantiate(Resources.Load<GameObject>("SnackParty/PizzaStation"));
            Object.Instantiate(Resources.Load<GameObject>("SnackParty/DonSpot"));
            // Two steps let the Intro state start its scoped service, and the level is already
            // asserted as attempted before any play happens.
            Engine.Step(2);
            Assert.That(GlobalServiceLocator.Instance.Get<LevelSavingService>().Get(Nuf1).Attempted, Is.True);
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerService>().PlayerActor.ActorType, Is.EqualTo(ActorType.PLAYER_SNACK_PARTY));
            Actor[] actors = Object.FindObjectsOfType<Actor>();
            Actor don = actors.Single(a => a.ActorType == ActorType.SNACK_PARTY_TURTLE_DON);
            Actor station = actors.Single(a => a.ActorType == ActorType.PIZZA_DISPENSER);

            events.Invoke(new SnackPartyIntroFinishedEvent());
            Engine.Step();
            Assert.That(flow.Activator.CurrentState.Name, Is.EqualTo("Playing"));
            // Don's brain, whose flow is not shipped: he chills until the arbiter lets him wish.
            var brain = new GameObject("DonBrain").AddComponent<FlowLayerStack>();
            brain.StateMachine.StateMachineData = FlowTestData.Flow("TurtleBrain", false)
                .State("Chilling").State("Desiring")
                .Link("Chilling", "Desiring", FlowTestData.Rule<RequestDesireRule>("{}"))
                .Build();
            // The injector binds IEntity to the turtle found above, so whatever the brain's rule
            // resolves as its entity is that actor.
            brain.Initialize(null, injector => injector.Bind<IEntity>().ToInstance(don));
            Engine.Step(3);

            var arbiter = GlobalServiceLocator.Instance.Get<SnackPartyArbiterService>();
            Assert.That(brain.Activator.CurrentState.Name, Is.EqualTo("Desiring"));
            Assert.That(arbiter.GetDesire(don, out IConsumableData wish), Is.True);
            Assert.That(wish.Identifier, Is.AnyOf(Consumable.PIZZA_PEPERONI, Consumable.PIZZA_PINEAPPLE, Consumable.PIZZA_VEGGIE));
            // Single() requires the station to hold exactly one desire, and == checks that it is
            // the same object the turtle was given.
            Assert.That(arbiter.DoesDispenserHaveDesires(station, out IConsumableData[] desires) && desires.Single() == wish, Is.True);

            party.AddScore(party.Level.ConsumeScore, null);
            party.AddScore(party.Level.ConsumeScore, null);
            Assert.That(party.Stars, Is.EqualTo(1), "two served wishes reach the first star");
            // After 1800 steps the clock fill is 0.5 within 0.02, so the round spans about 3600
            // steps, and no tick sound has played at that halfway point.
            Engine.Step(30 * 60);
            Image clock = GameObject.Find("SnackPartyHud(Clone)/Clock/Fill").GetComponent<Image>();
            Assert.That(clock.fillAmount, Is.EqualTo(0.5f).Within(0.02f));
            Assert.That(sounds, Has.None.EqualTo("PLAY SNACKPARTY/UI/TIMER_TICKING"));

            // The call count is taken here so the analytics check below only looks at calls made
            // after this point, where Single demands exactly one levelCompleted.
            int analytics = ADBMobile.Calls.Count;
            // Another 1805 steps carry past the roughly 3600-step end, and the extra five leave
            // room for the tick, the finish sound and the time-up event that moves the flow to
            // Outro.
            Engine.Step(30 * 60 + 5);
            Assert.That(sounds, Has.Some.EqualTo("PLAY SNACKPARTY/UI/TIMER_TICKING").And.Some.EqualTo("PLAY SNACKPARTY/UI/TIMER_FINISHED"));
            Assert.That(flow.Activator.CurrentState.Name, Is.EqualTo("Outro"));
            ADBMobile.Call completed = ADBMobile.Calls.Skip(analytics).Single(c => c.Name == "levelCompleted");
            Assert.That(completed.Data["NUF_LEVEL_1"], Is.EqualTo("1"));
        }

        [Test]
        public void EveryRoundOfALevelIsCountedAsAnAttempt_AndTheCountIsKept()
        {
            CompleteTutorial();
            DisposeLocator();
            StartFlow(FlowTestData.Flow("SnackPartyFlow")
                .State("LevelSelect").State("Playing", ScopedServices(typeof(SnackPartyService)))
                .Link("LevelSelect", "Playing", FlowTestData.Rule<SelectedLevelRule>("{}"))
                .Link("Playing", "LevelSelect", FlowTestData.OnGlobalEvent<LevelTimeUpEvent>())
                .Build());
            // Each pass picks the level again, lets Playing start, then raises time-up to send the
            // flow back to LevelSelect, so two passes should count two attempts.
            for (int round = 0; round < 2; round++)
            {
                PickLevel(Nuf1);
                Engine.Step(2);
                GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new LevelTimeUpEvent());
                Engine.Step(2);
            }
            Assert.That(GlobalServiceLocator.Instance.Get<LevelSavingService>().Get(Nuf1).Attempts, Is.EqualTo(2));

            // After the locator is disposed, the count is read from a fresh service, which shows
            // it was saved and not only held in memory.
            DisposeLocator();
            Assert.That(GlobalServiceLocator.Instance.Get<LevelSavingService>().Get(Nuf1).Attempts, Is.EqualTo(2));
        }
    }
}
