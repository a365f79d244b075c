using System.Linq;
using NUnit.Framework;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Upsight. The service starts the SDK at bootstrap; a state records the app start
    /// after its delay and a resume each time the app comes back; the "more" button records its
    /// milestone. Each milestone prepares the billboard of the same scope.
    /// </summary>
    internal class UpsightTests : EngineFixture
    {
        [Test]
        public void StartResumeAndTheMoreButton_RecordTheirMilestoneAndPrepareItsBillboard()
        {
            int before = Upsight.Calls.Count;
            StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Home",
                    FlowTestData.Action<RecordUpsightMilestoneAction>("{\"scope\":\"app_start\",\"delay\":1}"),
                    FlowTestData.Action<RecordUpsightMilestoneUponResumeAction>("{\"scope\":\"app_resume\"}"),
                    Spawn(SettingsScreenGuid))
                .Build());
            Engine.Step(30);
            Assert.That(Upsight.Calls.Skip(before).Select(c => c.ToString()), Is.EqualTo(new[] { "init", "setLoggerLevel Debug" }));

            Engine.Step(40);
            Engine.SetApplicationFocus(false);
            Engine.Step();
            Engine.SetApplicationFocus(true);
            Engine.Step();
            Click(Find<Button>("SettingsScreen(Clone)/MoreButton"));

            Assert.That(Upsight.Calls.Skip(before + 2).Select(c => c.ToString()), Is.EqualTo(new[]
            {
                "recordMilestoneEvent app_start", "prepareBillboard app_start",
                "recordMilestoneEvent app_resume", "prepareBillboard app_resume",
                "recordMilestoneEvent more_nick_click", "prepareBillboard more_nick_click"
            }));
        }
    }
}
