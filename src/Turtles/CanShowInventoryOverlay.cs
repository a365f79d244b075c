/*
 * Rule that is valid only while no coupon is selected and the web data service reports no open
 * browser. Both services must be injected before evaluation.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class CanShowInventoryOverlay : Rule
    {
        private CouponsService couponsService;
        private WebdataService webdataService;

        public override bool Valid => couponsService.SelectedCoupon == null && !webdataService.IsBrowserOpen;

        public void InjectDependencies(CouponsService couponsService, WebdataService webdataService)
        {
            this.couponsService = couponsService;
            this.webdataService = webdataService;
        }
    }
}
