/*
 * Forwards the animation trigger carried by each dispenser tap to the dispenser's animator; the
 * subscription is made in InjectDependencies and is not removed here.
 */
using Telrotra.Utils.Actors;
using UnityEngine;

namespace Turtles
{
    public class DispenserAnimatorExecutor : Executor
    {
        DispenserAnimatorInfo dispenserAnimatorInfo;
        TappableInfo tappableInfo;

        public void InjectDependencies(DispenserAnimatorInfo dispenserAnimatorInfo, TappableInfo tappableInfo)
        {
            this.dispenserAnimatorInfo = dispenserAnimatorInfo;
            this.tappableInfo = tappableInfo;
            this.tappableInfo.TappedEvent += OnTappedEvent;
        }

        public void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier,
            string animationTrigger)
        {
            // Taps whose trigger is null, empty or only whitespace set no animator trigger.
            if (string.IsNullOrEmpty(animationTrigger) || string.IsNullOrWhiteSpace(animationTrigger))
            {
                return;
            }

            dispenserAnimatorInfo.SetTrigger(animationTrigger);
        }
    }
}
