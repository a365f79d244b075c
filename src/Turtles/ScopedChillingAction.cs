/*
 * Keeps the animator's "Chill" bool true for exactly as long as the scope runs, clearing it when
 * the scope stops.
 */
using Telrotra.Utils.Animations;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class ScopedChillingAction : ScopedStateAction<ScopedChillingAction>
    {
        private AnimatorWrapper animatorWrapper;
        /// <summary>
        /// The hash is computed once for the type, so starting and stopping only pass an integer.
        /// </summary>
        private static readonly int chillingAnimatorParamHash = Animator.StringToHash("Chill");

        public void InjectDependencies(AnimatorWrapper animatorWrapper)
        {
            this.animatorWrapper = animatorWrapper;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();
            animatorWrapper.SetBool(chillingAnimatorParamHash, true);
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            animatorWrapper.SetBool(chillingAnimatorParamHash, false);
        }
    }
}
