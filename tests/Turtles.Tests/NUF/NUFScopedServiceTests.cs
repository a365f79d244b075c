/*
 * Runs the new-user-flow service against four probe states with chosen priorities and start
 * conditions, recording each start in a shared static list. The test starts the engine itself and
 * steps once for the first starts. It then completes one state by force and restarts the locator
 * to check that the completion is saved and changes which states start. Lower Priority values
 * start first, as the B-then-A and C-then-A orders show.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Data;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.NUF
{
    // New-user-flow states for the tests, found by NUFScopedService like the game's own. Each
    // records its start in NUFScopedServiceTests.Started.
    public abstract class NufProbe : NUFState
    {
        protected NufProbe(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }
        public override bool CanSetStartable => true;
        public override void Start()
        {
            base.Start();
            NUFScopedServiceTests.Started.Add(StateType);
        }
    }

    public class NufProbeA : NufProbe
    {
        public NufProbeA(LocalDataManager l, NUFScopedService s) : base(l, s) { }
        public override string StateType => "TEST_NUF_A";
        public override int Priority => 5;
    }

    public class NufProbeB : NufProbe
    {
        public NufProbeB(LocalDataManager l, NUFScopedService s) : base(l, s) { }
        public override string StateType => "TEST_NUF_B";
        public override int Priority => 1;
    }

    // First in priority, but it waits for B to be completed.
    public class NufProbeC : NufProbe
    {
        public NufProbeC(LocalDataManager l, NUFScopedService s) : base(l, s) { }
        public override string StateType => "TEST_NUF_C";
        public override int Priority => 0;
        public override bool CanStart => base.CanStart && nufService.HasNUFStateBeenCompleted("TEST_NUF_B");
    }

    public class NufProbeD : NufProbe
    {
        public NufProbeD(LocalDataManager l, NUFScopedService s) : base(l, s) { }
        public override string StateType => "TEST_NUF_D";
        /// <summary>
        /// D can never start, and the expected lists below confirm this by never naming it.
        /// </summary>
        public override bool CanStart => false;
    }

    /// <summary>
    /// The new-user flow starts its startable states and keeps their completion.
    /// </summary>
    public class NUFScopedServiceTests : EngineFixture
    {
        /// <summary>
        /// The list is static so the probes, built by the service and not by the test, can reach
        /// it, and SetUp clears it because it outlives each test.
        /// </summary>
        internal static readonly List<string> Started = new List<string>();

        /// <summary>
        /// With play mode not started, the test calls Engine.Start itself and can check the frame
        /// before any state starts.
        /// </summary>
        protected override bool StartsInPlayMode => false;

        [SetUp]
        public void SetUp()
        {
            Started.Clear();
        }

        private static List<string> ProbesStarted()
        {
            return Started.FindAll(s => s.StartsWith("TEST_NUF_"));
        }

        [Test]
        public void StartsStartableStatesByPriority_AndACompletedStateStaysCompletedAfterARestart()
        {
            Engine.Start();
            var nuf = GlobalServiceLocator.Instance.Get<NUFScopedService>();
            Assert.That(ProbesStarted(), Is.Empty, "states start one frame after the service");

            Engine.Step();
            // B (priority 1) starts before A (priority 5), while C (priority 0) is held back
            // because B is not completed yet.
            Assert.That(ProbesStarted(), Is.EqualTo(new[] { "TEST_NUF_B", "TEST_NUF_A" }));

            nuf.GetState("TEST_NUF_B").ForceCompletion();
            Assert.That(ProbesStarted(), Is.EqualTo(new[] { "TEST_NUF_B", "TEST_NUF_A", "TEST_NUF_C" }), "completing B lets C start at once");
            Assert.That(nuf.IsRunningState("TEST_NUF_B"), Is.False);
            Engine.Step(2);
            Assert.That(ProbesStarted(), Has.Count.EqualTo(3), "running states are not started again");

            DisposeLocator();
            Started.Clear();
            var next = GlobalServiceLocator.Instance.Get<NUFScopedService>();
            Engine.Step();

            Assert.That(next, Is.Not.SameAs(nuf));
            // Completion is kept as a bool under the state type in the NUFData packet.
            Assert.That(GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("NUFData").GetBool("TEST_NUF_B"), Is.True);
            Assert.That(next.HasNUFStateBeenCompleted("TEST_NUF_B"), Is.True);
            // After the restart B counts as completed and is not started, so C (0) now comes
            // before A (5).
            Assert.That(ProbesStarted(), Is.EqualTo(new[] { "TEST_NUF_C", "TEST_NUF_A" }));
        }
    }
}
