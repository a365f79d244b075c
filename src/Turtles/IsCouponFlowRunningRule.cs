/*
 * Valid while the coupon award flow helper is running, or, with invert set, while it is not; the
 * result is IsRunning XOR invert.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class IsCouponFlowRunningRule : Rule
    {
        [SerializeField]
        private bool invert = false;

        private CouponsService couponsService;

        public void InjectDependencies(CouponsService couponsService)
        {
            this.couponsService = couponsService;
        }

        public override bool Valid { get => couponsService.CouponAwardFlowHelper.IsRunning != invert; }
    }
}
