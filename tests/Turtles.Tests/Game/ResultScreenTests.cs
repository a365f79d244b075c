/*
 * Runs a two-state snack party flow whose Result state spawns the result screen. It adds a score,
 * fires ResultScreenTriggeredEvent, and checks the wallet, the save, analytics, and the screen's
 * labels and animator flags. ShowResult does that setup, Text reads a label's TMP text and Param
 * reads an animator bool. Payments are checked right after the screen spawns, and labels after the
 * frames the animations take. Each test marks the tutorial complete and restarts the locator
 * first, so the services start with the tutorial done.
 */
using System.Collections.Generic;
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using TMPro;
using Turtles.Tests.Flow;
using UnityEngine;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The result screen. When the party's outro ends, the screen pays and saves the coins,
    /// the first-win key and the new high score at once, then rolls the score up, lights the stars
    /// and shows the rewards and the win buttons; the coins and the key then fly to the wallet.
    /// </summary>
    internal class ResultScreenTests : EngineFixture
    {
        private static GameObject ShowResult(int score)
        {
            StartFlow(FlowTestData.Flow("SnackPartyFlow")
                .State("Party", ScopedServices(typeof(SnackPartyService)))
                .State("Result", ScopedServices(typeof(SnackPartyService)), Spawn(ResultScreenGuid))
                .Link("Party", "Result", FlowTestData.OnGlobalEvent<ResultScreenTriggeredEvent>())
                .Build());
            // The score is added while still in the Party state, before the event that moves to
            // Result, so it is in place when the screen spawns.
            GlobalServiceLocator.Instance.Get<SnackPartyService>().AddScore(score, null);
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new ResultScreenTriggeredEvent());
            Engine.Step(2);
            return GameObject.Find("ResultScreen(Clone)");
        }

        private static string Text(GameObject screen, string label)
        {
            // Each label needs a child named Text with a TMP_Text. If the child is missing, Find
            // returns null and GetComponent throws.
            return screen.transform.Find(label + "/Text").GetComponent<TMP_Text>().text;
        }

        private static bool Param(GameObject screen, string animator, string parameter)
        {
            return screen.transform.Find(animator).GetComponent<Animator>().GetBool(Animator.StringToHash(parameter));
        }

        [Test]
        public void AFirstThreeStarWin_PaysCoinsAKeyAndTheHighScore_ThenRollsTheScoreAndLightsTheStars()
        {
            CompleteTutorial();
            DisposeLocator();
            PickLevel(Nuf1);
            int highScores = 0;
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<StoredNewHighScoreEvent>(e => highScores++);
            int analytics = ADBMobile.Calls.Count;
            GameObject screen = ShowResult(140);

            var wallet = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            // Three new stars at 8 coins each give 24, plus 5 for the win, for 29 coins. The
            // screen later shows this as +29.
            Assert.That((wallet.Coins, wallet.Keys), Is.EqualTo((3 * 8 + 5, 1)), "three new stars and the win; a key for the set's first level");
            Assert.That(GlobalServiceLocator.Instance.Get<LevelSavingService>().Get(Nuf1).Score, Is.EqualTo(140));
            Assert.That(highScores, Is.EqualTo(1));
            List<ADBMobile.Call> finished = ADBMobile.Calls.Skip(analytics).Where(c => c.Name.StartsWith("LevelFinished")).ToList();
            Assert.That(finished.Select(c => c.Name), Is.EqualTo(new[] { "LevelFinishedForFirstTime", "LevelFinished" }));
            Assert.That(finished[1].Data["EarnedStars"], Is.EqualTo("3"));
            Assert.That(screen.transform.Find("ButtonsWon").gameObject.activeSelf && !screen.transform.Find("ButtonsLose").gameObject.activeSelf, Is.True);
            Assert.That((Text(screen, "Score"), Text(screen, "Coins")), Is.EqualTo(("0", "0")), "the roll starts from the old values");

            // At 60 frames a second this is 4 seconds, enough for the score roll, the stars and
            // the reward labels.
            Engine.Step(4 * 60);
            Assert.That(Text(screen, "Score"), Is.EqualTo("140"));
            Assert.That(new[] { "Star1", "Star2", "Star3" }.Select(star => Param(screen, "Stars/" + star, "Appear")), Is.All.True);
            Assert.That((Text(screen, "GainedCoins"), Text(screen, "GainedKeys")), Is.EqualTo(("+29", "+1")));
            Assert.That(Text(screen, "Highscore"), Does.EndWith(": 140"));
            Assert.That(Param(screen, "Label", "HasWonLevel") && Param(screen, "Label", "FirstTime"), Is.True);

            // Sixteen more seconds cover the coins and then the key flying into the wallet labels.
            Engine.Step(16 * 60);
            Assert.That((Text(screen, "Coins"), Text(screen, "Keys")), Is.EqualTo(("29", "1")), "the coins, then the key, fly into the wallet's labels");
        }
    
        [Test]
        public void AReplayPaysTheWinAndOnlyItsNewStarsWithoutAKey_AndALossPaysNothing()
        {
            CompleteTutorial();
            DisposeLocator();
            // A stored best of 60 gives the level earlier stars. Scoring 110 adds one more: 8 + 5
            // = 13 coins, and no key because the level already has a score.
            GlobalServiceLocator.Instance.Get<LevelSavingService>().SetHighscore(Nuf1, 60);
            PickLevel(Nuf1);
            GameObject screen = ShowResult(110);
            var wallet = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            Assert.That((wallet.Coins, wallet.Keys), Is.EqualTo((8 + 5, 0)), "one star more than the best, and the win");
            Engine.Step(4 * 60);
            // Star1 comes from the stored 60 and shows as already achieved. Star2 is newly earned.
            Assert.That(Param(screen, "Stars/Star1", "AlreadyAchieved") && !Param(screen, "Stars/Star2", "AlreadyAchieved"), Is.True);
            Assert.That(Text(screen, "GainedCoins"), Is.EqualTo("+13"));
            Assert.That(Param(screen, "Label", "FirstTime"), Is.False);

            // Reset, DisposeLocator and Start act as a relaunch. The 13 coins and the best of 110
            // carry over and must stay unchanged after the loss.
            Engine.Reset();
            DisposeLocator();
            Engine.Start();
            PickLevel(Nuf1);
            int highScores = 0;
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<StoredNewHighScoreEvent>(e => highScores++);
            screen = ShowResult(20);
            Assert.That(GlobalServiceLocator.Instance.Get<TurtleCurrencyService>().Coins, Is.EqualTo(13), "a loss pays nothing");
            Assert.That(GlobalServiceLocator.Instance.Get<LevelSavingService>().Get(Nuf1).Score, Is.EqualTo(110));
            Assert.That(highScores, Is.Zero);
            Assert.That(screen.transform.Find("ButtonsLose").gameObject.activeSelf && !screen.transform.Find("ButtonsWon").gameObject.activeSelf, Is.True);
        }
    }
}
