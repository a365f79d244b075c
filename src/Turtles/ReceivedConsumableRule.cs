/*
 * Rule whose validity is set by ReceivedConsumableEvents on the injected dispatcher instead of
 * being computed on read. It subscribes when activated and unsubscribes when deactivated. It
 * stores whether the last event's correctness matches the inverted flag.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Events;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class ReceivedConsumableRule : Rule
    {
        [SerializeField]
        private bool isInverted;
        /// <summary>
        /// Holds the outcome of the last event. It is not reset on activation, so a value from an
        /// earlier activation stays until a new event arrives.
        /// </summary>
        private bool isValid;

        private IEventDispatcher communicationChannel;

        public override bool Valid { get { return isValid; } }

        public override string DisplayName { get { return "Received " + (isInverted ? "in" : "") + "correct consumable."; } }

        /// <summary>
        /// Must be called before OnActivate, which subscribes through this channel.
        /// </summary>
        public void InjectDependencies(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        public override void OnActivate()
        {
            base.OnActivate();
            communicationChannel.Subscribe<ReceivedConsumableEvent>(OnReceivedConsumableEvent);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            communicationChannel.Unsubscribe<ReceivedConsumableEvent>(OnReceivedConsumableEvent);
        }

        private void OnReceivedConsumableEvent(ReceivedConsumableEvent receivedConsumableEvent)
        {
            // Example: with isInverted true, an event whose IsCorrect is false makes the rule
            // valid.
            isValid = isInverted ? !receivedConsumableEvent.IsCorrect : receivedConsumableEvent.IsCorrect;
        }
    }
}
