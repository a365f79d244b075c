/*
 * Plays the turtle's tap animation and logs a "TappedTurtle" analytics action when the turtle is
 * tapped while this scope is active. The handler is attached to the tappable's event when the
 * scope starts and detached when it stops, so taps outside the scope do nothing here.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;


namespace Turtles
{
    public class AnimateTurtleOnTapped : ScopedStateAction<AnimateTurtleOnTapped>
    {
        private TappableInfo tappableInfo;
        private HangoutTurtleAnimationExecutor hangoutTurtleAnimationExecutor;
        private CustomizableHangoutService customizableHangoutService;
        private GenericTurtleInfo turtleInfo;

        public void InjectDependencies(TappableInfo tappableInfo, HangoutTurtleAnimationExecutor hangoutTurtleAnimationExecutor, CustomizableHangoutService customizableHangoutService, GenericTurtleInfo turtleInfo)
        {
            this.tappableInfo = tappableInfo;
            this.hangoutTurtleAnimationExecutor = hangoutTurtleAnimationExecutor;
            this.customizableHangoutService = customizableHangoutService;
            this.turtleInfo = turtleInfo;
        }

        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            // Taps during hangout customization are ignored, so neither the analytics action nor
            // the animation fires while the player edits the space.
            if (!customizableHangoutService.IsCustomizing)
            {
                var dataDictionary = new System.Collections.Generic.Dictionary<string, string>
                {
                    { "TurtleName", turtleInfo.turtleName.ToString() }
                };
                Analytics.TrackAction("TappedTurtle", dataDictionary);

                hangoutTurtleAnimationExecutor.PlayTappedAnimation();
            }
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            tappableInfo.TappedEvent += OnTappedEvent;
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            // Detaching on stop keeps repeated start and stop cycles from stacking handlers on the
            // same tappable.
            tappableInfo.TappedEvent -= OnTappedEvent;
        }
    }
}
