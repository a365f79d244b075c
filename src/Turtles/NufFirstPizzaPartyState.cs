/*
 * Flow state FIRST_PIZZA_PARTY_STATE, with no prerequisite beyond the base check. In play mode its
 * start loads the first tutorial level into the snack party service. Until a runtime star is
 * triggered, each update keeps the level timer paused. The HUD canvas is hidden once its score
 * component has placed its stars, then shown again with an animation on the first score change.
 * Storing a new high score completes the state, which stops it and removes every subscription
 * added in Start.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufFirstPizzaPartyState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				return "FIRST_PIZZA_PARTY_STATE";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart;
			}
		}

		public override bool CanSetStartable
		{
			get
			{
				return false;
			}
		}

		private GlobalEvents globalEvents;
		private GlobalServiceLocator serviceLocator;
		private SnackPartyService snackPartyService;
		private NufResourceService nufResourceService;
		private CoroutineService coroutineService;
		private LevelManagerProviderService levelManager;

		private bool triggeredStar;
		private bool gainedScore;
		private Component transitionable;

		public NufFirstPizzaPartyState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			if (Application.isPlaying) 
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.globalEvents = this.serviceLocator.Get<GlobalEvents>(null);
				this.levelManager = this.serviceLocator.Get<LevelManagerProviderService>(null);
				this.snackPartyService = this.serviceLocator.Get<SnackPartyService>(null);
				this.nufResourceService = this.serviceLocator.Get<NufResourceService>(null);
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);

				// subscribe to trigger star in order to resume the level
				this.globalEvents.Subscribe<TriggeredRuntimeStarEvent>(this.OnTriggeredStar);
				// subscribe to new highscore so we know when the level is completed
				this.globalEvents.Subscribe<StoredNewHighScoreEvent>(this.OnStoredNewHighScoreEvent);

				// Set the correct level and pass to level manager
				SnackPartyLevelDatabase.LevelsChunk levelChunk = this.serviceLocator.Get<SnackPartyLevelDatabase>(null).NufLevels[0];
				// Only the first id of the first tutorial chunk is used. TryGetLevel fills
				// turretConfiguration, which is then handed to SetLevel after the level manager
				// type is chosen.
				Guid levelId = levelChunk.LevelIds[0];
				SnackPartyLevelConfiguration turretConfiguration;
				levelChunk.TryGetLevel(levelId, out turretConfiguration);
				this.levelManager.DesiredLevelManager = typeof(SnackPartyService);
				this.snackPartyService.SetLevel(turretConfiguration);

				this.snackPartyService.ScoreChangedEvent += this.OnScoreChangedEvent;
			}
		}

		private void OnScoreChangedEvent(int score, ParticlesLerpTowards particles)
		{
			// Only the first score change matters. If the HUD canvas was found by then, it is
			// reactivated and its animator transition played with an empty completion callback.
			if(!gainedScore)
			{
				if(transitionable != null)
				{
					transitionable.gameObject.SetActive(true);
					transitionable.gameObject.GetComponentInChildren<AnimatorTransitionable>().StartAction(() => { });
				}
				gainedScore = true;
			}
		}

		public override void Stop()
		{
			base.Stop();
			if (Application.isPlaying)
			{
				this.globalEvents.Unsubscribe<TriggeredRuntimeStarEvent>(this.OnTriggeredStar);
				this.globalEvents.Unsubscribe<StoredNewHighScoreEvent>(this.OnStoredNewHighScoreEvent);
				// The C# event is detached by hand, because the snack party service outlives this
				// state and would otherwise keep calling it.
				this.snackPartyService.ScoreChangedEvent -= this.OnScoreChangedEvent;
				this.coroutineService.StopContext(this);
			}
		}

		public override void ResetCompletion()
		{
			base.ResetCompletion();
		}

		public override void Update()
		{
			base.Update();
			// Pausing is reapplied on every frame until the star event sets triggeredStar, and
			// that event resumes counting once.
			if (!this.triggeredStar)
			{
				this.snackPartyService.PauseCountingTime();
			}

			// The HUD canvas is looked up by tag each frame until it is registered. The hide
			// coroutine starts only when the canvas is first found, because the field is then no
			// longer null.
			if (this.transitionable == null)
			{
				this.transitionable = this.nufResourceService.GetResourceFromTag("PIZZA_PARTY_HUD_CANVAS");
				if (this.transitionable != null)
				{
					this.coroutineService.StartCoroutine(this.DelayedHudDisable(), this, "");
				}
			}
		}

		public override void ForceCompletion()
		{
			base.ForceCompletion();
			this.Stop();
		}

		private void OnTriggeredStar(TriggeredRuntimeStarEvent e)
		{
			this.triggeredStar = true;
			this.snackPartyService.ResumeCountingTime();
		}

		private void OnStoredNewHighScoreEvent(StoredNewHighScoreEvent obj)
		{
			this.ForceCompletion();
		}

		/// <summary>
		/// Waits until the parent score component has initialized its star positions before hiding
		/// the canvas, so the stars are placed while it is still active.
		/// </summary>
		private System.Collections.IEnumerator DelayedHudDisable()
		{
			var scoreComp = this.transitionable.GetComponentInParent<SnackPartyScoreComponent>();
			while (!scoreComp.InitializedStarPositions)
			{
				yield return null;
			}
			this.transitionable.gameObject.SetActive(false);
		}
	}
}
