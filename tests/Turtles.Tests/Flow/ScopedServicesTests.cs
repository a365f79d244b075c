/*
 * Checks that scoped services run only while the flow states that ask for them run. The two probe
 * services count their Start, Stop and Update calls, and the test reads them back from the global
 * locator. ScopedServiceAction starts each listed service once for a run of states that keep
 * listing it, and stops it when the flow reaches a state that drops it. A started IUpdatable
 * service is updated until it stops. InitializeServiceBehaviour starts the scoped services it
 * lists. A type name in the list that does not resolve does not stop the other services in the
 * same list or the next state's services from starting.
 */
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Flow
{
    // Scoped services for the tests, found by the service locator like the game's own.
    public class ScopedProbeA : IScopedService, IUpdatable
    {
        /// <summary>
        /// Counters the tests read. Updates only grows while the service is started and updated.
        /// </summary>
        public int Starts, Stops, Updates;
        public void Start() { Starts++; }
        public void Stop() { Stops++; }
        public void Update() { Updates++; }
    }

    public class ScopedProbeB : IScopedService
    {
        /// <summary>
        /// No Update counter: this probe is not IUpdatable.
        /// </summary>
        public int Starts, Stops;
        public void Start() { Starts++; }
        public void Stop() { Stops++; }
    }

    /// <summary>
    /// Scoped services run while the flow states asking for them run.
    /// </summary>
    public class ScopedServicesTests : EngineFixture
    {
        protected override bool StartsInPlayMode => false;

        private static StateAction ScopedServices(params string[] services)
        {
            // Builds the action's JSON with the type names as a string array. For example, "X" and
            // "Y" give "services":["X","Y"].
            return FlowTestData.Action<ScopedServiceAction>("{\"serviceSets\":[],\"services\":[\"" + string.Join("\",\"", services) + "\"]}");
        }

        private static FlowLayerStack StartCoreFlow(StateMachineData flow, out ScopedProbeA probeA, out ScopedProbeB probeB)
        {
            Engine.Start();
            // The probes are fetched from the locator so their counters can be read. The test
            // expects the flow's actions to start these same instances.
            probeA = GlobalServiceLocator.Instance.Get<ScopedProbeA>();
            probeB = GlobalServiceLocator.Instance.Get<ScopedProbeB>();
            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;
            // Two steps let the layer enter its first state and start that state's services.
            Engine.Step(2);
            return stack;
        }

        [Test]
        public void ScopedServiceAction_StartsEachServiceOnceForItsScope_AndStopsItWhenTheScopeEnds()
        {
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("A", ScopedServices(typeof(ScopedProbeA).FullName))
                .State("B", ScopedServices(typeof(ScopedProbeA).FullName, typeof(ScopedProbeB).FullName))
                .State("C")
                .Link("A", "B", FlowTestData.OnGlobalEvent<NextEvent>())
                .Link("B", "C", FlowTestData.OnGlobalEvent<NextEvent>())
                .Build();
            FlowLayerStack stack = StartCoreFlow(flow, out ScopedProbeA probeA, out ScopedProbeB probeB);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("A"));
            // A lists only ScopedProbeA, so ScopedProbeB has not started yet.
            Assert.That((probeA.Starts, probeB.Starts), Is.EqualTo((1, 0)));
            Assert.That(probeA.Updates, Is.GreaterThan(0), "a started service is injected into the layer and updated");

            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            events.Invoke(new NextEvent());
            Engine.Step();
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("B"));
            // B lists ScopedProbeA again, so its scope carries on: no second Start and no Stop.
            Assert.That((probeA.Starts, probeA.Stops), Is.EqualTo((1, 0)), "the scope goes on across B");
            Assert.That(probeB.Starts, Is.EqualTo(1));

            events.Invoke(new NextEvent());
            Engine.Step();
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("C"));
            // C lists no services, so both scopes end and each probe is stopped once.
            Assert.That((probeA.Stops, probeB.Stops), Is.EqualTo((1, 1)));
            int updates = probeA.Updates;
            Engine.Step(2);
            // Two more steps leave Updates unchanged, which shows the stopped service is no longer
            // updated.
            Assert.That(probeA.Updates, Is.EqualTo(updates), "a stopped service leaves the layer");
        }

        [Test]
        public void InitializeServiceBehaviour_StartsTheScopedServicesItLists()
        {
            Engine.Start();
            var host = new GameObject("Services");
            // The host is inactive while the component is added, so Unity delays its Awake until
            // the JSON fields below are set and the host is activated.
            host.SetActive(false);
            var behaviour = host.AddComponent<InitializeServiceBehaviour>();
            // Lists ScopedProbeB and SpawnService. Only ScopedProbeB's counter is checked.
            JsonUtility.FromJsonOverwrite("{\"services\":[{\"service\":\"" + typeof(ScopedProbeB).FullName + "\"},{\"service\":\"" + typeof(SpawnService).FullName + "\"}]}", behaviour);
            host.SetActive(true);
            Engine.Step();

            Assert.That(GlobalServiceLocator.Instance.Get<ScopedProbeB>().Starts, Is.EqualTo(1));
        }

        [Test]
        public void ScopedServiceAction_StartsTheNextStatesService_WhenAListedServiceDoesNotResolve()
        {
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("A", ScopedServices("Turtles.RemovedScopedService", typeof(ScopedProbeB).FullName))
                .State("B", ScopedServices(typeof(ScopedProbeA).FullName))
                .Link("A", "B", FlowTestData.OnGlobalEvent<NextEvent>())
                .Build();
            FlowLayerStack stack = StartCoreFlow(flow, out ScopedProbeA probeA, out ScopedProbeB probeB);
            Assert.That(probeB.Starts, Is.EqualTo(1));

            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new NextEvent());
            Engine.Step(2);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("B"));
            Assert.That(probeA.Starts, Is.EqualTo(1));
        }
    }
}
