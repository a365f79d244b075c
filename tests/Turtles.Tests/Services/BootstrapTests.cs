/*
 * Checks that starting play mode creates each IBootstrapService once, in descending priority
 * order, and that edit mode creates none. It also checks that CoroutineService and
 * UnityCallbackService advance with engine frames. Each probe adds its name to the static
 * StartOrder list from its constructor, so the list order is the order of creation. Tests that
 * need play mode call Engine.Start themselves.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Services
{
    // Test-only bootstrap services, found by reflection like the game's own. Each records its
    // start in BootstrapTests.StartOrder.
    //
    // GlobalServiceLocator also resolves the IBootstrapService interface itself in the priority 0
    // group, and the locator forwards that interface to the last concrete implementer it binds
    // (types are ordered by full name). The highest priority probe is therefore named last, so
    // that resolution never starts a lower priority probe early.

    [Bootstrap(-3)]
    public class BootstrapProbeA : IBootstrapService
    {
        /// <summary>
        /// Construction is the only observable event, so being created counts as being started.
        /// </summary>
        public BootstrapProbeA() { BootstrapTests.StartOrder.Add(nameof(BootstrapProbeA)); }
    }

    // No attribute: counts as priority 0.
    public class BootstrapProbeB : IBootstrapService
    {
        public BootstrapProbeB() { BootstrapTests.StartOrder.Add(nameof(BootstrapProbeB)); }
    }

    /// <summary>
    /// The priority is set through the named Priority property instead of the positional argument,
    /// so both attribute forms are exercised. At 5 it is the highest of the three probes, so C must
    /// start first.
    /// </summary>
    [Bootstrap(Priority = 5)]
    public class BootstrapProbeC : IBootstrapService
    {
        public BootstrapProbeC() { BootstrapTests.StartOrder.Add(nameof(BootstrapProbeC)); }
    }

    public class BootstrapTests : EngineFixture
    {
        /// <summary>
        /// Static because the locator creates the probes and they can reach no test instance. It is
        /// shared across tests, so SetUp empties it each time.
        /// </summary>
        internal static readonly List<string> StartOrder = new List<string>();

        /// <summary>
        /// Left in edit mode so that EditMode_StartsNoBootstrapService sees Application.isPlaying
        /// false.
        /// </summary>
        protected override bool StartsInPlayMode => false;

        [SetUp]
        public void SetUp()
        {
            StartOrder.Clear();
        }

        [Test]
        public void PlayMode_StartsEveryBootstrapServiceOnce_HighestPriorityFirst()
        {
            Engine.Start();

            GlobalServiceLocator locator = GlobalServiceLocator.Instance;

            // Expected order: C (priority 5), then B (0, no attribute), then A (-3), highest
            // first.
            Assert.That(StartOrder, Is.EqualTo(new[] { nameof(BootstrapProbeC), nameof(BootstrapProbeB), nameof(BootstrapProbeA) }));

            // Reaching the locator again, or asking for a started service, starts nothing more.
            Assert.That(GlobalServiceLocator.Instance, Is.SameAs(locator));
            // Both probes already exist, so Get must hand back the existing instances. The count
            // staying at 3 shows that no constructor ran again.
            locator.Get<BootstrapProbeA>();
            locator.Get<BootstrapProbeC>();
            Assert.That(StartOrder, Has.Count.EqualTo(3));
        }

        [Test]
        public void EditMode_StartsNoBootstrapService()
        {
            Assert.That(Application.isPlaying, Is.False);

            // Reaching the locator outside play mode creates it but must construct no probe.
            GlobalServiceLocator locator = GlobalServiceLocator.Instance;

            Assert.That(locator, Is.Not.Null);
            Assert.That(StartOrder, Is.Empty);
        }

        [Test]
        public void CoroutineService_RunsAcrossFrames_UntilItsContextIsStopped()
        {
            Engine.Start();
            var coroutines = GlobalServiceLocator.Instance.Get<CoroutineService>();
            Assert.That(GlobalServiceLocator.Instance.Get<ICoroutineService>(), Is.SameAs(coroutines));

            int ticks = 0;
            IEnumerator Count()
            {
                while (true)
                {
                    ticks++;
                    yield return null;
                }
            }

            var context = new object();
            coroutines.StartCoroutine(Count(), context, "counter");
            Assert.That(ticks, Is.EqualTo(1), "the first step runs at once");
            Assert.That(coroutines.HasContext(context), Is.True);

            // Three frames, one step each: 1 + 3 = 4.
            Engine.Step(3);
            Assert.That(ticks, Is.EqualTo(4), "one step per frame");

            coroutines.StopContext(context);
            Assert.That(coroutines.HasContext(context), Is.False);
            // ticks staying at 4 after more frames shows the stopped coroutine is never advanced
            // again.
            Engine.Step(3);
            Assert.That(ticks, Is.EqualTo(4));
        }

        [Test]
        public void CoroutineService_StopContextFromInside_AndEndedContextsAreForgotten()
        {
            Engine.Start();
            var coroutines = GlobalServiceLocator.Instance.Get<CoroutineService>();

            var selfStopping = new object();
            var steps = new List<string>();
            IEnumerator StopsItself()
            {
                // The first step, run at start, ends here. The first frame then runs from here to
                // the next yield.
                yield return null;
                steps.Add("before stop");
                // The coroutine stops its own context in the middle of a step. The statements up
                // to the next yield still run, but the enumerator is not resumed afterwards.
                coroutines.StopContext(selfStopping);
                steps.Add("rest of the step");
                yield return null;
                steps.Add("never");
            }

            var finishing = new object();
            IEnumerator Finishes()
            {
                // Ends on its own after one frame with no StopContext call, to show that a
                // finished coroutine's context is dropped.
                yield return null;
            }

            coroutines.StartCoroutine(StopsItself(), selfStopping);
            coroutines.StartCoroutine(Finishes(), finishing);
            // Both coroutines are done within the first frame, so three frames leave a margin.
            Engine.Step(3);

            Assert.That(steps, Is.EqualTo(new[] { "before stop", "rest of the step" }));
            Assert.That(coroutines.HasContext(selfStopping), Is.False);
            Assert.That(coroutines.HasContext(finishing), Is.False);
        }

        [Test]
        public void UnityCallbackService_RaisesUpdateEventOncePerFrame()
        {
            Engine.Start();
            var callbacks = GlobalServiceLocator.Instance.Get<UnityCallbackService>();
            Assert.That(GlobalServiceLocator.Instance.Get<ICallbackService>(), Is.SameAs(callbacks));

            int updates = 0;
            // Subscribed after Engine.Start, so only the three stepped frames are counted.
            callbacks.UpdateEvent += () => updates++;
            Engine.Step(3);

            Assert.That(updates, Is.EqualTo(3));
        }
    }
}
