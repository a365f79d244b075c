/*
 * Handles the player giving an item to the turtle by tapping it. When the turtle wants something,
 * a tap asks the player's inventory to reserve the wanted item against this turtle's root object,
 * then dispatches a ReceivedConsumableEvent on the turtle's own channel.
 */
using System;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    public class ReceiveConsumableExecutor : Executor, IDisposable
    {
        private IEventDispatcher communicationChannel;
        private TurtleSnackPartyInfo turtleSnackPartyInfo;
        private TappableInfo tappableInfo;
        private PlayerService playerService;
        private GameObject root;

        public void InjectDependencies(TurtleSnackPartyInfo turtleSnackPartyInfo, PlayerService playerService, TappableInfo tappableInfo,
            IEventDispatcher communicationChannel, [InjectionIdentifier("ROOT_GAMEOBJECT")] GameObject root)
        {
            this.communicationChannel = communicationChannel;
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
            this.playerService = playerService;
            this.tappableInfo = tappableInfo;
            // The tap handler is attached at injection and stays until Dispose.
            this.tappableInfo.TappedEvent += OnTappedEvent;
            this.root = root;
        }

        public void Dispose()
        {
            tappableInfo.TappedEvent -= OnTappedEvent;
        }

        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            // With no current desire, taps are ignored and no event is sent.
            if (turtleSnackPartyInfo.CurrentDesire != null)
            {
                var inventory = playerService.PlayerActor.GetInfo<InventoryInfo>();
                CheckConsumableItem(inventory);
            }
        }

        private void CheckConsumableItem(InventoryInfo inventoryInfo)
        {
            var wasCorrectConsumable = inventoryInfo.TryReserveItem(turtleSnackPartyInfo.CurrentDesire, root);
            // The event is sent whether or not the reservation succeeded; its data is whatever
            // item is now reserved for root, or null when none is.
            communicationChannel.Invoke(new ReceivedConsumableEvent(inventoryInfo.GetReservedItem(root)?.ConsumableData, wasCorrectConsumable));
        }
    }
}
