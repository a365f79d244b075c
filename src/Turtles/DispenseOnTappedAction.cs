/*
 * A state action that hands the player a new consumable of a fixed, inspector-chosen type on each
 * dispenser tap while its state runs. It subscribes to the tap event when the state starts and
 * unsubscribes when the state stops, so taps outside the state do nothing here.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class DispenseOnTappedAction : StateAction
    {
        [SerializeField] private Consumable dispensableItem;

        TappableInfo tappableInfo;
        DispenserExecutor dispenserExecutor;
        ConsumableFactoryService consumableFactory;


        public void InjectDependencies(TappableInfo tappableInfo, DispenserExecutor dispenserExecutor, ConsumableFactoryService consumableFactory)
        {
            this.tappableInfo = tappableInfo;
            this.dispenserExecutor = dispenserExecutor;
            this.consumableFactory = consumableFactory;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            tappableInfo.TappedEvent += OnTappedEvent;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();

            tappableInfo.TappedEvent -= OnTappedEvent;
        }

        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            // The tap's own consumable, identifier and trigger are ignored. The item is spawned
            // with no parent, and the bool returned by ProvidePlayerWithItem is discarded.
            dispenserExecutor.ProvidePlayerWithItem(consumableFactory.SpawnConsumable(dispensableItem, null));
        }
    }
}
