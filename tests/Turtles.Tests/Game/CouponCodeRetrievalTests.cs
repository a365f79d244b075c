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
    /// Coupon codes. The sticker that fills a sheet asks the web API for its code, and a
    /// flow state retries every five seconds, while no award is shown, for full sheets still
    /// without one. The web API's credentials come from the hidden API_DATA, which is not
    /// shipped: the service resolves to null, so each request stops where it would be sent.
    /// </summary>
    internal class CouponCodeRetrievalTests : EngineFixture
    {
        [Test]
        public void TheLastStickerAsksForACode_AndFullSheetsWithoutOneAreRetriedWhileNoAwardIsShown()
        {
            // An earlier session left a sheet one sticker short and a won set's sticker to claim.
            for (int i = 0; i < 15; i++) ChallengeCoupon.UnlockSnippet(i);
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CompletedLevelsEvent(false));
            DisposeLocator();

            using var log = new Log();
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub", FlowTestData.Action<ShowBuiltCouponRewardAction>("{}"), FlowTestData.Action<AutomatedRetryCouponsAction>("{}"))
                .State("CodeReceived")
                .Link("Hub", "CodeReceived", FlowTestData.Rule<RetryCouponCodeSucceededRule>("{}"))
                .Build());
            Engine.Step(6 * 60);

            Assert.That(GlobalServiceLocator.Instance.Get<WebAPIService>(), Is.Null, "API_DATA is not shipped");
            CouponData full = Coupons.CompletedCoupons.Single();
            Assert.That(full.StillRequiringCode, Is.True);
            Assert.That(ChallengeCoupon, Is.Not.SameAs(full));
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.Zero, "the next sheet starts before the code comes");
            Assert.That(Find<Animator>("CouponSnippetPuzzleScreen(Clone)").GetBool(Animator.StringToHash("Loading")), Is.True);
            Assert.That(Requests(log, "CouponSnippetPuzzleScreen.Start"), Is.EqualTo(1));
            Assert.That(Requests(log, "CouponData.RetryGettingCode"), Is.Zero, "no retry while the award is shown");
            Assert.That(ADBMobile.Calls.Select(c => c.ToString()), Has.Member("TrackAction StickerSheetCompleted"), "the last sticker has landed");

            Click(Find<Button>("CouponSnippetPuzzleScreen(Clone)/CloseButton"));
            Engine.Step(5 * 60);
            Assert.That(Requests(log, "CouponData.RetryGettingCode"), Is.EqualTo(1));
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Hub"), "no code came");

            CouponData next = ChallengeCoupon;
            DisposeLocator();
            Assert.That(ChallengeCoupon.Guid, Is.EqualTo(next.Guid), "the next sheet stays the challenge's after a restart");
        }

        /// <summary>
        /// Requests made from that method, each stopping where the missing web API is called.
        /// </summary>
        private static int Requests(Log log, string method)
        {
            return log.Messages.Count(m => m.Contains("NullReferenceException") && m.Contains("at Turtles." + method + "("));
        }
    }
}
