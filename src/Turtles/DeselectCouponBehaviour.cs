/*
 * Clears the coupon service's selection whenever one of the serialized buttons is clicked, and
 * also on destruction if onDestroy is set. Listeners are added in Awake and removed in OnDestroy,
 * so the buttons must be assigned before Awake. InjectDependencies must run before any click, or
 * before destruction when onDestroy is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    /// <summary>
    /// Watches for buttons and deselects the coupon
    /// </summary>
    public class DeselectCouponBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Button[] buttons;

        [SerializeField]
        private bool onDestroy = false;

        private CouponsService couponsService;

        public void InjectDependencies(CouponsService couponsService)
        {
            this.couponsService = couponsService;
        }
        
        private void Awake()
        {
            foreach (var button in buttons)
            {
                button.onClick.AddListener(OnButtonPressed);
            }
        }

        private void OnDestroy()
        {
            foreach (var button in buttons)
            {
                button.onClick.RemoveListener(OnButtonPressed);
            }

            if (onDestroy)
            {
                couponsService.DeselectCoupon();
            }
        }

        private void OnButtonPressed()
        {
            couponsService.DeselectCoupon();
        }
    }
}
