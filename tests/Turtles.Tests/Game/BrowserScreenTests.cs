/*
 * Runs a main flow of three states: a redeem event raised on GlobalEvents moves Hub to Website,
 * whose analytics action and spawned browser screen open the web view, and a layer
 * PressedStickersButtonEvent from that screen moves on to Stickers. The test captures the game's
 * log and the ADBMobile calls from the redeem on. It then clicks the screen's privacy, back and
 * quit buttons and checks each step through the flow state, WebdataService, button
 * interactability, the logged page loads and the tracked actions.
 */
using System.IO;
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;
using static Turtles.Tests.Game.CouponTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The rewards website in the in-app browser. Redeeming a coupon opens the browser
    /// screen on the web view; its privacy button shows the local privacy page there, back and
    /// forward follow the view's history, and quitting clears the view and returns to the
    /// stickers. Opening and closing are reported to analytics.
    /// </summary>
    internal class BrowserScreenTests : EngineFixture
    {
        [Test]
        public void RedeemingOpensTheBrowser_ItsPrivacyButtonShowsTheLocalPage_AndQuitReturnsToTheStickers()
        {
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub")
                .State("Website", FlowTestData.Action<AnalyticsMicrositeFlowstateAction>("{}"), Spawn(BrowserScreenGuid))
                .State("Stickers")
                .Link("Hub", "Website", FlowTestData.OnGlobalEvent<RedeemCouponEvent>())
                .Link("Website", "Stickers", OnLayerEvent<PressedStickersButtonEvent>())
                .Build());
            // Created after the flow has started, so it records only the messages from the redeem
            // onward.
            using var log = new Log();
            int before = ADBMobile.Calls.Count;
            // A redeem button selects its coupon and asks for the website.
            Coupons.SelectCoupon(ChallengeCoupon);
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new RedeemCouponEvent());
            Engine.Step(3);

            var webdata = GlobalServiceLocator.Instance.Get<WebdataService>();
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Website"));
            Assert.That(webdata.IsBrowserOpen, Is.True);
            Assert.That(Find<Transform>("BrowserScreen(Clone)").Find("Popup").gameObject.activeSelf, Is.False, "online: no error pop-up");

            Click(Find<Button>("BrowserScreen(Clone)/PrivacyPolicyButton"));
            Engine.Step(2);
            // The page is expected as a file URL built from DataFolder and PrivacyScreen.PRIVACY.
            Assert.That(log.Messages, Has.Member("Loaded file://" + Path.Combine(DataFolder, PrivacyScreen.PRIVACY)));
            var back = Find<Button>("BrowserScreen(Clone)/BackButton");
            var forward = Find<Button>("BrowserScreen(Clone)/ForwardButton");
            Assert.That(new[] { back.interactable, forward.interactable }, Is.EqualTo(new[] { false, false }), "one page, no history");
            // Loading the same page a second time gives the view a history of two entries, so the
            // back click that follows lands on the first entry and leaves forward enabled.
            Click(Find<Button>("BrowserScreen(Clone)/PrivacyPolicyButton"));
            Engine.Step(2);
            Click(back);
            Engine.Step(2);
            Assert.That(new[] { back.interactable, forward.interactable }, Is.EqualTo(new[] { false, true }), "back on the first page");

            Click(Find<Button>("BrowserScreen(Clone)/QuitButton"));
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Stickers"));
            Assert.That(GameObject.Find("BrowserScreen(Clone)"), Is.Null);
            Assert.That(webdata.IsBrowserOpen, Is.False);
            Assert.That(log.Messages, Has.Member("Loaded about:blank"), "closing clears the page from the hidden view");
            // Is.EquivalentTo ignores order and checks only the three calls made since the redeem;
            // each carries HasCodeSelected=yes, with a coupon selected before the redeem.
            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Is.EquivalentTo(new[]
            {
                "TrackAction WebsiteBumperOpened {HasCodeSelected=yes}",
                "TrackAction WebsiteOpened {HasCodeSelected=yes}",
                "TrackAction WebsiteClosed {HasCodeSelected=yes, TimeSpendInBrowser=0}"
            }));
        }
    }
}
