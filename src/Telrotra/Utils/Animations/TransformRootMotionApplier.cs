/*
 * Copies the animator's root-motion deltas for each evaluation into public properties and, when a
 * target transform is set and the animator reports root motion, moves that transform by them in
 * world space. Initialize must run first. Until then OnAnimatorMove leaves the properties and the
 * target unchanged, and each apply flag can switch off its half of the motion.
 */
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    public class TransformRootMotionApplier : MonoBehaviour
    {
        public Vector3 AnimationTranslationDelta { get; private set; }
        public Vector3 AnimationRotationDelta { get; private set; }

        private AnimatorWrapper animatorWrapper;
        private Transform targetTransform;
        private bool applyTranslation = true;
        private bool applyRotation = true;

        public void Initialize(AnimatorWrapper animator, Transform targetTransform, bool applyTranslation = true, bool applyRotation = true)
        {
            this.animatorWrapper = animator;
            this.targetTransform = targetTransform;
            this.applyTranslation = applyTranslation;
            this.applyRotation = applyRotation;
        }

        // Called every time after the animator has been evaluated.
        public void OnAnimatorMove()
        {
            if (this.animatorWrapper != null) 
            {
                AnimationTranslationDelta = animatorWrapper.DeltaPosition;
                // The rotation delta is stored as Euler angles in degrees, so a turn of -1 degree
                // around Y reads as (0, 359, 0); Rotate with those angles still turns by the same
                // amount.
                AnimationRotationDelta = animatorWrapper.DeltaRotation.eulerAngles;

                // apply root motion to target
                if (targetTransform && animatorWrapper.HasRootMotion)
                {
                    if (this.applyRotation)
                    {
                        targetTransform.Rotate(AnimationRotationDelta, Space.World);
                    }

                    if (this.applyTranslation)
                    {
                        targetTransform.Translate(AnimationTranslationDelta, Space.World);
                    }
                }
            } 
        }
    }
}
