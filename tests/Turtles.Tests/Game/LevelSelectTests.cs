/*
 * Checks the snack party level-select screen for the tutorial set after restarts that load saved
 * level progress. ShowLevelSelect opens it by clicking a challenge entrance, which makes
 * SnackPartyService the desired challenge and moves the flow from Hub to LevelSelect. Picking a
 * level satisfies SelectedLevelRule and moves on to SnackParty. The first test reads stars, the
 * new and locked flags, and the counter, then picks a level. The second wins the whole set, lets
 * the trophies fly in, expires the set and restarts, then claims the coupon reward until a fresh
 * set appears.
 */
using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using TMPro;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Level select for the current set. The screen lists the set's levels with their
    /// stars, "new" and lock state, flies a trophy into the counter for each win not yet witnessed,
    /// and shows a countdown once every win is witnessed; picking a level sets the party's level
    /// and the flow goes on to play it.
    /// </summary>
    internal class LevelSelectTests : EngineFixture
    {
        /// <summary>
        /// The Animator parameter hashes are computed once and reused for every GetBool below.
        /// </summary>
        private static readonly int NewParam = Animator.StringToHash("new");
        private static readonly int LockedParam = Animator.StringToHash("locked");

        /// <summary>
        /// Returns the stack so callers can check which state the flow reaches after a pick.
        /// </summary>
        private static FlowLayerStack ShowLevelSelect()
        {
            var entrance = Object.Instantiate(Resources.Load<GameObject>("Challenges/SnackPartyEntrance"));
            FlowLayerStack stack = StartFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub").State("LevelSelect", Spawn(LevelSelectGuid)).State("SnackParty")
                .Link("Hub", "LevelSelect", DesiresChallenge<SnackPartyService>())
                .Link("LevelSelect", "SnackParty", FlowTestData.Rule<SelectedLevelRule>("{}"))
                .Build());
            // The entrance button is clicked without stepping first; the three steps that follow
            // let the flow move to LevelSelect and spawn the screen.
            entrance.GetComponentInChildren<Button>().onClick.Invoke();
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("LevelSelect"));
            return stack;
        }

        [Test]
        public void ListsTheSetWithItsProgress_AndPickingALevelLetsTheFlowPlayIt()
        {
            // A restart after the tutorial makes the fresh services load its completion before
            // progress is written.
            CompleteTutorial();
            DisposeLocator();
            var levels = GlobalServiceLocator.Instance.Get<LevelSavingService>();
            levels.AttemptLevel(Nuf1);
            // One attempted level with a score of 130 is expected to show 3 stars, making Nuf2 the
            // next open level and leaving Nuf3 locked.
            levels.SetHighscore(Nuf1, 130);
            FlowLayerStack stack = ShowLevelSelect();
            GameObject screen = GameObject.Find("SnackPartyLevelSelect(Clone)");
            SnackPartyLevelSelectElement[] elements = screen.GetComponentsInChildren<SnackPartyLevelSelectElement>();
            Assert.That(elements.Select(e => e.transform.Find("Index").GetComponent<TMP_Text>().text), Is.EqualTo(new[] { "1", "2", "3" }));
            // Counts which of the children Star1, Star2 and Star3 are active in each row.
            Assert.That(elements.Select(e => new[] { 1, 2, 3 }.Count(i => e.transform.Find("Stars/Star" + i).gameObject.activeSelf)),
                Is.EqualTo(new[] { 3, 0, 0 }));
            Assert.That(elements.Select(e => e.GetComponent<Animator>().GetBool(NewParam)), Is.EqualTo(new[] { false, true, false }), "an unplayed open level is new");
            Assert.That(elements.Select(e => e.GetComponent<Animator>().GetBool(LockedParam)), Is.EqualTo(new[] { false, false, true }), "a tutorial level opens after the wins before it");
            Assert.That(elements.Select(e => e.transform.Find("RegularButton").gameObject.activeSelf), Is.EqualTo(new[] { true, false, false }), "the replay button for a won level");
            // Although Nuf1 is won, the counter stays at 0/3 until its trophy animation has
            // played.
            Assert.That(screen.transform.Find("CompletedLevels/Text").GetComponent<TMP_Text>().text, Is.EqualTo("0/3"), "the win's trophy is still to fly in");
            Assert.That(screen.transform.Find("Timer").gameObject.activeSelf, Is.False);
            Assert.That(Object.FindObjectOfType<ChallengeEntranceBehaviour>().GetComponentInChildren<Canvas>(true).gameObject.activeSelf, Is.False, "the entrance hides behind the screen");

            // Row 1 is Nuf2, the new level; its special button is the one that picks it.
            elements[1].transform.Find("SpecialButton").GetComponent<Button>().onClick.Invoke();
            Engine.Step(2);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("SnackParty"));
            Assert.That(GlobalServiceLocator.Instance.Get<SnackPartyService>().Level.GUID, Is.EqualTo(Nuf2));
            Assert.That(GameObject.Find("SnackPartyLevelSelect(Clone)"), Is.Null);
            Assert.That(GlobalServiceLocator.Instance.Get<LevelManagerProviderService>().DesiredLevelManager, Is.EqualTo(typeof(SnackPartyService)), "the chosen party stays desired");
        }
    
        [Test]
        public void OnceEveryWinIsWitnessed_TheCounterIsACountdown_AndANewSetRefillsTheListWithASound()
        {
            CompleteTutorial();
            DisposeLocator();
            var levels = GlobalServiceLocator.Instance.Get<LevelSavingService>();
            System.Guid[] set = { Nuf1, Nuf2, Nuf3 };
            // All three levels are attempted and scored 130, so every row is a win waiting for its
            // trophy.
            foreach (System.Guid id in set)
            {
                levels.AttemptLevel(id);
                levels.SetHighscore(id, 130);
            }
            ShowLevelSelect();
            // 480 steps give the three trophy animations time to finish.
            Engine.Step(8 * 60);
            Transform shown = GameObject.Find("SnackPartyLevelSelect(Clone)").transform;
            Assert.That(shown.Find("CompletedLevels/Text").GetComponent<TMP_Text>().text, Is.EqualTo("3/3"), "a trophy flew in for each win");
            Assert.That(shown.Find("Timer").gameObject.activeSelf && !shown.Find("CompletedLevels").gameObject.activeSelf, Is.True, "the last trophy turns the counter into the countdown");
            // Each win is saved as witnessed, so no trophy flies again after a restart.
            Assert.That(set.Select(id => levels.Get(id).WitnessedProgress), Is.All.True);
            // The stored expiry is moved one second into the past so the set has run out when the
            // engine restarts.
            StoreExpiry(System.DateTime.UtcNow.AddSeconds(-1));
            // The engine is reset and the locator disposed before starting again, so every object
            // and service comes back from saved data.
            Engine.Reset();
            DisposeLocator();
            Engine.Start();
            var sounds = new System.Collections.Generic.List<string>();
            // Sounds are recorded by their audio action from this restart on.
            GlobalServiceLocator.Instance.Get<Telrotra.Utils.Events.GlobalEvents>().Subscribe<AudioEvent>(e => sounds.Add(e.AudioAction));
            ShowLevelSelect();
            GameObject screen = GameObject.Find("SnackPartyLevelSelect(Clone)");
            // Straight after the restart the witnessed set still shows the countdown instead of
            // the counter.
            Assert.That(screen.transform.Find("Timer").gameObject.activeSelf && !screen.transform.Find("CompletedLevels").gameObject.activeSelf, Is.True);
            Engine.Step(40);
            var coupons = GlobalServiceLocator.Instance.Get<CouponsService>();
            Assert.That(coupons.CouponAwardFlowHelper.CurrentState, Is.EqualTo(CouponAwardFlowHelper.CouponAwardFlowStates.LevelSelectAnimation), "the set's stickers are handed out");

            var progression = GlobalServiceLocator.Instance.Get<PlayerProgressionService>();
            // Claiming every available snippet ends the sticker hand-out, which lets the screen
            // fill with the next set.
            progression.SnackParty.RewardCouponSnippets(progression.SnackParty.ClaimableRewardSnippetsAvailable);
            Engine.Step(3);
            SnackPartyLevelSelectElement[] elements = screen.GetComponentsInChildren<SnackPartyLevelSelectElement>();
            // Every row of the new set is unplayed, so all three are flagged new.
            Assert.That(elements.Select(e => e.GetComponent<Animator>().GetBool(NewParam)), Is.EqualTo(new[] { true, true, true }), "the new set is listed");
            Assert.That(screen.transform.Find("CompletedLevels/Text").GetComponent<TMP_Text>().text, Is.EqualTo("0/3"));
            Assert.That(screen.transform.Find("Timer").gameObject.activeSelf, Is.False);
            Assert.That(sounds, Does.Contain("GLOBAL/UI/BUTTON_CONFIRM"));
        }
    }
}
