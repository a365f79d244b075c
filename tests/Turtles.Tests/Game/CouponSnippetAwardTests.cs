/*
 * Checks the sticker award from the saved data on: a set won in an earlier session, stored as
 * claimable stickers, is moved onto the challenge coupon's sheet when a test-built reward flow
 * starts. Tests follow the pop-up's count, the flying stickers, the revealed cells, the close
 * button and a restart. Other tests check the grant's growth with the hours since the last reward,
 * a delayed code shown on a full sheet and leading to the website, and the challenge sheet's GUID
 * across a restart. Restarts are made with DisposeLocator, after which the services are fetched
 * anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.DefaultRules;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;
using static Turtles.Tests.Game.CouponTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Stickers. Winning a challenge set grants stickers, more the longer since the last
    /// reward; the award pop-up shows them and they are stuck into random empty cells of the
    /// 4x4 coupon sheet, where they fly to and reveal their cells; then the award ends with the
    /// sheet's close button.
    /// </summary>
    internal class CouponSnippetAwardTests : EngineFixture
    {
        /// <summary>
        /// An earlier session won a set five hours after the last reward, and was left before
        /// the stickers were shown.
        /// </summary>
        private static void WinASetFiveHoursAfterTheLastReward_AndLeave()
        {
            // The last reward time is saved as the string of DateTime.ToBinary, five hours back,
            // so the grant that follows counts four stickers; DisposeLocator then leaves the
            // stickers claimable but not yet shown.
            CouponPacket.Set(CouponsService.LAST_SNIPPET_REWARD, DateTime.UtcNow.AddHours(-5).ToBinary().ToString());
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CompletedLevelsEvent(false));
            DisposeLocator();
        }

        private static int RevealedCells()
        {
            Transform grid = GameObject.Find("CouponSnippetPuzzleScreen(Clone)/Grid").transform;
            // Counts the cells whose Animator has "revealed" set; it reads the first 16 children
            // of Grid and depends on the sheet having those 16 cells.
            return Enumerable.Range(0, 16).Count(i => grid.GetChild(i).GetComponent<Animator>().GetBool(Animator.StringToHash("revealed")));
        }

        [Test]
        public void StickersLeftFromAnEarlierSession_AreStuckOnTheSheet_AndClosingEndsTheAward()
        {
            WinASetFiveHoursAfterTheLastReward_AndLeave();

            int before = ADBMobile.Calls.Count;
            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Hub", FlowTestData.Action<ShowBuiltCouponRewardAction>("{}")).Build());
            Engine.Step(60);

            Assert.That(Coupons.CouponAwardFlowHelper.CurrentState, Is.EqualTo(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon));
            Assert.That(Find<TMPro.TextMeshProUGUI>("CouponSnippetAwardScreen(Clone)/AwardedAmount").text, Is.EqualTo("x4"));
            Assert.That(GameObject.Find("CouponSnippetPuzzleScreen(Clone)/Grid").transform.childCount, Is.EqualTo(16));
            // The four stickers have left the claimable count for the sheet's cells and the
            // currency: four here, zero at the claimable count.
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(4));
            Assert.That(UnityEngine.Object.FindObjectsOfType<ParticlesLerpTowards>().Length, Is.EqualTo(4), "one sticker flies to each new cell");
            Assert.That(GlobalServiceLocator.Instance.Get<TurtleCurrencyService>().CouponPieces, Is.EqualTo(4));
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerProgressionService>().SnackParty.ClaimableRewardSnippetsAvailable, Is.Zero);
            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Has.Member("TrackAction StickersEarned {stickerAmount=4}"));

            // 6 * 60 more frames give the flying stickers time to land and reveal their cells.
            Engine.Step(6 * 60);
            Assert.That(UnityEngine.Object.FindObjectsOfType<ParticlesLerpTowards>(), Is.Empty, "the stickers have landed");
            Assert.That(RevealedCells(), Is.EqualTo(4));
            Assert.That(Find<CouponSnippetPuzzleScreen>("CouponSnippetPuzzleScreen(Clone)").CompletedAnimation, Is.True);

            Click(Find<Button>("CouponSnippetPuzzleScreen(Clone)/CloseButton"));
            Engine.Step(3);
            Assert.That(Coupons.CouponAwardFlowHelper.IsRunning, Is.False);
            Assert.That(Coupons.SelectedCoupon, Is.Null);
            Assert.That(GameObject.Find("CouponSnippetPuzzleScreen(Clone)"), Is.Null);
            // With no ManualLayerStarter left, the reward layer has been removed along with the
            // screens.
            Assert.That(UnityEngine.Object.FindObjectsOfType<ManualLayerStarter>(), Is.Empty, "the reward layer is gone");

            // After the restart the sheet still holds its four stickers, so the cells unlocked
            // during the award are kept in the saved data.
            DisposeLocator();
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(4));
        }

        /// <summary>
        /// A reward flow that shows the sheet in a state of its own, once the pop-up has moved
        /// the award on to the sheet.
        /// </summary>
        private class ShowAwardThenSheetAction : ShowBuiltCouponRewardAction
        {
            /// <summary>
            /// Replaces the single reward state with two: a DelayRule with equal minimum and
            /// maximum of 1 moves Award to Sheet, so the sheet is spawned only once the award has
            /// moved on.
            /// </summary>
            protected override StateMachineData RewardFlow()
            {
                return FlowTestData.Flow("CouponSnippetRewardFlow")
                    .State("Award", Spawn(AwardScreenGuid))
                    .State("Sheet", Spawn(PuzzleScreenGuid))
                    .Link("Award", "Sheet", FlowTestData.Rule<DelayRule>("{\"minDelay\":1,\"maxDelay\":1}"))
                    .Build();
            }
        }

        [Test]
        public void ASheetShownAfterTheAwardHasReachedIt_StillStickersItsCells()
        {
            WinASetFiveHoursAfterTheLastReward_AndLeave();

            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Hub", FlowTestData.Action<ShowAwardThenSheetAction>("{}")).Build());
            // By now the award pop-up is gone and the helper is already animating the coupon, so
            // the sheet spawned late must still receive the four flying stickers.
            Engine.Step(120);
            Assert.That(Coupons.CouponAwardFlowHelper.CurrentState, Is.EqualTo(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon));
            Assert.That(GameObject.Find("CouponSnippetAwardScreen(Clone)"), Is.Null);
            Assert.That(UnityEngine.Object.FindObjectsOfType<ParticlesLerpTowards>().Length, Is.EqualTo(4));

            Engine.Step(6 * 60);
            Assert.That(RevealedCells(), Is.EqualTo(4));
            Assert.That(Find<CouponSnippetPuzzleScreen>("CouponSnippetPuzzleScreen(Clone)").CompletedAnimation, Is.True);
        }

        [Test]
        public void TheStickersForAWonSet_GrowFromOneToFourOverTheHoursSinceTheLastReward()
        {
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var snackParty = GlobalServiceLocator.Instance.Get<PlayerProgressionService>().SnackParty;
            var granted = new List<int>();
            // None before (the first reward), then two, three and five hours after the last one.
            foreach (int hours in new[] { 0, 2, 3, 5 })
            {
                // The first pass sets no timestamp, so the first reward is granted with no last
                // reward saved.
                if (hours > 0)
                {
                    CouponPacket.Set(CouponsService.LAST_SNIPPET_REWARD, DateTime.UtcNow.AddHours(-hours).ToBinary().ToString());
                }
                events.Invoke(new CompletedLevelsEvent(false));
                // The claimable count is read after each grant; the expected sequence is 1, 2, 3,
                // 4 for none, two, three and five hours.
                granted.Add(snackParty.ClaimableRewardSnippetsAvailable);
            }
            Assert.That(granted, Is.EqualTo(new[] { 1, 2, 3, 4 }));
        }

        [Test]
        public void ACodeFetchedLaterIsShownOnItsFullSheet_KeepingTheNextSheet_AndRedeemLeadsToTheWebsite()
        {
            // An earlier session filled a sheet and began the next one; the code request failed
            // and a later retry got the code.
            CouponData full = ChallengeCoupon;
            // The full sheet holds all 16 cells, and the new challenge sheet started after it
            // holds three; the code is set as delayed on the full one only.
            for (int i = 0; i < 16; i++) full.UnlockSnippet(i);
            CouponData next = Coupons.CreateNewChallengeCoupon(Challenge.SNACK_PARTY);
            for (int i = 0; i < 3; i++) next.UnlockSnippet(i);
            full.DelayedCouponCode = "ABC123";
            DisposeLocator();

            int before = ADBMobile.Calls.Count;
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub", FlowTestData.Action<ShowBuiltCouponRewardAction>("{}"))
                .State("Website")
                .Link("Hub", "Website", FlowTestData.OnGlobalEvent<RedeemCouponEvent>())
                .Build());
            Engine.Step(5);

            // With no stickers to stick, the helper rests at PuzzleIdle and the sheet shows the
            // delayed code, colored by CouponSnippetSettings.
            Assert.That(Coupons.CouponAwardFlowHelper.CurrentState, Is.EqualTo(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleIdle));
            Assert.That(Find<TMPro.TextMeshProUGUI>("CouponSnippetPuzzleScreen(Clone)/Code").text,
                Is.EqualTo(GlobalServiceLocator.Instance.Get<CouponSnippetSettings>().GetColoredCouponCode("ABC123")));
            Assert.That(Find<Animator>("CouponSnippetPuzzleScreen(Clone)").GetBool(Animator.StringToHash("Completed")), Is.True);
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(3), "the sheet being filled stays the challenge's");

            Click(Find<Button>("CouponSnippetPuzzleScreen(Clone)/RedeemButton"));
            Engine.Step(30);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Website"));
            // Redeeming selects the full sheet, whose CouponCode now reads the delayed code.
            Assert.That(Coupons.SelectedCoupon.CouponCode, Is.EqualTo("ABC123"));
            Assert.That(Coupons.CouponAwardFlowHelper.IsRunning, Is.False);
            Assert.That(ADBMobile.Calls.Skip(before).Select(c => c.ToString()), Is.SupersetOf(new[] { "TrackAction PopupEnterCodePressed", "TrackAction browserStartCouponPopup" }));

            DisposeLocator();
            Assert.That(Coupons.CompletedCoupons.Single().CouponCode, Is.EqualTo("ABC123"));
            // After the restart the full sheet keeps the code as its CouponCode and no longer
            // reports it as delayed.
            Assert.That(Coupons.CompletedCoupons.Single().HasDelayedCode, Is.False, "the code is used once");
            Assert.That(ChallengeCoupon.UnlockedSnippetsAmount, Is.EqualTo(3));
        }

        [Test]
        public void TheSheetBeingFilledIsStillTheChallengesAfterARestart()
        {
            // The GUID is read before the restart and compared with the challenge coupon's GUID
            // after it.
            Guid first = ChallengeCoupon.Guid;
            DisposeLocator();
            Assert.That(ChallengeCoupon.Guid, Is.EqualTo(first));
        }
    }
}
