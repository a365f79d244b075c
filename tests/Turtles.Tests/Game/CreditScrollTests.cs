/*
 * Drives a two-state core flow from the settings screen into the credits, then checks that the
 * credits content rises at about 100 units per 60 engine steps and keeps the Credits state. After
 * 1,200 more steps the flow must be back in Settings with the credits screen destroyed. One audio
 * event, paired with the credits screen object, must have been raised.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The credits. The settings screen's credits button opens them; they scroll up and,
    /// after their time, close by their button's flow event, raised once.
    /// </summary>
    internal class CreditScrollTests : EngineFixture
    {
        [Test]
        public void CreditsScrollUp_AndCloseOnceAfterTheirTime()
        {
            // Settings goes to Credits on the screen's CreditsScreenEvent, and Credits returns to
            // Settings on CloseEvent, so the close event alone decides when the credits end.
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("Settings", Spawn(SettingsScreenGuid))
                .State("Credits", Spawn(CreditsScreenGuid))
                .Link("Settings", "Credits", OnLayerEvent<CreditsScreenEvent>())
                .Link("Credits", "Settings", OnLayerEvent<CloseEvent>())
                .Build();
            FlowLayerStack stack = StartMainFlow(flow);
            Engine.Step(2);
            // Steps are taken before the click so the settings screen is spawned and findable.
            Click(Find<Button>("SettingsScreen(Clone)/CreditsButton"));
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Credits"));

            var sounds = new List<string>();
            // Subscribing only after Credits is reached keeps the credits button's own click sound
            // out of the list. Each later audio event adds the name of its paired object.
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<AudioEvent>(e => sounds.Add(e.PairedGameObject.name));
            var content = Find<RectTransform>("CreditsScreen(Clone)/Content");
            // The start height is taken once the screen is open, so the 60 steps below measure
            // scrolling alone.
            float start = content.position.y;
            Engine.Step(60);
            // The assertion reads 60 steps as one second, so 100 ± 2 units of upward movement is
            // expected.
            Assert.That(content.position.y - start, Is.EqualTo(100f).Within(2f), "100 units a second");
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Credits"));

            // Twenty more seconds at that rate let the credits run out.
            Engine.Step(20 * 60);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Settings"));
            Assert.That(GameObject.Find("CreditsScreen(Clone)"), Is.Null);
            // Comparing with a one-element array proves the close was raised exactly once, not
            // merely at least once.
            Assert.That(sounds, Is.EqualTo(new[] { "CreditsScreen(Clone)" }), "the close is raised once, with its button's sound");
        }
    }
}
