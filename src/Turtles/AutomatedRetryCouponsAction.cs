/*
 * Polls every five seconds while this action's scope is active, and asks each completed coupon
 * that still requires a code to retry getting it through the web API service. The retry is skipped
 * while a coupon award flow is running. The coroutine is registered with this action as its
 * context, so stopping the scope ends the endless loop. InjectDependencies must run before the
 * scope starts.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class AutomatedRetryCouponsAction : ScopedStateAction<AutomatedRetryCouponsAction>
	{
		private CoroutineService coroutineService;
		private CouponsService couponsService;
		private WebAPIService webAPIService;


		// ----------------------------------- //
		//           Private Methods           //
		// ----------------------------------- //


		public void InjectDependencies (CoroutineService coroutineService, CouponsService couponsService, WebAPIService webAPIService)
		{
			this.coroutineService = coroutineService;
			this.couponsService = couponsService;
			this.webAPIService = webAPIService;
		}


		private System.Collections.IEnumerator RetryGetCouponRoutine ()
		{
			while (true)
			{
				// The wait comes first, so the first retry happens five seconds after the scope
				// starts, not at once.
				yield return new WaitForSeconds(5f);
				if (!couponsService.CouponAwardFlowHelper.IsRunning)
				{					
					foreach (CouponData coupon in couponsService.CompletedCoupons)
					{
						if (coupon.StillRequiringCode)
						{
							coupon.RetryGettingCode (webAPIService);
						}
					}
				}
			}
		}



		// ----------------------------------- //
		//        Telrotra.StateMachine        //
		// ----------------------------------- //



		protected override void OnScopeStarted ()
		{
			base.OnScopeStarted ();
			// Passing this as the context is what lets StopContext in OnScopeStopped end the loop;
			// otherwise it would keep running.
			coroutineService.StartCoroutine (RetryGetCouponRoutine (), this, "");
		}

		protected override void OnScopeStopped ()
		{
			base.OnScopeStopped ();
			coroutineService.StopContext (this);
		}
	}
}
