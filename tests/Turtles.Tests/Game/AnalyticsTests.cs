using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Turtles.Tests.Flow;
using UnityEngine;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Adobe analytics. The first scene's InitializingApplication starts lifecycle
    /// collection, opts in and tracks the session start, pauses collection while the app is in
    /// the background; a flow state's analytics action tracks that state.
    /// </summary>
    internal class AnalyticsTests : EngineFixture
    {
        [Test]
        public void TheAppStartsASessionAndPausesItInTheBackground_AndAStateIsTrackedWhenEntered()
        {
            int before = ADBMobile.Calls.Count;
            new GameObject("InitializingApplication").AddComponent<InitializingApplication>();
            Engine.Step();
            Engine.SetApplicationPause(true);
            Engine.SetApplicationPause(false);

            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Is.EqualTo(new[]
            {
                "SetContext", "CollectLifecycleData {launch.data=added}", "SetDebugLogging True",
                "SetPrivacyStatus MOBILE_PRIVACY_STATUS_OPT_IN", "TrackAction SessionStart",
                "PauseCollectingLifecycleData", "CollectLifecycleData"
            }));
            Assert.That(Application.targetFrameRate, Is.EqualTo(60));
            Assert.That(Screen.sleepTimeout, Is.EqualTo(SleepTimeout.NeverSleep));

            before = ADBMobile.Calls.Count;
            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Settings", FlowTestData.Action<AnalyticsSendStateActions>("{\"stateName\":\"SettingsScreen\"}")).Build());
            Engine.Step();
            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Has.Member("TrackState SettingsScreen"));
        }
    }
}
