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
        public Vector3 AnimationTranslationDelta { get; private set; }
        public Quaternion AnimationRotationDelta { get; private set; } = Quaternion.identity;

        private AnimatorWrapper animatorWrapper;
        private NavMeshAgent navMeshAgent;
        private bool applyTranslation = true;
        private bool applyRotation = true;

        public void Initialize(AnimatorWrapper animator, NavMeshAgent navMeshAgent, bool applyTranslation = true, bool applyRotation = true)
        {
            this.animatorWrapper = animator;
            this.navMeshAgent = navMeshAgent;
            this.applyTranslation = applyTranslation;
            this.applyRotation = applyRotation;
        }

        // Called every time after the animator has been evaluated.
        public void OnAnimatorMove()
        {
            if (animatorWrapper == null)
            {
                return;
            }

            AnimationTranslationDelta = animatorWrapper.DeltaPosition;
            AnimationRotationDelta = animatorWrapper.DeltaRotation;

            // A disabled agent is off the mesh and cannot be moved.
            if (!navMeshAgent || !navMeshAgent.isActiveAndEnabled || !animatorWrapper.HasRootMotion)
            {
                return;
            }

            if (applyRotation)
            {
                navMeshAgent.transform.rotation = AnimationRotationDelta * navMeshAgent.transform.rotation;
            }

            if (applyTranslation)
            {
                navMeshAgent.Move(AnimationTranslationDelta);
            }
        }
    }
}
