/*
 * Node rule that passes while the coupon award flow is in any of the listed states.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class CouponAwardStateRule : Rule
    {
        [SerializeField] public List<CouponAwardFlowHelper.CouponAwardFlowStates> requiredAnyStates=new List<CouponAwardFlowHelper.CouponAwardFlowStates>();
        private CouponsService couponService;
        /// <summary>
        /// InjectDependencies must be called before Valid is read, because Valid reads the flow
        /// through couponService. An empty list never passes.
        /// </summary>
        public override bool Valid => requiredAnyStates.Contains(couponService.CouponAwardFlowHelper.CurrentState);

        public override string DisplayName
        {
            get
            {
                String givenStates = "";
                foreach (var requiredState in requiredAnyStates)
                {
                    // Every state gets a trailing ", ", so the label ends with a comma.
                    givenStates += requiredState + ", ";
                }
                return "Is the coupon award flow currently in "+ givenStates;
            }
        }

        public void InjectDependencies(CouponsService couponsService)
        {
            couponService = couponsService;
        }
        
    }

}
