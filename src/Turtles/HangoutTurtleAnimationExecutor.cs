/*
 * Fires the "Tap" trigger on the turtle's animator when asked; the parameter hash is computed once
 * and shared, so each call only passes an integer.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using UnityEngine;

namespace Turtles
{
    public class HangoutTurtleAnimationExecutor : Executor
    {
        private AnimatorWrapper animatorWrapper;
        private static readonly int ANIMATOR_PARAM_TAP = Animator.StringToHash("Tap");

        public void InjectDependencies(AnimatorWrapper animatorWrapper)
        {
            this.animatorWrapper = animatorWrapper;
        }

        public void PlayTappedAnimation()
        {
            animatorWrapper.SetTrigger(ANIMATOR_PARAM_TAP);
        }
    }
}
