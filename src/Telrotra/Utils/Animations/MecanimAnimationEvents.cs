using System;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// Receives the animation events of the clips played by the Animator on this GameObject and
    /// raises them as C# events with that Animator. A clip event calls OnAnimationEvent; one that
    /// should spawn something calls OnAnimationSpawnEvent.
    /// </summary>
    public class MecanimAnimationEvents : MonoBehaviour
    {
        public event Action<AnimationEvent, Animator> AnimationEvent;
        public event Action<AnimationEvent, Animator> AnimationSpawnEvent;

        private Animator animator;

        private Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<Animator>();
                }
                return animator;
            }
        }

        public void OnAnimationEvent(AnimationEvent evt)
        {
            AnimationEvent?.Invoke(evt, Animator);
        }

        public void OnAnimationSpawnEvent(AnimationEvent evt)
        {
            AnimationSpawnEvent?.Invoke(evt, Animator);
        }
    }
}
