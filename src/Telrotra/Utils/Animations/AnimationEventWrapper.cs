using Telrotra.Utils.Events;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// An animation event as it travels on an event dispatcher, with the animator that raised it
    /// (null for one raised by a timeline). The lower-case fields mirror AnimationEvent.
    /// </summary>
    public class AnimationEventWrapper : IEvent
    {
        public readonly AnimationEvent AnimationEvent;
        public readonly Animator Animator;

        public readonly string stringParameter;
        public readonly float floatParameter;
        public readonly int intParameter;

        public AnimationEventWrapper(AnimationEvent evt, Animator animator)
        {
            AnimationEvent = evt;
            Animator = animator;
            stringParameter = evt.stringParameter ?? "";
            floatParameter = evt.floatParameter;
            intParameter = evt.intParameter;
        }
    }
}
