/*
 * Flow state NOTIFICATION_REQUEST, startable once COUPON_STATE is complete. In play mode its start
 * fetches its services and starts a coroutine that completes the state with no wait. Completion
 * therefore goes through the coroutine service rather than happening directly inside Start.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufNotificationRequestState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				// The authorization screen rule checks this same string, so that screen may show
				// while this state is running.
				return "NOTIFICATION_REQUEST";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart && this.nufService.GetState("COUPON_STATE").HasBeenCompleted;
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
		private CouponsService couponsService;

		public NufNotificationRequestState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			if (Application.isPlaying)
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);
				this.resourceService = this.serviceLocator.Get<NufResourceService>(null);
				this.couponsService = this.serviceLocator.Get<CouponsService>(null);
				this.coroutineService.StartCoroutine(StartDelayedRoutine(), this, "");
			}
		}

		private IEnumerator StartDelayedRoutine()
		{
			// ForceCompletion here both completes and stops the state; nothing in the routine
			// comes before it.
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
			base.ForceCompletion();
			this.Stop();
		}
	}
}
