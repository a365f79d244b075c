/*
 * Collects the TappableObject components under an actor's graphic and relays their taps while
 * TappingEnabled is true. Each tap is sent both as a global OnTappedConsumableEvent and as this
 * object's own TappedEvent. It also reports which consumables the current snack-party level allows
 * and finds the tappable for a given consumable. InjectDependencies must run first because it
 * fills TappableObjects, and Dispose unhooks that same list.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class TappableInfo : Info, IDisposable
    {
        public event TappableObject.TappedDelegate TappedEvent;

        public List<TappableObject> TappableObjects { get; private set; }

        public bool TappingEnabled { get; set; } = true;

        private GlobalEvents globalEvents;
        private SnackPartyService snackPartyService;

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic, GlobalEvents globalEvents, SnackPartyService snackPartyService)
        {
            this.globalEvents = globalEvents;
            this.snackPartyService = snackPartyService;
            // The list is fixed at this point; tappables added under the graphic later are not
            // tracked.
            TappableObjects = new List<TappableObject>(graphic.GetComponentsInChildren<TappableObject>());
            foreach (TappableObject tappable in TappableObjects)
            {
                tappable.TappedEvent += OnTappedEvent;
            }
        }

        public void Dispose()
        {
            foreach (TappableObject tappable in TappableObjects)
            {
                tappable.TappedEvent -= OnTappedEvent;
            }
        }

        public List<Consumable> GetAvailableConsumables()
        {
            List<Consumable> availableConsumables = new List<Consumable>();
            foreach (TappableObject tappable in TappableObjects)
            {
                // Skips NONE and any consumable the current level disables; two tappables with the
                // same consumable add it twice.
                if (tappable.Consumable != Consumable.NONE && snackPartyService.Level.IsConsumableEnabled(tappable.Consumable))
                {
                    availableConsumables.Add(tappable.Consumable);
                }
            }
            return availableConsumables;
        }

        public TappableObject GetTappable(Consumable consumable, string extraIdentifier = null)
        {
            foreach (TappableObject tappable in TappableObjects)
            {
                // With no extraIdentifier, the first tappable with that consumable wins. Otherwise
                // ExtraIdentifier must also match, ignoring case through ToLower.
                if (tappable.Consumable == consumable && extraIdentifier == null || tappable.Consumable == consumable && extraIdentifier != null && tappable.ExtraIdentifier.ToLower() == extraIdentifier.ToLower())
                {
                    return tappable;
                }

            }
            return null;
        }

        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            // While tapping is disabled, taps are dropped rather than queued.
            if (TappingEnabled)
            {
                globalEvents.Invoke(new OnTappedConsumableEvent(tappedPoint, consumable, identifier, animationTrigger));
                TappedEvent?.Invoke(tappedPoint, consumable, identifier, animationTrigger);
            }
        }
    }
}
