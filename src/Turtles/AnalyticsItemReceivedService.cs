/*
 * Sends one-time analytics actions when particular consumables are given while a named tutorial
 * flow state is running. CheckFoodForAnalytics asks the scoped service which of two states is
 * active, then reports each matching item at most once, guarded by flags that stay set until
 * ResetBools clears them.
 */
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class AnalyticsItemReceivedService : IService
    {
        private NUFScopedService nufScopedService;
        
        /// <summary>
        /// Shared by both states: the pineapple pizza check reuses this flag, so a pepperoni pizza
        /// tracked earlier suppresses that action unless ResetBools runs in between.
        /// </summary>
        private bool firstPizzaGiven = false;
        private bool firstDrinkGiven = false;

        private const string FIRST_PIZZA_PARTY_STATE = "FIRST_PIZZA_PARTY_STATE";
        private const string SECOND_PIZZA_PARTY_STATE = "SECOND_PIZZA_PARTY_STATE";

        public AnalyticsItemReceivedService(NUFScopedService nufScopedService)
        {
            this.nufScopedService = nufScopedService;
        }

        public void ResetBools()
        {
            firstPizzaGiven = false;
            firstDrinkGiven = false;
        }
        
        public void CheckFoodForAnalytics(Consumable item)
        {

            // The first state takes precedence; if both were running, only the first state's items
            // would be checked.
            if (nufScopedService.IsRunningState(FIRST_PIZZA_PARTY_STATE))
            {
                if (item == Consumable.PIZZA_PEPERONI)
                {
                    if (!firstPizzaGiven)
                    {
                        firstPizzaGiven = true;
                        Analytics.TrackAction("NUFFirstPizzaGiven");
                    }
                }

                if (item == Consumable.DRINK_APPLE)
                {
                    if (!firstDrinkGiven)
                    {
                        firstDrinkGiven = true;
                        Analytics.TrackAction("NUFFirstJuiceGiven");
                    }
                }
            }
            else if (nufScopedService.IsRunningState(SECOND_PIZZA_PARTY_STATE))
            {
                // Only a pineapple pizza counts in the second state, and it is reported once per
                // reset because it tests the same pizza flag.
                if (item == Consumable.PIZZA_PINEAPPLE)
                {
                    if (!firstPizzaGiven)
                    {
                        firstPizzaGiven = true;
                        Analytics.TrackAction("NUFFirstPineapplePizzaGiven");
                    }
                }
            }
        }
    }
}
