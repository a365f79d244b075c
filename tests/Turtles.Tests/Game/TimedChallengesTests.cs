/*
 * Checks the hub entrance for snack party timed challenges and the life cycle of a challenge set.
 * The helpers reach into the UI the entrance spawns under its canvas to read which label is shown
 * and what it says. The first test checks the fresh post-tutorial state, and that tapping the
 * entrance moves a test flow to the challenge state and records the entrance and the level
 * manager. The second seeds scores to win the set and checks the timer and label. It then saves an
 * expired timer across an engine restart to see when a new set is drawn.
 */
using System;
using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using TMPro;
using Turtles.Tests.Flow;
using UnityEngine;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Timed challenges. The hub's snack party entrance shows the current level set and
    /// takes the flow to the challenge; winning the set starts its timer, and at expiry a new set
    /// is drawn once the sticker reward is claimed.
    /// </summary>
    internal class TimedChallengesTests : EngineFixture
    {
        /// <summary>
        /// The path expects the entrance to have spawned its UI as a runtime clone named
        /// SnackPartyEntranceUI(Clone); before that, Find returns null and .gameObject throws.
        /// </summary>
        private static GameObject Label(GameObject entrance, string name)
        {
            return entrance.transform.Find("SnackPartyEntranceUI(Clone)/Canvas/" + name).gameObject;
        }

        private static string LabelValue(GameObject entrance, string name)
        {
            // Takes the first TMP_Text under the label, so each label is expected to carry one
            // text.
            return Label(entrance, name).GetComponentInChildren<TMP_Text>().text;
        }

        [Test]
        public void TheHubEntranceShowsTheNewSet_AndATapTakesTheFlowToTheSnackPartyChallenge()
        {
            CompleteTutorial();
            DisposeLocator();
            var entrance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Challenges/SnackPartyEntrance"));
            FlowLayerStack stack = StartFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub").State("SnackPartyChallenge")
                .Link("Hub", "SnackPartyChallenge", DesiresChallenge<SnackPartyService>())
                .Build());
            Engine.Step();

            var progression = GlobalServiceLocator.Instance.Get<PlayerProgressionService>();
            Assert.That(progression.SnackParty.AvailableLevelIDs, Is.EqualTo(new[] { Nuf1, Nuf2, Nuf3 }), "the tutorial set comes first");
            Assert.That(progression.HasChallengeTimer, Is.False);
            // This is one combined check: NewLevels must be active while Levels and Time are both
            // inactive, which is the look of a set with no timer.
            Assert.That(Label(entrance, "NewLevels").activeSelf && !Label(entrance, "Levels").activeSelf && !Label(entrance, "Time").activeSelf, Is.True);
            // The label reads 0/3 while the set holds three levels and none of them has a score
            // yet.
            Assert.That(LabelValue(entrance, "NewLevels"), Is.EqualTo("0/3"));
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Hub"));

            // Invoking the button's onClick runs the same listeners a tap would, without any
            // pointer input.
            entrance.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Engine.Step();
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("SnackPartyChallenge"));
            var focus = GlobalServiceLocator.Instance.Get<FocusCameraHelperService>();
            Assert.That(focus.SelectedEntrance, Is.SameAs(entrance.GetComponentInChildren<ChallengeEntranceBehaviour>()));
            Assert.That(GlobalServiceLocator.Instance.Get<LevelManagerProviderService>().DesiredLevelManager, Is.EqualTo(typeof(SnackPartyService)));
        }

        [Test]
        public void WinningTheSetStartsItsTimer_AndAtExpiryANewRandomSetComesOnceTheStickersAreClaimed()
        {
            CompleteTutorial();
            DisposeLocator();
            var levels = GlobalServiceLocator.Instance.Get<LevelSavingService>();
            var database = GlobalServiceLocator.Instance.Get<LevelDatabaseService>();
            var progression = GlobalServiceLocator.Instance.Get<PlayerProgressionService>();
            // Every non-NUF snack party level gets a score of 60 first, so the zero-score check at
            // the end proves that a drawn level's saved score is reset.
            Guid[] randomLevels = database.SnackPartyLevelDatabase.GetAllLevels().Select(l => l.GUID).Where(id => !database.IsNUFLevel(id)).ToArray();
            foreach (Guid id in randomLevels) levels.SetHighscore(id, 60);
            // A score of 130 on each level of the current set wins all three, and the third
            // SetHighscore alone starts the timer, with no engine step needed.
            foreach (Guid id in progression.SnackParty.AvailableLevelIDs) levels.SetHighscore(id, 130);

            Assert.That(progression.HasChallengeTimer, Is.True, "the third win starts the timer");
            Assert.That(progression.SnackParty.SecondsLeft, Is.EqualTo(300).Within(2), "the tutorial set's timer");
            Assert.That(progression.HasClaimableRewardSnippetAvailable, Is.True, "stickers are granted for the set");
            var entrance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Challenges/SnackPartyEntrance"));
            Engine.Step();
            Assert.That(Label(entrance, "Time").activeSelf, Is.True, "all nine stars: the entrance counts down");
            // The timer shows minutes and seconds, and either 4:59 or 5:00 is accepted because up
            // to a second may pass after the timer starts.
            Assert.That(LabelValue(entrance, "Time"), Is.EqualTo("4:59").Or.EqualTo("5:00"));

            // Saving an expiry a minute in the past, then restarting the engine and the locator,
            // makes the next progression service load a timer that has already expired.
            StoreExpiry(DateTime.UtcNow.AddMinutes(-1));
            Engine.Reset();
            DisposeLocator();
            Engine.Start();
            progression = GlobalServiceLocator.Instance.Get<PlayerProgressionService>();
            int newSets = 0;
            // The handler is attached before any step, so an announcement made during startup is
            // counted.
            progression.NewSnackPartyChallengesEvent += () => newSets++;
            Engine.Step(3);
            Assert.That(progression.SnackParty.AvailableLevelIDs, Is.EqualTo(new[] { Nuf1, Nuf2, Nuf3 }), "unclaimed stickers keep the expired set");
            Assert.That(newSets, Is.Zero, "the kept set is not reloaded");

            // Claiming every available snippet is what releases the expired set, and the three
            // steps after it let the service draw the replacement.
            progression.SnackParty.RewardCouponSnippets(progression.SnackParty.ClaimableRewardSnippetsAvailable);
            Engine.Step(3);
            Guid[] drawn = progression.SnackParty.AvailableLevelIDs.ToArray();
            Assert.That(drawn, Has.Length.EqualTo(3).And.All.Not.AnyOf(Nuf1, Nuf2, Nuf3));
            Assert.That(newSets, Is.EqualTo(1), "the new set is announced once");
            Assert.That(progression.HasChallengeTimer, Is.False, "a new set waits for its wins");
            // The service is fetched again because the earlier reference belongs to the locator
            // disposed before the restart.
            levels = GlobalServiceLocator.Instance.Get<LevelSavingService>();
            Assert.That(drawn.Select(id => levels.Get(id).Score), Is.All.Zero, "a drawn level starts afresh");
        }
    }
}
