/*
 * Starts the snack party outro animation once the remaining level time drops to
 * outroCountingDuration seconds, and raises the result-screen event when that animation sends a
 * "done" animation event. InjectDependencies has to run before the first Update, which reads the
 * snack party level and elapsed time every frame.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class SnackPartyOutroComponent : MonoBehaviour
    {
        private static readonly int showParameterHash = Animator.StringToHash("show");

        [SerializeField]
        private float outroCountingDuration = 5f;
        [SerializeField]
        private MecanimAnimationEvents mecanimAnimationEvents;
        [SerializeField]
        private BiomechanicStateHandler biomechanicStateHandler;
        [SerializeField]
        private Animator anim;

        private SnackPartyService snackPartyService;
        private GlobalEvents globalEvents;

        private bool triggeredOutro;

        public void Awake()
        {
            mecanimAnimationEvents.AnimationEvent += OnAnimationEvent;
            biomechanicStateHandler.BiomechanicStateExitedEvent += OnBiomechanicStateExitedEvent;
        }

        public void OnDestroy()
        {
            mecanimAnimationEvents.AnimationEvent -= OnAnimationEvent;
            biomechanicStateHandler.BiomechanicStateExitedEvent -= OnBiomechanicStateExitedEvent;
        }

        public void Update()
        {
            // Remaining time is Duration minus LevelTimePassed; with a 60 second level and the
            // default 5 seconds the trigger fires once 55 seconds have passed, and triggeredOutro
            // keeps it to a single trigger.
            if(triggeredOutro == false && snackPartyService.Level.Duration - snackPartyService.LevelTimePassed <= outroCountingDuration)
            {
                anim.SetTrigger(showParameterHash);
                triggeredOutro = true;
            }
        }

        public void InjectDependencies(GlobalEvents globalEvents, SnackPartyService snackPartyService)
        {
            this.snackPartyService = snackPartyService;
            this.globalEvents = globalEvents;
        }

        private void OnAnimationEvent(AnimationEvent e, Animator animator)
        {
            // The comparison lowercases the parameter first, so "Done" or "DONE" match too.
            if (e.stringParameter.ToLower() == "done")
            {
                globalEvents.Invoke(new ResultScreenTriggeredEvent());
            }
        }

        private void OnBiomechanicStateExitedEvent(string state)
        { }
    }
}
