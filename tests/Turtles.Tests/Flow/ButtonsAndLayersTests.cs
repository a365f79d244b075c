/*
 * Checks the input handover between a core layer and a popup layer pushed on top of it. The core
 * flow's Home state pushes the test-built popup flow. The popup's Shown state spawns a screen with
 * a close button. Clicking it raises the event that moves the popup to its closing state, which
 * ends the layer. The test then expects the popup's screen gone and the core layer's back-button
 * action interactive again.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Turtles.Tests.Flow
{
    /// <summary>
    /// A pushed child layer blocks the input of the layer under it; the button on its
    /// screen sends a FlowEvent that a FlowEventRule waits for, and CloseLayerAction closes the
    /// layer and gives the input back.
    /// </summary>
    public class ButtonsAndLayersTests : EngineFixture
    {
        /// <summary>
        /// Edit mode at first, so the static popup flow is in place before Engine.Start lets the
        /// Home state push it.
        /// </summary>
        protected override bool StartsInPlayMode => false;

        private static void Click(Button button)
        {
            // Raises the click handler directly on the button's GameObject, with no pointer
            // raycast or real input.
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        [Test]
        public void PopupButtonClosesItsLayer_AndTheLayerUnderGetsItsInputBack()
        {
            // PushBuiltFlowAction reads this static field when it runs, so it must be set before
            // the engine starts the core flow.
            FlowTestData.PushBuiltFlowAction.Flow = FlowTestData.PopupFlow("PopupFlow");
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("Home", new BackButtonNavigationAction(), new FlowTestData.PushBuiltFlowAction())
                .Build();
            Engine.Start();
            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;
            Engine.Step(2);

            LayerActivator core = stack.Activator;
            // BackButtonNavigationAction was the first action given to Home, so it sits at index
            // zero.
            var backButton = (BackButtonNavigationAction)new List<StateAction>(((RunTimeState)core.CurrentState).GetOrCreateActions(null))[0];
            LayerActivator popup = core.TopLayer;
            Assert.That(popup.Name, Is.EqualTo("PopupFlow"));
            Assert.That(popup.CurrentState.Name, Is.EqualTo("Shown"));
            // The one ButtonEventSender comes from the GoOnlinePopup prefab that the popup's Shown
            // state spawns.
            var sender = Object.FindObjectOfType<ButtonEventSender>();
            Button close = sender.GetComponent<Button>();
            Assert.That(close.interactable, Is.True, "the popup's own input is on");
            Assert.That(backButton.IsInteractive, Is.False, "the layer under the popup is blocked");

            Click(close);
            Engine.Step(2);

            Assert.That(popup.State, Is.EqualTo(LayerActivatorState.DEACTIVATED));
            Assert.That(core.TopLayer, Is.SameAs(core));
            // Unity's overloaded == treats a destroyed object as null, which a plain null check in
            // the constraint would not see.
            Assert.That(sender == null, Is.True, "the popup screen went with its state");
            Assert.That(backButton.IsInteractive, Is.True);
            Assert.That(core.CurrentState.Name, Is.EqualTo("Home"));
        }
    }
}
