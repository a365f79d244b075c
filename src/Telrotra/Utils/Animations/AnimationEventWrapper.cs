using Telrotra.Utils.Events;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// An animation event as it travels on an event dispatcher, raised by an animator or (with a
    /// null animator) by a timeline. stringParameter mirrors AnimationEvent's.
    /// </summary>
    public class AnimationEventWrapper : IEvent
    {
        public readonly string stringParameter;

        public AnimationEventWrapper(AnimationEvent evt, Animator animator)
        {
            stringParameter = evt.stringParameter;
        }
    }
}
