/*
 * When its state starts, tracks a WebsiteBumperOpened analytics action whose HasCodeSelected
 * parameter is "yes" if the coupon service has a selected coupon and "no" otherwise.
 */
using System.Collections.Generic;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class AnalyticsMicrositeFlowstateAction : StateAction
    {
        private CouponsService couponsService;

        public void InjectDependencies(CouponsService couponsService)
        {
            this.couponsService = couponsService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            // A new dictionary is built on each start, so the single key is added once and Add
            // cannot meet a duplicate.
            var dictionary = new Dictionary<string, string>();

            if (couponsService.SelectedCoupon != null)
            {
                dictionary.Add("HasCodeSelected", "yes");
            }
            else
            {
                dictionary.Add("HasCodeSelected", "no");
            }

            Analytics.TrackAction("WebsiteBumperOpened", dictionary);
        }
    }
}
