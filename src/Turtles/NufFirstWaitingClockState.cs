/*
 * Flow state FIRST_WAITING_CLOCK_STATE, startable once STICKER_INFORMATION_STATE is complete. In
 * play mode its start runs a coroutine that waits until level select is registered and no clock
 * reminder is present, then completes the state. Completing in play mode also has the snack party
 * progression generate a time stamp before the base completion runs.
 */
using System.Collections;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufFirstWaitingClockState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				return "FIRST_WAITING_CLOCK_STATE";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart && this.nufService.GetState("STICKER_INFORMATION_STATE").HasBeenCompleted;
			}
		}

		public override bool CanSetStartable
		{
			get
			{
				return false;
			}
		}
		
		private GlobalServiceLocator serviceLocator;
		private CoroutineService coroutineService;
		private NufResourceService resourceService;
		private PlayerProgressionService playerProgressionService;

		public NufFirstWaitingClockState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			if (Application.isPlaying)
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);
				this.resourceService = this.serviceLocator.Get<NufResourceService>(null);
				this.playerProgressionService = this.serviceLocator.Get<PlayerProgressionService>(null);
				this.coroutineService.StartCoroutine(StartDelayedRoutine(), this, "");
			}
		}

		private IEnumerator StartDelayedRoutine()
		{
			// Keeps waiting while level select is absent or the clock reminder is present. For
			// example, with both tags registered it waits another frame, and with only
			// IN_LEVELSELECT it proceeds.
			while (!this.resourceService.ContainsTag("IN_LEVELSELECT") || this.resourceService.ContainsTag("IN_CLOCK_REMINDER"))
			{
				yield return null;
			}
			this.ForceCompletion();
			yield break;
		}

		public override void Stop()
		{
			base.Stop();
			if (Application.isPlaying)
			{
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
			// The time stamp is made only in play mode, where Start has fetched
			// playerProgressionService, and before the base completion.
			if (Application.isPlaying)
			{
				Debug.Log("generated time stamp");
				this.playerProgressionService.SnackParty.GenerateTimeStamp();
			}
			base.ForceCompletion();
			this.Stop();
		}
	}
}
