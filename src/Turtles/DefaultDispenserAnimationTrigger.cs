/*
 * Holds one string constant, NONE, which is a single space, for dispenser animation triggers.
 */
using UnityEngine;

namespace Turtles
{
    public class DefaultDispenserAnimationTrigger
    {
        public const string NONE = " ";
    }
}
