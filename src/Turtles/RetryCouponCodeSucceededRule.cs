/*
 * Valid when any completed coupon has a delayed code, scanning in order and stopping at the first
 * match. Each CompletedCoupons access builds a new list, so the loop rebuilds it twice per
 * iteration.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class RetryCouponCodeSucceededRule : Rule
    {
        private CouponsService couponsService;

        public override bool Valid
        {
            get
            {
                for (int i = 0; i < couponsService.CompletedCoupons.Count; i++)
                {
                    var coupon = couponsService.CompletedCoupons[i];
                    if (coupon.HasDelayedCode)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public void InjectDependencies(CouponsService couponsService)
        {
            this.couponsService = couponsService;
        }
    }
}
