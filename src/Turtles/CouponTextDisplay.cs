/*
 * Shows the selected coupon's code, colored by the snippet settings, in a TextMeshPro text. The
 * selection is read only at injection, so a coupon must already be selected then.
 */
using Telrotra.Utils.Data;
using UnityEngine;

namespace Turtles
{
    public class CouponTextDisplay : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TMP_Text text;

        public void InjectDependencies(CouponSnippetSettings couponSnipppetSettings, CouponsService couponsService)
        {        
            var couponCode = couponsService.SelectedCoupon.CouponCode;
            
            text.text = couponSnipppetSettings.GetColoredCouponCode(couponCode);
        }
    }
}
