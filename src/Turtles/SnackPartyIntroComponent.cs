/*
 * Fires the animator's "show" trigger on start, then reacts to tagged animation events passed on
 * by MecanimAnimationEvents. The "particles" tag plays the particle system and "done" publishes
 * SnackPartyIntroFinishedEvent through GlobalEvents. The handler is attached in Awake and detached
 * in OnDestroy. InjectDependencies must run before the done event arrives.
 */
using Telrotra.Utils.Animations;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class SnackPartyIntroComponent : MonoBehaviour
    {
        private static readonly int showParameterHash = Animator.StringToHash("show");

        [SerializeField]
        private MecanimAnimationEvents mecanimAnimationEvents = null;

        [SerializeField]
        private ParticleSystem particles = null;

        [SerializeField]
        private Animator anim = null;

        private GlobalEvents globalEvents;
        
        public void Awake()
        {
            mecanimAnimationEvents.AnimationEvent += OnAnimationEvent;
        }

        public void OnDestroy()
        {
            mecanimAnimationEvents.AnimationEvent -= OnAnimationEvent;
        }

        public void Start()
        {
            anim.SetTrigger(showParameterHash);
        }

        public void InjectDependencies(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
        }

        /// <summary>
        /// Tags are lower-cased before comparison, so their case does not matter. Any other tag is
        /// ignored.
        /// </summary>
        private void OnAnimationEvent(AnimationEvent e, Animator animator)
        {
            if(e.stringParameter.ToLower() == "particles")
            {
                particles.Play();
            }
            else if(e.stringParameter.ToLower() == "done")
            {
                globalEvents.Invoke(new SnackPartyIntroFinishedEvent());
            }
        }

    }
}
