/*
 * Raised by CouponsService.SelectCoupon, carrying the newly selected coupon.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class SelectedCouponEvent : IEvent
    {
        public CouponData CouponData { get; }
        
        public SelectedCouponEvent(CouponData coupon)
        {
            CouponData = coupon;
        }
    }
}
