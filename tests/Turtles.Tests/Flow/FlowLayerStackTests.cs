/*
 * Checks how a FlowLayerStack steps a test-built flow. It starts at the entry state, follows the
 * first outgoing link whose rules hold, and reports each state entered and exited on GlobalEvents.
 * The second test shows that an action still starting or stopping holds the layer mid-transition.
 * The entered and exited lists record state names from the global event subscriptions. A
 * first-action helper reads the running state's actions so their lifecycle states can be checked.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Telrotra.UtilsTests.NodeRuntime;
using UnityEngine;

namespace Turtles.Tests.Flow
{
    /// <summary>
    /// A FlowLayerStack runs its flow from the entry point, state by state, and reports
    /// every state entered and left on GlobalEvents.
    /// </summary>
    public class FlowLayerStackTests : EngineFixture
    {
        /// <summary>
        /// The names of entered states, in order. A null state is recorded as "&lt;null&gt;".
        /// </summary>
        private readonly List<string> entered = new List<string>();
        private readonly List<string> exited = new List<string>();

        protected override bool StartsInPlayMode => false;

        /// <summary>
        /// NUnit runs the base class SetUp first and reuses one fixture instance for every test, so
        /// these instance lists must be emptied here.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            entered.Clear();
            exited.Clear();
        }

        /// <summary>
        /// Subscribes after Engine.Start, since the locator and its GlobalEvents exist only from
        /// then, and before the stack is created, so the first entry is recorded.
        /// </summary>
        private FlowLayerStack StartStack(StateMachineData flow)
        {
            Engine.Start();
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            events.Subscribe<OnStateEnteredEvent>(e => entered.Add(e.State == null ? "<null>" : e.State.Name));
            events.Subscribe<OnStateExitedEvent>(e => exited.Add(e.State == null ? "<null>" : e.State.Name));

            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;
            return stack;
        }

        /// <summary>
        /// The first action of the layer's current state.
        /// </summary>
        private static StateAction FirstAction(LayerActivator layer)
        {
            // The current state is cast to RunTimeState to reach its action instances.
            return new List<StateAction>(((RunTimeState)layer.CurrentState).GetOrCreateActions(null))[0];
        }

        [Test]
        public void RunsStatesAlongTheFirstHoldingLink_AndReportsEachOnGlobalEvents()
        {
            // A's link to C is added first, so links are tried in that order. The test expects B,
            // because only the A-to-B rule holds within those steps.
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("A", new MockAction())
                .State("B", new MockAction())
                .State("C")
                .Link("A", "C", FlowTestData.Rule(new MockRule(1000)))
                .Link("A", "B", FlowTestData.Rule(new MockRule(2)))
                .Build();
            FlowLayerStack stack = StartStack(flow);

            Engine.Step();
            LayerActivator layer = stack.Activator;
            Assert.That(layer.CurrentState.Name, Is.EqualTo("A"));
            StateAction a = FirstAction(layer);
            Assert.That(entered, Is.EqualTo(new[] { "A" }));

            Engine.Step(3);
            Assert.That(layer.CurrentState.Name, Is.EqualTo("B"), "the first link whose rules hold is followed");
            // Leaving A stops its action before B is entered.
            Assert.That(a.State, Is.EqualTo(StateAction.StateActionState.STOPPED));
            Engine.Step();
            Assert.That(FirstAction(layer).State, Is.EqualTo(StateAction.StateActionState.RUNNING), "updated each frame once started");
            Assert.That(entered, Is.EqualTo(new[] { "A", "B" }));
            Assert.That(exited, Is.EqualTo(new[] { "A" }));

            // Destroying the stack's GameObject closes its layer, which reports the running state
            // B as exited, and only once.
            Object.Destroy(stack.gameObject);
            Engine.Step();
            Assert.That(layer.State, Is.EqualTo(LayerActivatorState.DEACTIVATED));
            Assert.That(exited, Is.EqualTo(new[] { "A", "B" }), "closing the layer reports the running state left, once");
        }

        [Test]
        public void AnActionBlockingStartOrStop_HoldsTheFlowInItsTransition()
        {
            // As the assertions below show, these MockAction flags leave A's action stuck in
            // STOPPING and B's in STARTING. Each blocking case is checked on its own stack.
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("A", new MockAction(false, true))
                .State("B", new MockAction(true, false))
                .State("C")
                .Link("A", "B")
                .Link("B", "C")
                .Build();
            FlowLayerStack stack = StartStack(flow);
            Engine.Step(3);

            LayerActivator layer = stack.Activator;
            Assert.That(layer.CurrentState.Name, Is.EqualTo("A"), "B waits for A's action to stop");
            Assert.That(FirstAction(layer).State, Is.EqualTo(StateAction.StateActionState.STOPPING));
            Assert.That(layer.State, Is.EqualTo(LayerActivatorState.TRANSITIONING_STATE_OUT));
            Assert.That(exited, Is.Empty);

            // The first stack never gets past A, so a second flow that starts at B tests the
            // start-side block.
            flow = FlowTestData.Flow("CoreFlow")
                .State("B", new MockAction(true, false))
                .State("C")
                .Link("B", "C")
                .Build();
            // The first stack still reports into the same lists, so entered is cleared to count
            // only what the new stack enters.
            entered.Clear();
            stack = new GameObject("Other").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;
            Engine.Step(3);

            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("B"), "a link is not followed while B starts");
            Assert.That(FirstAction(stack.Activator).State, Is.EqualTo(StateAction.StateActionState.STARTING));
            Assert.That(entered, Is.Empty, "B is not entered until its actions have started");
        }
    }
}
