using System.IO;
using NUnit.Framework;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Turtles.Tests.Flow;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The legal screen. Its pages are copied from StreamingAssets to the persistent
    /// folder and opened in the web view as file:// URLs, one per tab; accepting leaves the screen
    /// and clears the web view.
    /// </summary>
    internal class PrivacyScreenTests : EngineFixture
    {
        [Test]
        public void TabsOpenTheirCopiedPage_AndAcceptingLeavesTheScreen()
        {
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("Legal", Spawn(PrivacyScreenGuid))
                .State("Home")
                .Link("Legal", "Home", OnLayerEvent<AcceptedLegalEvent>())
                .Build();
            // The log is created before the flow starts, so the page loaded for the default tab is
            // captured.
            using var log = new Log();
            FlowLayerStack stack = StartMainFlow(flow);
            Engine.Step(2);

            string privacy = Path.Combine(DataFolder, PrivacyScreen.PRIVACY);
            // Comparing the text of both files checks the copy itself, not just that a file exists
            // at the destination.
            Assert.That(File.ReadAllText(privacy), Is.EqualTo(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, PrivacyScreen.PRIVACY))));
            Assert.That(log.Messages, Has.Member("Loaded file://" + privacy), "the privacy tab is selected at start");

            Click(Find<Toggle>("PrivacyScreen(Clone)/Tabs/EndUser"));
            Engine.Step(2);
            Assert.That(log.Messages, Has.Member("Loaded file://" + Path.Combine(DataFolder, PrivacyScreen.END_USER)));
            Assert.That(Find<Animator>("PrivacyScreen(Clone)/Tabs/EndUser").GetBool(Animator.StringToHash("Selected")), Is.True);

            // Three frames let the accept move the flow to Home, remove the screen and close the
            // browser.
            Click(Find<Button>("PrivacyScreen(Clone)/AcceptButton"));
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Home"));
            Assert.That(GameObject.Find("PrivacyScreen(Clone)"), Is.Null);
            Assert.That(GlobalServiceLocator.Instance.Get<WebdataService>().IsBrowserOpen, Is.False);
            Assert.That(log.Messages, Has.Member("Loaded about:blank"), "closing clears the page from the hidden view");
        }
    }
}
