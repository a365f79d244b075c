/*
 * Trigger names passed as strings to dispenser animators, which hash them.
 */
namespace Turtles
{
    public class DispenserAnimationTriggers
    {
        public const string TopTap = "TopTap";
        public const string MiddleTap = "MiddleTap";
        public const string BottomTap = "BottomTap";
        public const string MachineStationTap = "MachineStationTap";
        public const string ToppingStrawberryTap = "ToppingStrawberryTap";
        public const string ToppingMangoTap = "ToppingMangoTap";
        /// <summary>
        /// The constant's name differs from the parameter it holds; the animator only sees the
        /// string value.
        /// </summary>
        public const string SelectedPizza = "PizzaSpawn";
        public const string TapToppingPepperoni = "TapToppingPepperoni";
        public const string TapToppingPineapple = "TapToppingPineapple";
        public const string TapToppingVeggie = "TapToppingVeggie";
    }
}
