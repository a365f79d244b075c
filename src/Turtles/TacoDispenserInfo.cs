/*
 * Turns taps on the taco dispenser into two events: an identifier of "shells" (in any case) raises
 * AddShellsEvent, and "stuffing" raises AddStuffingEvent. The class also holds the taco slots,
 * which Dispose empties after unsubscribing the tap handler.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using UnityEngine;

namespace Turtles
{
    public class TacoDispenserInfo : Info
    {
        private TappableInfo tappableInfo;

        public event Action AddShellsEvent;
        public event Action AddStuffingEvent;

        public List<TacoItemSlot> Slots { get; } = new List<TacoItemSlot>();

        public void InjectDependencies(TappableInfo tappableInfo)
        {
            this.tappableInfo = tappableInfo;
            tappableInfo.TappedEvent += OnTappedEvent;
        }

        public void Dispose()
        {
            tappableInfo.TappedEvent -= OnTappedEvent;

            // Each pass takes the item out of slot 0, destroys that item and the slot's object,
            // then removes the slot, until none remain.
            while(Slots.Count > 0)
            {
                Slots[0].GetItem(true)?.Destroy();
                UnityEngine.Object.Destroy(Slots[0].Transform.gameObject);

                Slots.RemoveAt(0);
            }
        }

        private void OnTappedEvent(Vector3 position, Consumable consumable, string identifier, string animationTrigger)
        {
            if(identifier.ToLower() == "shells")
            {
                AddShellsEvent?.Invoke();
            }
            else if(identifier.ToLower() == "stuffing")
            {         
                AddStuffingEvent?.Invoke();
            }
        }
    }
}
