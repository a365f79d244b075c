/*
 * Starts coupon award flows while this action's scope is active and manages the layer that shows
 * them. CheckForCodes runs on scope start and every update. It gives priority to a completed
 * coupon with a delayed code, then falls back to a coupon with snippets available. The flow
 * helper's started and stopped events launch coroutines that create a ManualLayerStarter for the
 * serialized state machine, and later deactivate and destroy it. The event handlers are attached
 * when the scope starts and detached when it stops, and dependencies must be injected first.
 */
using System;
using System.Collections;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class ShowCouponSnippetAwardedStateAction : ScopedStateAction<ShowCouponSnippetAwardedStateAction>
	{
		[SerializeField]
		private StateMachine couponSnippetRewardStateMachine;


		private CouponsService couponsService;
		private CoroutineService coroutineService;
		private WebdataService webdataService;


		// ----------------------------------- //
		//           Private Methods           //
		// ----------------------------------- //


		public void InjectDependencies (CouponsService couponsService, CoroutineService coroutineService, WebdataService webdataService)
		{
			this.couponsService = couponsService;
			this.coroutineService = coroutineService;
			this.webdataService = webdataService;
		}


		/// <summary>
		/// Does nothing while a coupon is already selected or the browser is open. Only the first
		/// completed coupon with a delayed code is selected, since the loop breaks after starting
		/// its flow.
		/// </summary>
		private void CheckForCodes ()
		{
			if (couponsService.SelectedCoupon != null || webdataService.IsBrowserOpen)
			{
				return;
			}
			for (int i = 0; i < couponsService.CompletedCoupons.Count; i++)
			{
				if (couponsService.CompletedCoupons[i].HasDelayedCode && !couponsService.CouponAwardFlowHelper.IsRunning)
				{
					couponsService.SelectCoupon (couponsService.CompletedCoupons[i]);
					couponsService.CouponAwardFlowHelper.StartFlow (CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleIdle);
					break;
				}
			}
			// IsRunning is checked again, so the snippet flow is skipped when a flow is already
			// running. It only starts when no new snippets were received this session.
			if (!couponsService.CouponAwardFlowHelper.IsRunning)
			{
				CouponData couponWithSnippetsAvailable = couponsService.CouponWithSnippetsAvailable;
				if (couponWithSnippetsAvailable != null && !couponsService.ReceivedNewCouponSnippetsDuringThisSession)
				{
					couponsService.SelectCoupon (couponWithSnippetsAvailable);
					couponsService.CouponAwardFlowHelper.StartFlow (CouponAwardFlowHelper.CouponAwardFlowStates.InventoryAnimation);
				}
			}
		}

		private void OnStartedRunningEvent ()
		{
			coroutineService.StartCoroutine (ActivationRoutine (), this, "");
		}

		private void OnStoppedRunningEvent ()
		{
			coroutineService.StartCoroutine (DeeactivationRoutine (), this, "");
		}

		/// <summary>
		/// Waits until any earlier layer starter is gone before creating a new one; a destroyed
		/// Unity object compares equal to null.
		/// </summary>
		private IEnumerator ActivationRoutine ()
		{
			while (couponsService.CouponAwardFlowHelper.LayerStarter != null)
			{
				yield return null;
			}
			// The new GameObject is named after the state machine's data name.
			couponsService.CouponAwardFlowHelper.LayerStarter = new GameObject (couponSnippetRewardStateMachine.StateMachineData.Name).AddComponent<ManualLayerStarter> ();
			couponsService.CouponAwardFlowHelper.LayerStarter.Initialize (couponSnippetRewardStateMachine, true, null);
		}

		private IEnumerator DeeactivationRoutine ()
		{
			// Nothing to tear down if no layer starter exists.
			if (couponsService.CouponAwardFlowHelper.LayerStarter == null)
			{
				yield break;
			}
			couponsService.CouponAwardFlowHelper.LayerStarter.Activator.Deactivate (false);
			// The GameObject is destroyed only after the activator reports DEACTIVATED, so
			// deactivation can finish first.
			while (couponsService.CouponAwardFlowHelper.LayerStarter.Activator.State != LayerActivatorState.DEACTIVATED)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy (couponsService.CouponAwardFlowHelper.LayerStarter.gameObject);
		}



		// ----------------------------------- //
		//        Telrotra.StateMachine        //
		// ----------------------------------- //


		protected override void OnScopeWillStart ()
		{
			base.OnScopeWillStart ();
		}

		protected override void OnScopeStarted ()
		{
			base.OnScopeStarted ();
			// Subscriptions here are paired with removals in OnScopeStopped, so each scope start
			// adds exactly one handler of each kind.
			couponsService.CouponAwardFlowHelper.StartedRunningEvent += OnStartedRunningEvent;
			couponsService.CouponAwardFlowHelper.StoppedRunningEvent += OnStoppedRunningEvent;
			CheckForCodes ();
		}

		protected override void OnScopeUpdate ()
		{
			base.OnScopeUpdate ();
			CheckForCodes ();
		}

		protected override void OnScopeStopped ()
		{
			base.OnScopeStopped ();
			// Removing the handlers stops the helper from starting coroutines on this action after
			// its scope has ended.
			couponsService.CouponAwardFlowHelper.StartedRunningEvent -= OnStartedRunningEvent;
			couponsService.CouponAwardFlowHelper.StoppedRunningEvent -= OnStoppedRunningEvent;
		}
	}
}
