/*
 * Tappable that forwards each tap, together with its inspector-set consumable, identifier and
 * animation trigger, to TappedEvent subscribers. Unlike SimpleTappableObject, it runs the base
 * handling before raising its event.
 */
using Telrotra.Utils.Attributes;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Gameplay wrapper for the simple tappable object
    /// </summary>
    public class TappableObject : TappableObjectBase
    {
        [SerializeField]
        private Consumable consumable = Consumable.NONE;

        [SerializeField]
        private GameObject graphicReference;

        /// <summary>
        /// Passed to subscribers as the identifier argument; it stays "Default" unless set in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private string extraIdentifier = "Default";

        [SerializeField]
        [ConstantTag(
            typeof(string),
            typeof(DefaultDispenserAnimationTrigger),
            typeof(DispenserAnimationTriggers))]
        private string animationTrigger;

        public delegate void TappedDelegate(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger);

        public event TappedDelegate TappedEvent;

        public GameObject GraphicReference => graphicReference;

        public Consumable Consumable => consumable;

        public string ExtraIdentifier => extraIdentifier;

        public string AnimationTrigger => animationTrigger;

        /// <summary>
        /// The collider goes only to the base call; subscribers receive the tap point and the
        /// configured values.
        /// </summary>
        public override void Tap(Vector3 tappedPoint, Collider collider)
        {
            base.Tap(tappedPoint, collider);

            TappedEvent?.Invoke(tappedPoint, consumable, extraIdentifier, animationTrigger);
        }
    }
}
