/*
 * Decides what the camera should focus on. A customizable selected in CustomizableHangoutService
 * wins over a selected challenge entrance, and with neither there is no focus. It also counts the
 * memorabilia at the selected customizable's location.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class FocusCameraHelperService : IService
    {
        /// <summary>
        /// Recomputed from GetFocusedTarget on each read, so it follows selection changes at once.
        /// </summary>
        public bool HasFocus { get { return GetFocusedTarget() != null; } }
        public IChallengeEntrance SelectedEntrance { get; private set; }

        CustomizableHangoutService customizableHangoutService;

        public FocusCameraHelperService(CustomizableHangoutService customizableHangoutService)
        {
            this.customizableHangoutService = customizableHangoutService;
        }

        public void SelectChallengeEntrance(IChallengeEntrance challengeEntrance)
        {
            SelectedEntrance = challengeEntrance;
        }

        public CameraFocusHelper.FocusTarget GetFocusedTarget()
        {
            if(customizableHangoutService.SelectedCustomizable != null)
            {
                return customizableHangoutService.SelectedCustomizable.GetFocusedTargetData();
            }
            if(SelectedEntrance != null)
            {
                return SelectedEntrance.GetFocusedTarget();
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when no customizable is selected, even if an entrance is selected.
        /// </summary>
        public int MemorabiliaCount()
        {
            if (customizableHangoutService.SelectedCustomizable != null)
            {
                return customizableHangoutService.Configuration.GetMemorabilias(customizableHangoutService.SelectedCustomizable.Location).Length;
            }
            return 0;
        }
    }
}
