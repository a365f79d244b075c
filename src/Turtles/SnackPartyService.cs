/*
 * Level manager for the snack party mode: holds the level configuration, score and star rating.
 * SetLevel must be called before start, because OnStart records an attempt using the level GUID
 * and takes its narrative. Reset clears global score modifiers, initialises the level with a
 * callback for elapsed time, and zeroes the score. OnStop clears the level and disposes and
 * destroys every turtle entity. AddScore applies the call's modifiers, then the global ones, and
 * raises ScoreChangedEvent with the new total.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class SnackPartyService : BaseLevelManager
    {
        #region Static
        public const int COINS_PER_STAR = 8;
        public const int COINS_PER_GAME = 5;
        public const int KEYS_PER_GAME = 1;
        #endregion

        public event Action<int, ParticlesLerpTowards> ScoreChangedEvent;

        public SnackPartyLevelConfiguration Level { get; private set; }
        public int Score { get; private set; }
        /// <summary>
        /// Recomputed on every read; -1 once Level has been cleared.
        /// </summary>
        public int Stars => GetStars(Score);
        public override string PlayerActorType => "PLAYER_SNACK_PARTY";

        protected override float LevelDuration => Level.Duration;

        protected override NarrativeWrapper NarrativeWrapper { get; set; }

        private Actor playerActor;
        private EntityAnyTagFilter turtlesEntityFilter;
        private LevelSavingService levelSavingService;

        /// <summary>
        /// Created in OnResetLevelData, which must run before AddScore, since a null list here
        /// makes its loop throw.
        /// </summary>
        private List<ScoreModifier> globalModifiers;

        public SnackPartyService(EntityDatabase entityDatabase, UnityCallbackService unityCallbackService,
            PlayerService playerService, LevelSavingService levelSavingService,
            LevelManagerProviderService levelManagerProviderService, NarrativeService narrativeService, GlobalEvents globalEvents)
            : base(unityCallbackService, playerService, levelManagerProviderService, narrativeService, globalEvents)
        {
            this.levelSavingService = levelSavingService;
            turtlesEntityFilter = new EntityAnyTagFilter(entityDatabase, "TURTLE_PIZZA_PARTY");
        }

        protected override void OnStart()
        {
            base.OnStart();

            levelSavingService.AttemptLevel(Level.GUID);
            NarrativeWrapper = Level.NarrativeWrapper;
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Cleared before the turtles are torn down, so Stars reads -1 from here on.
            Level = null;

            // Stop Turtles
            var turtleBehaviours = new List<MonoBehaviourEntity>();
            // Turtles are gathered into a list before any is disposed, so the filter is not
            // enumerated while entities are torn down. Each tagged entity must be a
            // MonoBehaviourEntity, or the cast yields null and Dispose throws.
            foreach (var turtleEntity in turtlesEntityFilter)
            {
                turtleBehaviours.Add(turtleEntity as MonoBehaviourEntity);
            }

            for(int i = 0; i < turtleBehaviours.Count; i++)
            {
                turtleBehaviours[i].Dispose();
                UnityEngine.Object.Destroy(turtleBehaviours[i].gameObject);
            }
        }

        protected override void OnResetLevelData()
        {
            base.OnResetLevelData();

            globalModifiers = new List<ScoreModifier>();

            // The lambda reads LevelTimePassed on each call, so the level always sees the current
            // elapsed time.
            Level.Initialise(()=> LevelTimePassed);
            Score = 0;
        }

        protected override void ImminentTimeUpCallback()
        {
            base.ImminentTimeUpCallback();
            // Reported with the level's analytics name as the key and the star count as the value.
            Analytics.TrackAction("levelCompleted", new Dictionary<string, string>() { { Level.NameForAnalytics, Stars.ToString() } });
        }

        public void SetLevel(SnackPartyLevelConfiguration snackPartyLevel)
        {
            Level= snackPartyLevel;
        }

        /// <summary>
        /// Modifiers are applied in sequence, e.g. if a call modifier maps 10 to 20 and a global
        /// one maps 20 to 25, Score grows by 25.
        /// </summary>
        public void AddScore(int newScore, ParticlesLerpTowards turtleScoreParticles, params ScoreModifier[] modifiers)
        {
            foreach (var modifier in modifiers)
            {
                newScore = modifier.ApplyModifier(newScore);
            }

            foreach (var modifier in globalModifiers)
            {
                newScore = modifier.ApplyModifier(newScore);
            }

            Score += newScore;
            ScoreChangedEvent?.Invoke(Score, turtleScoreParticles);
        }

        public int GetStars(int score)
        {
            // Thresholds are checked highest first, e.g. with 100/200/300 a score of 250 gives 2.
            if (Level == null) return -1;
            if (score >= Level.ThreeStarsScore) return 3;
            if (score >= Level.TwoStarsScore) return 2;
            if (score >= Level.OneStarScore) return 1;
            return 0;
        }
    }
}
