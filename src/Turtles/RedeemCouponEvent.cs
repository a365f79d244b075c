using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Event for when the player successfully completed a coupon code and it flips
    /// </summary>
    public class RedeemCouponEvent : FlowEvent
    {
        
    }
}
