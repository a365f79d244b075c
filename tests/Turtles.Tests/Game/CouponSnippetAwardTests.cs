using System;
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;
using static Turtles.Tests.Game.CouponTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Job 6: stickers. Winning a challenge set grants stickers, more the longer since the last
    /// reward; the award pop-up shows them and they are stuck into random empty cells of the
    /// 4x4 coupon sheet, then the award ends with the sheet's close button.
    /// </summary>
    internal class CouponSnippetAwardTests : EngineFixture
    {
        [Test]
        public void StickersLeftFromAnEarlierSession_AreStuckOnTheSheet_AndClosingEndsTheAward()
        {
            // An earlier session won a set five hours after the last reward, and was left before
            // the stickers were shown.
            CouponPacket.Set(CouponsService.LAST_SNIPPET_REWARD, DateTime.UtcNow.AddHours(-5).ToBinary().ToString());
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CompletedLevelsEvent(false));
            DisposeLocator();

            int before = ADBMobile.Calls.Count;
            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Hub", FlowTestData.Action<ShowBuiltCouponRewardAction>("{}")).Build());
            Engine.Step(60);

            Assert.That(Coupons.CouponAwardFlowHelper.CurrentState, Is.EqualTo(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon));
            Assert.That(Find<TMPro.TextMeshProUGUI>("CouponSnippetAwardScreen(Clone)/AwardedAmount").text, Is.EqualTo("x4"));
            Assert.That(GameObject.Find("CouponSnippetPuzzleScreen(Clone)/Grid").transform.childCount, Is.EqualTo(16));
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(4));
            Assert.That(Object.FindObjectsOfType<ParticlesLerpTowards>().Length, Is.EqualTo(4), "one sticker flies to each new cell");
            Assert.That(GlobalServiceLocator.Instance.Get<TurtleCurrencyService>().CouponPieces, Is.EqualTo(4));
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerProgressionService>().SnackParty.ClaimableRewardSnippetsAvailable, Is.Zero);
            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Has.Member("TrackAction StickersEarned {stickerAmount=4}"));

            Click(Find<Button>("CouponSnippetPuzzleScreen(Clone)/CloseButton"));
            Engine.Step(3);
            Assert.That(Coupons.CouponAwardFlowHelper.IsRunning, Is.False);
            Assert.That(Coupons.SelectedCoupon, Is.Null);
            Assert.That(GameObject.Find("CouponSnippetPuzzleScreen(Clone)"), Is.Null);
            Assert.That(GameObject.Find("CouponSnippetRewardFlow"), Is.Null, "the reward layer is gone");

            DisposeLocator();
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(4));
        }
    }
}
