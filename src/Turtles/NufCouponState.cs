/*
 * Flow state COUPON_STATE, startable only after THIRD_LEVEL_SELECT_STATE is complete and never set
 * startable directly. In play mode its start fetches its services from the global locator. It then
 * runs a coroutine that completes the state once the coupon inventory is open and the coupon award
 * flow is no longer running.
 */
using System.Collections;
using Telrotra.Utils.Data;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class NufCouponState : NUFBaseState
	{
		public override string StateType
		{
			get
			{
				return "COUPON_STATE";
			}
		}

		public override bool CanStart
		{
			get
			{
				return base.CanStart && this.nufService.GetState("THIRD_LEVEL_SELECT_STATE").HasBeenCompleted;
			}
		}

		public override bool CanSetStartable
		{
			get
			{
				return false;
			}
		}

		private NufResourceService resourceService;
		private GlobalServiceLocator serviceLocator;
		private CoroutineService coroutineService;
		private CouponsService couponsService;

		public NufCouponState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService) { }

		public override void Start()
		{
			base.Start();
			// Service lookups and the coroutine run only in play mode, so outside play mode only
			// the base start and its analytics call happen.
			if (Application.isPlaying)
			{
				this.serviceLocator = GlobalServiceLocator.Instance;
				this.resourceService = this.serviceLocator.Get<NufResourceService>(null);
				this.localDataManager = this.serviceLocator.Get<LocalDataManager>(null);
				this.coroutineService = this.serviceLocator.Get<CoroutineService>(null);
				this.couponsService = this.serviceLocator.Get<CouponsService>(null);
				this.coroutineService.StartCoroutine(StartDelayedRoutine(), this, "");
			}
		}

		private IEnumerator StartDelayedRoutine()
		{
			// First waits, frame by frame, until a resource tagged as the coupon inventory is
			// registered.
			while (!this.resourceService.ContainsTag("IN_COUPONS_INVENTORY"))
			{
				yield return null;
			}
			// The wait ends when either the inventory tag disappears or the award flow stops, so
			// leaving the inventory mid-award also completes the state.
			while (this.resourceService.ContainsTag("IN_COUPONS_INVENTORY") && this.couponsService.CouponAwardFlowHelper.IsRunning)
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
			base.ForceCompletion();
			// Completion stops the state right away, so no further lifecycle calls are needed
			// after ForceCompletion.
			this.Stop();
		}
	}
}
