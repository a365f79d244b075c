/*
 * Builds a challenges flow whose states run the Sewer Assault and AR level managers as scoped
 * services and switch on the buttons' global events. It then checks what each manager sets up and
 * when the sewer assault clock ends. Runs<T> writes the ScopedServiceAction JSON from the
 * manager's full type name. SewerAssault links straight on to SewerAssaultPlaying, which adds
 * CountLevelTimeAction. LevelTimeUpEvent, counted by timeUps, leads back to Menu.
 */
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The Sewer Assault and AR challenges are placeholders. Their buttons' events lead a
    /// flow to a state running their level manager, which only keeps the 60-second clock: no
    /// player actor, no narrative and no challenge progress.
    /// </summary>
    internal class PlaceholderChallengesTests : EngineFixture
    {
        private static StateAction Runs<T>() where T : ILevelManager
        {
            return FlowTestData.Action<ScopedServiceAction>("{\"serviceSets\":[],\"services\":[\"" + typeof(T).FullName + "\"]}");
        }

        [Test]
        public void APlaceholderChallengeRunsOnlyItsClock_UntilTheTimeIsUp()
        {
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            int timeUps = 0;
            // The handler is subscribed before the flow starts, so every LevelTimeUpEvent is
            // counted, including the one that also fires the link back to Menu.
            events.Subscribe<LevelTimeUpEvent>(e => timeUps++);
            var stack = new GameObject("ChallengesFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = FlowTestData.Flow("ChallengesFlow")
                .State("Menu")
                .State("SewerAssault", Runs<SewerAssaultService>())
                .State("SewerAssaultPlaying", Runs<SewerAssaultService>(), new CountLevelTimeAction())
                .State("AR", Runs<ArGameService>())
                .Link("Menu", "SewerAssault", FlowTestData.OnGlobalEvent<SewerAssaultButtonEvent>())
                .Link("Menu", "AR", FlowTestData.OnGlobalEvent<ARMinigameButtonEvent>())
                .Link("SewerAssault", "SewerAssaultPlaying")
                .Link("SewerAssaultPlaying", "Menu", FlowTestData.OnGlobalEvent<LevelTimeUpEvent>())
                .Link("AR", "Menu", FlowTestData.OnGlobalEvent<CloseEvent>())
                .Build();
            Engine.Step(2);
            var levels = GlobalServiceLocator.Instance.Get<LevelManagerProviderService>();
            var narrative = GlobalServiceLocator.Instance.Get<NarrativeService>();

            // Three frames cover the move to SewerAssault and the unconditional link on to
            // SewerAssaultPlaying.
            events.Invoke(new SewerAssaultButtonEvent());
            Engine.Step(3);
            var sewerAssault = GlobalServiceLocator.Instance.Get<SewerAssaultService>();
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("SewerAssaultPlaying"));
            Assert.That(levels.CurrentLevelManager, Is.SameAs(sewerAssault));
            Assert.That(narrative.IsIntroFinished && narrative.IsOutroFinished, Is.True, "it has no story to wait for");
            Assert.That(Object.FindObjectsOfType<Telrotra.Utils.Actors.Actor>(), Is.Empty, "nor a player actor");
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerProgressionService>().GetChallengeData(Challenge.SEWER_ASSAULT), Is.Null);

            // 59 seconds at 60 frames a second brings no time-up yet. The next 62 frames reach
            // 3602 frames, about 60.03 s, just past the 60-second mark, and give exactly one
            // event.
            Engine.Step(59 * 60);
            Assert.That(timeUps, Is.Zero);
            Engine.Step(62);
            Assert.That(timeUps, Is.EqualTo(1));
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Menu"));
            // The cast gives the null a type. Without it the tuple literal does not compile; with
            // it, both tuples are (bool, ILevelManager) and compare by value.
            Assert.That((sewerAssault.IsRunning, levels.CurrentLevelManager), Is.EqualTo((false, (ILevelManager)null)));

            events.Invoke(new ARMinigameButtonEvent());
            Engine.Step(3);
            Assert.That(levels.CurrentLevelManager, Is.SameAs(GlobalServiceLocator.Instance.Get<ArGameService>()));
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerProgressionService>().GetChallengeData(Challenge.OOZESQUITO_ESCAPE), Is.Null);
            // CloseEvent is the only way out of AR in this flow. Afterwards no level manager is
            // current.
            events.Invoke(new CloseEvent());
            Engine.Step(2);
            Assert.That(levels.CurrentLevelManager, Is.Null);
        }
    }
}
