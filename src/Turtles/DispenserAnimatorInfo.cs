using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Allows for generic setup for Dispensers to control animation.
    /// </summary>
    public class DispenserAnimatorInfo : Info
    {
        public AnimatorWrapper AnimatorWrapper { get; private set; }

        public void InjectDependencies(AnimatorWrapper animator)
        {
            AnimatorWrapper = animator;
        }

        /// <summary>
        /// Sets trigger if trigger exists on animator.
        /// </summary>
        public void SetTrigger(string parameter)
        {
            // Names are hashed on every call; failures only log a warning so a missing parameter
            // does not stop play.
            if (!AnimatorWrapper.TrySetTrigger(Animator.StringToHash(parameter)))
                Debug.LogWarning($"SetTrigger ({parameter}) failed.");
        }

        /// <summary>
        /// Resets trigger if trigger exists on animator.
        /// </summary>
        public void ResetTrigger(string parameter)
        {
            if (!AnimatorWrapper.TryResetTrigger(Animator.StringToHash(parameter)))
                Debug.LogWarning($"ResetTrigger ({parameter}) failed.");
        }

        /// <summary>
        /// Sets bool if bool exists on animator.
        /// </summary>
        public void SetBool(string parameter, bool value)
        {
            if (!AnimatorWrapper.TrySetBool(Animator.StringToHash(parameter), value))
                Debug.LogWarning($"SetBool ({parameter}, {value}) failed.");
        }

        /// <summary>
        /// Gets bool if bool exists on animator.
        /// </summary>
        public bool GetBool(string parameter)
        {
            if (!AnimatorWrapper.TryGetBool(Animator.StringToHash(parameter), out bool boolValue))
                Debug.LogWarning($"GetBool ({parameter}) failed.");
            // On failure this returns the default false after the warning.
            return boolValue;
        }

        /// <summary>
        /// Sets float if float exists on animator.
        /// </summary>
        public void SetFloat(string parameter, float value)
        {
            if (!AnimatorWrapper.TrySetFloat(Animator.StringToHash(parameter), value))
                Debug.LogWarning($"SetFloat ({parameter}, {value}) failed.");
        }
    }
}
