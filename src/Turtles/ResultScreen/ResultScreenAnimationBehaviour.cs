/*
 * Runs the level result screen. On Start it reads this run's score and the saved best score, works
 * out stars and coin and key rewards, saves the rewards and any new highscore at once, and shows
 * the win or lose buttons. It then checks each frame until the child AnimatorTransitionable has
 * moved in, and plays a chain of coroutines: the score roll with stars lighting up, the highscore
 * update, the result label, then coins and keys flying to their totals. Saved state is final
 * before any animation plays, so the animation only presents values computed in FetchInformation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Turtles.ResultScreen
{
    public class ResultScreenAnimationBehaviour : MonoBehaviour
    {
        [Header("UI Camera")]
        [SerializeField]
        private Camera UICamera = null;
        [Header("Stars")]
        [SerializeField]
        private StarValues star1 = null;
        [SerializeField]
        private StarValues star2 = null;
        [SerializeField]
        private StarValues star3 = null;

        [Header("Labels")]
        [SerializeField]
        private ScoreLabel scoreLabel = null;
        [SerializeField]
        private CurrencyLabel gainedCoinsLabel = null;
        [SerializeField]
        private CurrencyLabel currentCoinsLabel = null;
        [SerializeField]
        private CurrencyLabel gainedKeysLabel = null;
        [SerializeField]
        private CurrencyLabel currentKeysLabel = null;
        [SerializeField]
        private LabelValues labelValues = null;
        [SerializeField]
        private HighscoreLabel highScoreLabel = null;

        [Header("ScoreRoll Parameters")]
        [SerializeField]
        private AnimationCurve scoreRollCurve = null;
        [SerializeField]
        private float minScoreRollDuration = 0f;
        [SerializeField]
        private float maxScoreRollDuration = 0f;
        [SerializeField]
        private float durationPerScore = 0f;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject coinParticleLerpPrefab = null;
        [SerializeField]
        private GameObject keyParticleLerpPrefab = null;

        [SerializeField]
        private GameObject buttonsWon = null;
        [SerializeField]
        private GameObject buttonsLose = null;
        [Header("Delays")]
        [SerializeField]
        private Delays delays = null;

        /// <summary>
        /// True when the saved highscore already earned at least one star, meaning an earlier run
        /// cleared the level.
        /// </summary>
        private bool playerAlreadyCompletedLevel => highStarCount > 0;
        private bool playerHasCompletedLevel => currentStarCount > 0;
        private bool playerBeatHighscore => currentScore > highScore;
        /// <summary>
        /// Stars beyond the previous best, never negative: 3 stars now after 1 before gives 2.
        /// </summary>
        private int newlyAquiredStars => Mathf.Max(currentStarCount - highStarCount, 0);
        private int newHighScore => Mathf.Max(currentScore, highScore);
        private float unclampedDuration => durationPerScore * currentScore;
        /// <summary>
        /// Roll length grows with the score and is then clamped; for example, 0.001 s per point
        /// with 2500 points gives 2.5 s, before the min and max limits apply.
        /// </summary>
        private float scoreRollDuration => Mathf.Clamp(unclampedDuration, minScoreRollDuration, maxScoreRollDuration);
        private int rewardedCoins
        {
            get
            {
                // Only a run with at least one star pays, per-game coins plus coins per newly
                // gained star; with the amounts set in FetchInformation, 2 new stars give 2*8+5 =
                // 21, and a zero-star run gives 0.
                return playerHasCompletedLevel ? newlyAquiredStars * coinsGainedPerStar + coinsGainedPerGame : 0;
            }
        }

        private int rewardedKeys
        {
            get
            {
                // One key, only for the first completion of the level whose progression index is
                // 1; every other case gives 0.
                return playerHasCompletedLevel && !playerAlreadyCompletedLevel && playerProgressionService.GetLevelIndexFromGUID(snackPartyService.Level.GUID) == 1 ? keysGainedPerFirstLevelWin : 0;
            }
        }

        private AnimatorTransitionable animatorTransitionable = null;
        private TurtleCurrencyService turtleCurrencyService = null;
        private PlayerProgressionService playerProgressionService = null;
        private UnityCallbackService unityCallbackService = null;
        private LevelSavingService levelSavingService = null;  
        private SnackPartyService snackPartyService = null;
        private CoroutineService coroutineService = null;
        private GlobalEvents globalEvents = null;


        private int coinsGainedPerGame = 0;
        private int coinsGainedPerStar = 0;
        private int keysGainedPerFirstLevelWin = 0;

        private int currentStarCount = 0;
        private int highStarCount = 0;

        /// <summary>
        /// Currency totals before and after this run's rewards, captured before saving so the
        /// labels can count from old to new.
        /// </summary>
        private int oldCoinCount = default;
        private int newCoinCount = default;
        private int oldKeyCount = default;
        private int newKeyCount = default;

        private int currentScore = 0;
        private int highScore = 0;


        /// <summary>
        /// Filled in star1, star2, star3 order; the score roll unlocks them by index in this order.
        /// </summary>
        private StarValues[] starValues;

        private bool firstWin = false;

        public void InjectDependencies(PlayerProgressionService playerProgressionService, TurtleCurrencyService turtleCurrencyService, UnityCallbackService unityCallbackService, LevelSavingService levelSavingService, SnackPartyService snackPartyService, CoroutineService coroutineService,GlobalEvents globalEvents)
        {
            // Inactive children are included in the search; the sequence starts only once this
            // component reports IsMovedIn.
            animatorTransitionable = GetComponentInChildren<AnimatorTransitionable>(true);
            this.playerProgressionService = playerProgressionService;
            this.turtleCurrencyService = turtleCurrencyService;
            this.unityCallbackService = unityCallbackService;
            this.levelSavingService = levelSavingService;
            this.snackPartyService = snackPartyService;
            this.coroutineService = coroutineService;
            this.globalEvents = globalEvents;

        }

     

        /// <summary>
        /// Order matters: FetchInformation fills the scores and the per-star and per-game amounts
        /// that the reward getters and Initialization read. Rewards are granted here, so they are
        /// saved even if the screen is destroyed before the animation ends.
        /// </summary>
        public void Start()
        {
            FetchInformation();

            Initialization(globalEvents);

            SaveScoresAndRewards();

            ShowButtons();

            // Polled every frame through the callback service until the panel has finished moving
            // in.
            unityCallbackService.UpdateEvent += WaitOnAnimatorTransitionable;
        }

        public void ShowButtons()
        {
            buttonsWon.SetActive(playerHasCompletedLevel);
            buttonsLose.SetActive(!playerHasCompletedLevel);
        }

        public void WaitOnAnimatorTransitionable()
        {
            if (animatorTransitionable.IsMovedIn)
            {
                // Unsubscribes before starting, so the main routine starts only once.
                unityCallbackService.UpdateEvent -= WaitOnAnimatorTransitionable;
                StartRoutine();
            }
        }

        public void OnDestroy()
        {
            // Stops every coroutine started with this object as context, including the nested
            // steps of MainRoutine.
            coroutineService.StopContext(this);
        }

        public void StartRoutine()
        {
            coroutineService.StartCoroutine(MainRoutine(), this);
        }

        private void Initialization(GlobalEvents globalEvents)
        {
            scoreLabel.Initialize(globalEvents);
            gainedCoinsLabel.Initialize(globalEvents);
            currentCoinsLabel.Initialize(globalEvents);
            highScoreLabel.Initialize(globalEvents);
            currentKeysLabel.Initialize(globalEvents);
            gainedKeysLabel.Initialize(globalEvents);

            int scoreForStar1 = snackPartyService.Level.OneStarScore;
            int scoreForStar2 = snackPartyService.Level.TwoStarsScore;
            int scoreForStar3 = snackPartyService.Level.ThreeStarsScore;

            // A star counts as already gained when the saved highscore reaches its threshold; the
            // roll then pays no per-star coins for it.
            star1.Initialize(scoreForStar1, highScore >= scoreForStar1, globalEvents);
            star2.Initialize(scoreForStar2, highScore >= scoreForStar2, globalEvents);
            star3.Initialize(scoreForStar3, highScore >= scoreForStar3, globalEvents);

            starValues = new StarValues[] { star1, star2, star3 };

            // Labels start from the values before this run; the roll and the currency animations
            // then move them to the new values.
            highScoreLabel.DisplaySilent(highScore);
            scoreLabel.DisplaySilent(0);


            currentCoinsLabel.DisplaySilent(oldCoinCount);
            gainedCoinsLabel.DisplaySilent(0);

            currentKeysLabel.DisplaySilent(oldKeyCount);
            gainedKeysLabel.DisplaySilent(0);
        }

        public void SaveScoresAndRewards()
        {
            // The reward getters depend on the amounts set in FetchInformation, which must run
            // first.
            turtleCurrencyService.RewardCoins(rewardedCoins);
            turtleCurrencyService.RewardKeys(rewardedKeys);
            // Only a strictly higher score is saved; an equal score leaves the record as it is.
            if (playerBeatHighscore)
            {
                Guid levelGuid = snackPartyService.Level.GUID;
                levelSavingService.SetHighscore(levelGuid, newHighScore);
            }
        }

        public void FetchInformation()
        {
            currentScore = snackPartyService.Score;
            currentStarCount = snackPartyService.GetStars(currentScore);

            // Read before SaveScoresAndRewards writes a new highscore, so this is the best score
            // from earlier runs.
            highScore = levelSavingService.Get(snackPartyService.Level.GUID).Score;
            highStarCount = snackPartyService.GetStars(highScore);
            // While no earlier run has earned a star, an extra first-time event is sent besides
            // the normal one.
            if (highStarCount == 0)
            {
                CollectAnalytics(currentScore, currentStarCount, true);
            }
            CollectAnalytics(currentScore, currentStarCount, false);


            coinsGainedPerStar = 8;
            coinsGainedPerGame = 5;
            keysGainedPerFirstLevelWin = 1;

            
            // Balances are read before SaveScoresAndRewards grants the rewards, so they give the
            // starting values for the currency animations.
            oldCoinCount = turtleCurrencyService.Coins;
            oldKeyCount = turtleCurrencyService.Keys;

            newCoinCount = oldCoinCount + rewardedCoins;
            newKeyCount = oldKeyCount + rewardedKeys;
            
        }

        private void CollectAnalytics(int currentScore,int currentStarCount,bool firstAttempt)
        {
            string LevelFinished = "LevelFinished";
            if (firstAttempt)
            {
                LevelFinished = "LevelFinishedForFirstTime";
            }

            var analyticsBlock = new Dictionary<string, string>();

            LevelSavingService.LevelSaveData levelSaveData = levelSavingService.Get(snackPartyService.Level.GUID);

            analyticsBlock.Add("LevelName", snackPartyService.Level.Name);
            analyticsBlock.Add("NumberOfPlaysIncCurrentRun", levelSaveData.Attempts.ToString());
            analyticsBlock.Add("EarnedScore", currentScore.ToString());
            analyticsBlock.Add("EarnedStars", currentStarCount.ToString());

            Analytics.TrackAction(LevelFinished, analyticsBlock);
        }
        /// <summary>
        /// Maps normalised time through the curve and rounds up, so any positive curve value shows
        /// at least 1 point; a curve value of 0.5 with a score of 1001 gives ceil(500.5) = 501.
        /// </summary>
        public int GetDisplayScore(float t, float duration)
        {
            float eval = scoreRollCurve.Evaluate(t);
            return Mathf.CeilToInt(Mathf.Lerp(0, currentScore, eval));
        }

        /// <summary>
        /// Checks only the next locked star on each call, and advances currentStar when its
        /// threshold is met. displayedCoins collects the coins to show: the first star adds the
        /// per-game coins and shows the key reward if the level was never cleared, and each star
        /// not already gained adds the per-star coins.
        /// </summary>
        private void CheckUnlockStar(int displayedScore, ref int currentStar, ref int displayedCoins)
        {
            // All stars are handled, so further calls do nothing.
            if (currentStar == starValues.Length)
            {
                return;
            }

            if (displayedScore >= starValues[currentStar].ScoreRequired)
            {
                starValues[currentStar].Achieve();
                if (!starValues[currentStar].AlreadyGained)
                {
                    displayedCoins += coinsGainedPerStar;
                }
                if (currentStar == 0)
                {
                    if (!playerAlreadyCompletedLevel)
                    {
                        gainedKeysLabel.Display(rewardedKeys);
                    }
                    displayedCoins += coinsGainedPerGame;
                }
                // The gained-coins label refreshes for the first star and for new stars; if the
                // first two stars are both new, it shows 8+5 = 13 and then 21.
                if (currentStar == 0 || !starValues[currentStar].AlreadyGained)
                {
                    gainedCoinsLabel.Display(displayedCoins);
                }
                currentStar++;
            }
        }

        private IEnumerator ScoreRollRoutine()
        {
            yield return new WaitForSeconds(delays.BeforeScoreRoll);
            float duration = scoreRollDuration;
            int oldDisplayedScore = 0;

            int displayScore = 0;
            int displayedCoins = 0;
            int currentStar = 0;
            var timer = new Timer(scoreRollDuration);
            // Runs once per frame while the timer is active; the label and the star check fire
            // only when the rounded score changes.
            while (timer)
            {
                displayScore = GetDisplayScore(timer.progress, duration);
                if (oldDisplayedScore != displayScore)
                {
                    scoreLabel.Display(displayScore, false);
                    CheckUnlockStar(displayScore, ref currentStar, ref displayedCoins);
                    oldDisplayedScore = displayScore;
                }
                yield return null;
            }


            // The final pass at t = 1 guarantees the full score is shown even if the timer ends
            // between frames. Only one star per call is unlocked, so the check is repeated for
            // every star to unlock any skipped in a single jump.
            displayScore = GetDisplayScore(1, duration);
            for (int i = 0; i < starValues.Length; i++)
            {
                CheckUnlockStar(displayScore, ref currentStar, ref displayedCoins);
            }
            scoreLabel.Display(displayScore);  
        }

        private IEnumerator ShowLabel()
        {
            yield return new WaitForSeconds(delays.BeforeLabelAppear);
            // firstTime is true whenever no earlier run earned a star, even if this run also
            // failed.
            labelValues.Show(playerHasCompletedLevel,!playerAlreadyCompletedLevel);
            yield return null;
        }

        private IEnumerator UpdateHighscoreIfApplicable()
        {
            if (!playerBeatHighscore)
            {
                yield break;
            }

            highScoreLabel.DisplayHighscore(newHighScore);

            yield return null;
        }

        private IEnumerator LerpCoinsToCurrencyField()
        {
            // Skips the fly animation when no coins were earned, for example on a lost level.
            if(rewardedCoins == 0)
            {
                yield break;
            }

            yield return new WaitForSeconds(delays.BeforeCoinRoll);

            var LerpObject = GameObject.Instantiate(coinParticleLerpPrefab);
            var ParticleLerp = LerpObject.GetComponentInChildren<ParticlesLerpTowards>();
            ParticleLerp.transform.position = gainedCoinsLabel.Transform.position;
            ParticleLerp.ScreenSpaceCamera = UICamera;
            ParticleLerp.SetWorldTargetPosition(currentCoinsLabel.Transform.position);
            // The reward amount is passed to the particle effect, and the label then follows the
            // effect's normalised progress.
            ParticleLerp.StartManually(rewardedCoins, UICamera);

            int oldcoins = oldCoinCount;
            while (!ParticleLerp.AllParticlesHaveArrived)
            {
                // Going from 100 to 121 at progress 0.5 shows ceil(110.5) = 111; only a changed
                // value triggers the label's sound and animation.
                int coins = Mathf.CeilToInt(Mathf.Lerp(oldCoinCount, newCoinCount, ParticleLerp.NormalisedProgress));
                if (oldcoins != coins)
                {
                    currentCoinsLabel.Display(coins);
                    oldcoins = coins;
                }
                yield return null;
            }
            // Sets the exact final total once every particle has arrived.
            currentCoinsLabel.Display(newCoinCount);
            GameObject.Destroy(LerpObject);
        }

        private IEnumerator LerpKeysToCurrencyField()
        {
            // Same flow as the coin routine, applied to keys; skipped when no key was rewarded.
            if (rewardedKeys == 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(delays.BeforeKeyRoll);
            
            var LerpObject = GameObject.Instantiate(keyParticleLerpPrefab);
            var ParticleLerp = LerpObject.GetComponentInChildren<ParticlesLerpTowards>();
            ParticleLerp.transform.position = gainedKeysLabel.Transform.position;
            ParticleLerp.ScreenSpaceCamera = UICamera;
            ParticleLerp.SetWorldTargetPosition(currentKeysLabel.Transform.position);
            ParticleLerp.StartManually(rewardedKeys, UICamera);
            
            int oldKeys = oldKeyCount;
            while (!ParticleLerp.AllParticlesHaveArrived)
            {
                int keys = Mathf.CeilToInt(Mathf.Lerp(oldKeyCount, newKeyCount, ParticleLerp.NormalisedProgress));
                if (oldKeys != keys)
                {
                    currentKeysLabel.Display(keys);
                    oldKeys = keys;
                }
                yield return null;
            }
            currentKeysLabel.Display(newKeyCount);
            GameObject.Destroy(LerpObject);
        }

        private IEnumerator MainRoutine()
        {
            // Each step is awaited, so the steps play strictly one after another under this
            // object's context.
            yield return coroutineService.StartCoroutine(ScoreRollRoutine(), this, nameof(ResultScreenAnimationBehaviour));

            yield return coroutineService.StartCoroutine(UpdateHighscoreIfApplicable(), this, nameof(ResultScreenAnimationBehaviour));

            yield return coroutineService.StartCoroutine(ShowLabel(), this, nameof(ResultScreenAnimationBehaviour));

            yield return coroutineService.StartCoroutine(LerpCoinsToCurrencyField(), this, nameof(ResultScreenAnimationBehaviour));

            yield return coroutineService.StartCoroutine(LerpKeysToCurrencyField(), this, nameof(ResultScreenAnimationBehaviour));
        }
    }
}
