/*
 * Rule that reports whether the turtle's animation executor is holding an item being consumed. A
 * serialized flag flips both the result and the display name.
 */
using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Turtles;

namespace Turtles
{
    public class IsConsumingItem : Rule
    {
        [SerializeField]
        private bool inverted;

        /// <summary>
        /// Set by InjectDependencies. Its IsConsumingItem is true from the moment a fed item is
        /// reserved until the eat routine clears it.
        /// </summary>
        private SnackPartyTurtleAnimationExecutor turtleAnimationExecutor;

        /// <summary>
        /// The display name follows the flag; for example, it reads "Is not consuming item" when
        /// inverted.
        /// </summary>
        public override string DisplayName { get { return (inverted ? "Is not" : "Is") + " consuming item"; } }
        public override bool Valid {
            get {
                if(!inverted)
                {
                    return turtleAnimationExecutor.IsConsumingItem;
                }
                else
                {
                    return !turtleAnimationExecutor.IsConsumingItem;
                }

            }
        }

        public void InjectDependencies(SnackPartyTurtleAnimationExecutor turtleAnimationExecutor)
        {
            this.turtleAnimationExecutor = turtleAnimationExecutor;
        }
    }
}
