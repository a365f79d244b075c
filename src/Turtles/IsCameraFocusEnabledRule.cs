/*
 * A rule that holds while the focus camera service reports a focus, or while it reports none when
 * inverted is set.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class IsCameraFocusEnabledRule : Rule
    {
        [SerializeField] private bool inverted;

        FocusCameraHelperService focusCameraHelperService;

        public override string DisplayName
        {
            get
            {
                // Gives "is focused on something", or "Is not focused on something" when inverted.
                return (inverted ? "Is not" : "is") + " focused on something";
            }
        }

        public override bool Valid
        {
            get
            {
                if (!inverted)
                {
                    return focusCameraHelperService.HasFocus;
                }
                else
                {
                    return !focusCameraHelperService.HasFocus;
                }
            }
        }

        public void InjectDependencies(FocusCameraHelperService focusCameraHelperService)
        {
            this.focusCameraHelperService = focusCameraHelperService;
        }
    }
}
