/*
 * A rule that holds while the customizable hangout service reports customising is in progress, or
 * while it is not when inverted is set.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class IsCustomisingMemorabiliaRule : Rule
    {
        [SerializeField] private bool inverted;

        CustomizableHangoutService customizableHangoutService;

        public override string DisplayName
        {
            get
            {
                // Gives "is customising memorabilia", or "Is not customising memorabilia" when
                // inverted.
                return (inverted ? "Is not" : "is") + " customising memorabilia";
            }
        }

        public override bool Valid
        {
            get
            {
                if (!inverted)
                {
                    return customizableHangoutService.IsCustomizing;
                }
                else
                {
                    return !customizableHangoutService.IsCustomizing;
                }
            }
        }

        public void InjectDependencies(CustomizableHangoutService customizableHangoutService)
        {
            this.customizableHangoutService = customizableHangoutService;
        }
    }
}
