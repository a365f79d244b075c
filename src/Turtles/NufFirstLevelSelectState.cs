/*
 * Flow state FIRST_LEVEL_SELECT_STATE, startable once FIRST_PIZZA_PARTY_STATE is complete. In play
 * mode its start selects the snack party level manager and listens for the level select animations
 * to finish. That event starts a half-second delay, after which the state completes. Stop removes
 * the listener and stops the coroutines owned by this state, so a pending delay is dropped if the
 * state stops early.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufFirstLevelSelectState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				return "FIRST_LEVEL_SELECT_STATE";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart && this.nufService.GetState("FIRST_PIZZA_PARTY_STATE").HasBeenCompleted;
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
		private CoroutineService coroutineService;
		private GlobalServiceLocator serviceLocator;
		private LevelManagerProviderService levelManager;

		public NufFirstLevelSelectState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			if (Application.isPlaying)
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.levelManager = this.serviceLocator.Get<LevelManagerProviderService>(null);
				this.globalEvents = this.serviceLocator.Get<GlobalEvents>(null);
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);

				// Set level manager to have the dessert party modal scene enabled
				this.levelManager.DesiredLevelManager = typeof(SnackPartyService);

				// Subscribe to animations done of level select
				this.globalEvents.Subscribe<LevelSelectAnimationsFinishedEvent>(this.OnAnimationFinished);
			}
		}

		public override void Stop()
		{
			base.Stop();
			if (Application.isPlaying)
			{
				this.globalEvents.Unsubscribe<LevelSelectAnimationsFinishedEvent>(this.OnAnimationFinished);
				// Coroutines are started with this state as their context, so stopping the context
				// cancels any pending delayed completion.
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
		}

		public override void ForceCompletion()
		{
			base.ForceCompletion();
			this.Stop();
		}
		
		public void OnAnimationFinished(LevelSelectAnimationsFinishedEvent e)
		{
			// Each finished-animation event starts its own delayed completion; the subscription
			// ends only when completion calls Stop.
			this.coroutineService.StartCoroutine(DelayedCompletionRoutine(), this, "");
		}

		private IEnumerator DelayedCompletionRoutine()
		{
			yield return new WaitForSeconds(0.5f);
			
			// ForceCompletion also calls Stop, which unsubscribes and stops this state's
			// coroutines, including this one.
			this.ForceCompletion();
			yield break;
		}
	}
}
