using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// Gives access to an Animator by parameter and state hashes. The Try methods first check that
    /// the controller has a parameter of that name and kind, so a controller lacking it is not
    /// an error: they return false and leave the animator as it is.
    /// </summary>
    public class AnimatorWrapper
    {
        private readonly Animator animator;
        // The parameters of the controller they were read from, by name hash.
        private RuntimeAnimatorController parametersController;
        private Dictionary<int, AnimatorControllerParameterType> parameterTypes;

        public AnimatorWrapper(Animator animator)
        {
            this.animator = animator;
        }

        /// <summary>
        /// False once the animator is destroyed or while it has no controller.
        /// </summary>
        public bool IsValid => animator != null && animator.runtimeAnimatorController != null;

        public int LayerCount => animator.layerCount;

        /// <summary>
        /// Whether the animator's root motion is applied. Setting it false stops applying it.
        /// </summary>
        public bool HasRootMotion
        {
            get { return animator.hasRootMotion && animator.applyRootMotion; }
            set { animator.applyRootMotion = value; }
        }

        public Vector3 DeltaPosition => animator.deltaPosition;

        public Quaternion DeltaRotation => animator.deltaRotation;

        public RuntimeAnimatorController RuntimeAnimatorController
        {
            set { animator.runtimeAnimatorController = value; }
        }

        public bool GetBool(int hash) => animator.GetBool(hash);
        public float GetFloat(int hash) => animator.GetFloat(hash);
        public int GetInteger(int hash) => animator.GetInteger(hash);
        public void SetBool(int hash, bool value) => animator.SetBool(hash, value);
        public void SetFloat(int hash, float value) => animator.SetFloat(hash, value);
        public void SetInteger(int hash, int value) => animator.SetInteger(hash, value);
        public void SetTrigger(int hash) => animator.SetTrigger(hash);

        public bool TrySetTrigger(int hash)
        {
            if (!HasParameter(hash, AnimatorControllerParameterType.Trigger)) return false;
            animator.SetTrigger(hash);
            return true;
        }

        public bool TryResetTrigger(int hash)
        {
            if (!HasParameter(hash, AnimatorControllerParameterType.Trigger)) return false;
            animator.ResetTrigger(hash);
            return true;
        }

        public bool TrySetBool(int hash, bool value)
        {
            if (!HasParameter(hash, AnimatorControllerParameterType.Bool)) return false;
            animator.SetBool(hash, value);
            return true;
        }

        public bool TryGetBool(int hash, out bool value)
        {
            value = false;
            if (!HasParameter(hash, AnimatorControllerParameterType.Bool)) return false;
            value = animator.GetBool(hash);
            return true;
        }

        public bool TrySetFloat(int hash, float value)
        {
            if (!HasParameter(hash, AnimatorControllerParameterType.Float)) return false;
            animator.SetFloat(hash, value);
            return true;
        }

        public float GetLayerWeight(int layer) => animator.GetLayerWeight(layer);
        public void SetLayerWeight(int layer, float weight) => animator.SetLayerWeight(layer, weight);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => animator.GetCurrentAnimatorStateInfo(layer);
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => animator.GetCurrentAnimatorClipInfo(layer);
        public int GetCurrentAnimatorStateHash(int layer) => animator.GetCurrentAnimatorStateInfo(layer).fullPathHash;
        public void Play(int stateHash, int layer, float normalizedTime) => animator.Play(stateHash, layer, normalizedTime);
        public void Rebind() => animator.Rebind();

        /// <summary>
        /// Evaluates every layer at the current time without advancing it, so the pose matches
        /// states set with Play at once.
        /// </summary>
        public void ResampleAllLayers() => animator.Update(0f);

        /// <summary>
        /// Reads every parameter of the controller, which allocates: not for use each frame.
        /// </summary>
        public IEnumerable<AnimatorControllerParameter> ExpensiveEnumerationOfParametersForEditorAndDebuggingPurposesOnly()
        {
            return animator.parameters;
        }

        private bool HasParameter(int hash, AnimatorControllerParameterType type)
        {
            if (!IsValid) return false;
            if (parameterTypes == null || parametersController != animator.runtimeAnimatorController)
            {
                parametersController = animator.runtimeAnimatorController;
                parameterTypes = new Dictionary<int, AnimatorControllerParameterType>();
                foreach (AnimatorControllerParameter parameter in animator.parameters)
                {
                    parameterTypes[parameter.nameHash] = parameter.type;
                }
            }
            return parameterTypes.TryGetValue(hash, out AnimatorControllerParameterType found) && found == type;
        }
    }
}
