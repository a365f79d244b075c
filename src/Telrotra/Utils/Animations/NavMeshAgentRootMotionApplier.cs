using UnityEngine;
using UnityEngine.AI;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// Applies an animator's root motion to a NavMeshAgent each frame: translation through the
    /// agent, so it stays on the navigation mesh, and rotation on the agent's transform. Either can
    /// be turned off.
    /// </summary>
    public class NavMeshAgentRootMotionApplier : MonoBehaviour
    {
        private AnimatorWrapper animatorWrapper;
        private NavMeshAgent navMeshAgent;
        private bool applyTranslation;
        private bool applyRotation;

        public void Initialize(AnimatorWrapper animator, NavMeshAgent navMeshAgent, bool applyTranslation, bool applyRotation)
        {
            this.animatorWrapper = animator;
            this.navMeshAgent = navMeshAgent;
            this.applyTranslation = applyTranslation;
            this.applyRotation = applyRotation;
        }

        // Called every time after the animator has been evaluated.
        public void OnAnimatorMove()
        {
            // A disabled agent is off the mesh and cannot be moved.
            if (animatorWrapper == null || !navMeshAgent || !navMeshAgent.isActiveAndEnabled || !animatorWrapper.HasRootMotion)
            {
                return;
            }

            if (applyRotation)
            {
                navMeshAgent.transform.rotation = animatorWrapper.DeltaRotation * navMeshAgent.transform.rotation;
            }

            if (applyTranslation)
            {
                navMeshAgent.Move(animatorWrapper.DeltaPosition);
            }
        }
    }
}
