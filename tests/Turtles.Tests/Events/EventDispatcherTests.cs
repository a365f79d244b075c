/*
 * Tests of event dispatch. GlobalEvents delivers an event only to listeners of its exact runtime
 * type and to any-event listeners, and never to base-class or interface listeners. A dispatch uses
 * the listener list as it stood before it began, except that listeners removed meanwhile are
 * skipped. EventRemapper raises events only on itself until ForwardFilteredEvents sends the mapped
 * ones to the global bus, each event once.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Events
{
    public class EventDispatcherTests : EngineFixture
    {
        /// <summary>
        /// BaseTestEvent and the IEvent subscription test that subscribing to a supertype catches
        /// nothing; StartedEvent and FinishedEvent are the concrete types actually sent.
        /// </summary>
        public abstract class BaseTestEvent : IEvent { }
        public class StartedEvent : BaseTestEvent { }
        public class FinishedEvent : BaseTestEvent { }
        /// <summary>
        /// Only the destination of the FinishedEvent mapping; it is never invoked directly.
        /// </summary>
        public class RenamedEvent : IEvent { }
        /// <summary>
        /// Left out of the map, so it must stay local.
        /// </summary>
        public class LocalOnlyEvent : IEvent { }

        [Test]
        public void GlobalEvents_ReachOnlyTheListenersOfTheEventsRuntimeType()
        {
            var globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var calls = new List<string>();
            globalEvents.Subscribe<StartedEvent>(e => calls.Add("started"));
            globalEvents.SubscribeToType(typeof(FinishedEvent), () => calls.Add("finished"));
            globalEvents.Subscribe<BaseTestEvent>(e => calls.Add("base"));
            globalEvents.Subscribe<IEvent>(e => calls.Add("interface"));
            globalEvents.SubscribeToAnyEvent(e => calls.Add("any " + e.GetType().Name));

            // Sent as IEvent, as the flow actions do; the runtime type decides who hears it.
            globalEvents.Invoke((IEvent)new StartedEvent());
            // The overload taking an explicit Type reaches the same listeners as the generic one.
            globalEvents.Invoke(typeof(FinishedEvent), new FinishedEvent());

            // For each event, the typed listener runs before the any-event listener, and "base"
            // and "interface" never appear.
            Assert.That(calls, Is.EqualTo(new[] { "started", "any StartedEvent", "finished", "any FinishedEvent" }));
            // The locator hands back one shared GlobalEvents, so listeners added here see later
            // global events.
            Assert.That(GlobalServiceLocator.Instance.Get<GlobalEvents>(), Is.SameAs(globalEvents));
        }

        [Test]
        public void ListenersChangedDuringADispatch_RemovedOnesAreSkipped_AddedOnesWaitForTheNext()
        {
            var dispatcher = new EventDispatcher("test");
            var calls = new List<string>();
            Action<StartedEvent> second = e => calls.Add("second");
            Action<StartedEvent> added = e => calls.Add("added");
            // The first listener changes the list mid-dispatch: it removes the second and adds a
            // third.
            dispatcher.Subscribe<StartedEvent>(e =>
            {
                calls.Add("first");
                dispatcher.Unsubscribe(second);
                dispatcher.Subscribe(added);
            });
            dispatcher.Subscribe(second);

            dispatcher.Invoke(new StartedEvent());
            // The second was removed before its turn and is skipped, and the newly added one does
            // not run in this dispatch.
            Assert.That(calls, Is.EqualTo(new[] { "first" }));

            calls.Clear();
            dispatcher.Invoke(new StartedEvent());
            // By now the list is first then added, and the second stays gone.
            Assert.That(calls, Is.EqualTo(new[] { "first", "added" }));
        }

        [Test]
        public void EventRemapper_KeepsEventsLocal_AndForwardsTheMappedOnesOnce()
        {
            var globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var remapper = new EventRemapper("Layer: test", globalEvents);
            var local = new List<object>();
            var forwarded = new List<object>();
            remapper.SubscribeToAnyEvent(local.Add);
            globalEvents.SubscribeToAnyEvent(forwarded.Add);

            var started = new StartedEvent();
            remapper.Invoke(started);
            remapper.Invoke(new LocalOnlyEvent());
            remapper.Invoke(new FinishedEvent());
            Assert.That(local, Has.Count.EqualTo(3));
            // Invoking on the remapper alone sends nothing to GlobalEvents.
            Assert.That(forwarded, Is.Empty);

            // As a CloseLayerAndPassEventsAction asset holds its map: StartedEvent passes as it
            // is, FinishedEvent passes as a RenamedEvent, LocalOnlyEvent is not listed.
            var map = new TypeMap();
            Assert.That(map.HasAnyMapping(), Is.False);
            // An empty destination forwards the event unchanged, and a full type name forwards a
            // new instance of that type.
            JsonUtility.FromJsonOverwrite("{\"mappings\":[" +
                "{\"source\":\"" + typeof(StartedEvent).FullName + "\",\"destination\":\"\"}," +
                "{\"source\":\"" + typeof(FinishedEvent).FullName + "\",\"destination\":\"" + typeof(RenamedEvent).FullName + "\"}]}", map);
            Assert.That(map.HasAnyMapping(), Is.True);

            remapper.ForwardFilteredEvents(map);
            Assert.That(forwarded, Has.Count.EqualTo(2));
            // Forwarded unchanged, the very same instance arrives, in the order it was raised.
            Assert.That(forwarded[0], Is.SameAs(started));
            Assert.That(forwarded[1], Is.TypeOf<RenamedEvent>());
            Assert.That(local, Has.Count.EqualTo(3), "forwarding does not raise the events locally again");

            // The queued events were used up by the first forward, so nothing is left to send.
            remapper.ForwardFilteredEvents(map);
            Assert.That(forwarded, Has.Count.EqualTo(2), "forwarded events are not sent twice");
        }
    }
}
