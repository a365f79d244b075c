/*
 * When its state starts, plays the feeding animation for a correct or wrong item and, for a
 * correct one, removes the thought bubble.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class ReceivedItemAction : StateAction
    {
        [SerializeField]
        private bool wasCorrectItem;

        private ThoughtBubbleExecutor thoughtBubbleExecutor;
        private SnackPartyTurtleAnimationExecutor turtleAnimationExecutor;
        private TurtleSnackPartyInfo turtleSnackPartyInfo;

        public void InjectDependencies(SnackPartyTurtleAnimationExecutor turtleAnimationExecutor, ThoughtBubbleExecutor thoughtBubbleExecutor, TurtleSnackPartyInfo turtleSnackPartyInfo)
        {
            this.thoughtBubbleExecutor = thoughtBubbleExecutor;
            this.turtleAnimationExecutor = turtleAnimationExecutor;
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            // The turtle's configured arm side is passed so the animation grabs with the matching
            // arm.
            turtleAnimationExecutor.FeedItem(wasCorrectItem, turtleSnackPartyInfo.GrabsDrinkWithLeftArm);

            if (wasCorrectItem)
            {
                thoughtBubbleExecutor.DestroyBubble();
            }
        }
    }
}
