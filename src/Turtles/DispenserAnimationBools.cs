/*
 * Animator bool names offered as topping choices in ToppingMapping's constant-tag attribute.
 */
namespace Turtles
{
    public class DispenserAnimationBools
    {
        public const string ToppingPepperoni = "ToppingPepperoni";
        public const string ToppingPineapple = "ToppingPineapple";
        public const string ToppingVeggie = "ToppingVeggie";
    }
}
