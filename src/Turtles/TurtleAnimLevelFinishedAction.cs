/*
 * Fires the animator's "GameEnd" trigger once each time its state starts; the parameter hash is
 * computed once and shared by all instances.
 */
using Telrotra.Utils.Animations;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class TurtleAnimLevelFinishedAction : StateAction
    {
        private AnimatorWrapper animationWrapper;

        private static readonly int levelFinishedParameterHash = Animator.StringToHash("GameEnd");

        public void InjectDependencies(AnimatorWrapper animationWrapper)
        {
            this.animationWrapper = animationWrapper;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            animationWrapper.SetTrigger(levelFinishedParameterHash);
        }
    }
}
