using UnityEngine;

namespace Telrotra.Utils.Extensions
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// True when the animator's controller declares a parameter with exactly that name.
        /// </summary>
        public static bool HasParameter(this Animator animator, string name)
        {
            foreach (AnimatorControllerParameter parameter in animator.parameters)
            {
                if (parameter.name == name) return true;
            }
            return false;
        }
    }
}
