/*
 * Drives a two-state party flow and checks that a level's intro holds it. The Intro state runs the
 * snack party service and plays narrative type 0, and the comic screen keeps the flow in Intro
 * until its button is clicked. The NarrativeFinishedRule on the Intro-to-Playing link is what then
 * moves the flow on. A counter subscribed to CloseBlackScreenEvent records how many times the
 * screen closes.
 */
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Narrative scenes. A level's intro plays as a comic screen when its party starts, and
    /// the flow waits on it until the player continues.
    /// </summary>
    internal class NarrativeTests : EngineFixture
    {
        [Test]
        public void TheFirstLevelsIntroHoldsTheParty_UntilThePlayerContinues()
        {
            // The first launch sets the first tutorial level, whose intro ships.
            GlobalServiceLocator.Instance.Get<SnackPartyService>();
            // Two frames let the bootstrap services started by the first Get settle before the
            // flow is built.
            Engine.Step(2);
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            int closes = 0;
            // The handler is subscribed before the flow starts, so a close from any point in the
            // test is counted, and the assertion expects exactly one.
            events.Subscribe<CloseBlackScreenEvent>(e => closes++);
            // The service is named in the JSON by its full type name, so renaming
            // SnackPartyService keeps this string in step.
            string party = "{\"serviceSets\":[],\"services\":[\"" + typeof(SnackPartyService).FullName + "\"]}";
            var stack = new GameObject("SnackPartyFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = FlowTestData.Flow("SnackPartyFlow")
                .State("Intro", FlowTestData.Action<ScopedServiceAction>(party), FlowTestData.Action<PlayNarrativeAction>("{\"narrativeType\":0}"))
                .State("Playing", FlowTestData.Action<ScopedServiceAction>(party))
                .Link("Intro", "Playing", FlowTestData.Rule<NarrativeFinishedRule>("{\"narrativeType\":0}"))
                .Build();
            Engine.Step(10);

            var scene = Object.FindObjectOfType<NarrativeController>();
            Assert.That(scene, Is.Not.Null, "the intro's comic screen is shown");
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Intro"));
            Assert.That(GlobalServiceLocator.Instance.Get<NarrativeService>().IsOutroFinished, Is.True, "the level has no outro to wait for");

            // This calls the click listeners of the first Button under the screen directly,
            // without going through input events.
            scene.GetComponentInChildren<Button>().onClick.Invoke();
            Engine.Step(3);
            Assert.That(closes, Is.EqualTo(1));
            Assert.That(scene == null, Is.True, "the screen goes once the player continues");
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Playing"));
        }
    }
}
