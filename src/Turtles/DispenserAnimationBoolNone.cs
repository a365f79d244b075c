/*
 * Holds the single-space constant offered as the "none" topping-bool choice.
 */
namespace Turtles
{
    public class DispenserAnimationBoolNone
    {
        public const string NONE = " ";
    }
}
