/*
 * Holds serialized settings for a drinks dispenser: a layout for each consumable batch (tray
 * asset, row width, alignment, spacing, drink caps), random placement offsets, an animator
 * container prefab and a fridge close time. InjectDependencies collects the tappable objects whose
 * extra identifier is "refill" and subscribes to the tappable's tap event. Taps with a "refill"
 * identifier are forwarded as RefillEvent, carrying the tapped consumable. Dispose unsubscribes
 * that handler and empties every batch's slots, so it relies on InjectDependencies having set
 * tappableInfo first.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    public class DrinksDispenserInfo : Info, IDisposable
    {
        /// <summary>
        /// Layout for one batch of a single consumable; Slots is filled at runtime and emptied by
        /// Dispose.
        /// </summary>
        [Serializable]
        public class BeverageBatchData : IDisposable
        {
            public enum Allignment
            {
                Left,
                Right
            }

            [SerializeField] private Consumable consumable;
            [SerializeField, GuidResource(typeof(GameObject))]
            private string tray;
            [SerializeField] private int width = 2;
            [SerializeField] private Allignment allignment;
            [SerializeField] private float spacing = 0.1f;
            [SerializeField] private float spacingDepth = 0.1f;

            /// <summary>
            /// The tooltip expects exactly three entries; the defaults are 6, 4 and 3, and nothing
            /// here checks the length.
            /// </summary>
            [SerializeField, Tooltip("always has a length of 3")] private int[] maxDrinksPerEnabledAmount = new int[] { 6, 4, 3 };
            
            public List<ConsumableItemSlot> Slots { get; set; } = new List<ConsumableItemSlot>();
            public Consumable Consumable 
            { 
                get => consumable; 
            }

            public GameObject Tray
            {
                // Loads the tray asset from its GUID on every read; nothing is cached here.
                get => tray.LoadGUID<GameObject>();
            }

            public int Width 
            { 
                get => width; 
            }

            public float Spacing 
            { 
                get => spacing; 
            }

            public float SpacingDepth 
            { 
                get => spacingDepth; 
            }

            public Allignment BeverageAllignment 
            { 
                get => allignment; 
            }

            public int[] MaxDrinks
            {
                get => maxDrinksPerEnabledAmount;
            }

            public void Dispose()
            {
                // Always works on slot 0 and removes it at the end of the pass, so the loop stops
                // once the list is empty. GetItem(true) takes the item out of the slot, and the
                // null-conditional skips slots with no item.
                while(Slots.Count > 0)
                {
                    Slots[0].GetItem(true)?.Destroy();
                    // A slot whose Transform is already gone is just removed from the list.
                    if(Slots[0].Transform != null)
                        UnityEngine.Object.Destroy(Slots[0].Transform.gameObject);

                    Slots.RemoveAt(0);
                }
            }
        }

        public string Appear 
        { 
            get => "Appear"; 
        }
        public string Open 
        { 
            get => "Open"; 
        }

        public List<TappableObject> Refillers { get; private set; }

        public BeverageBatchData[] Beverages 
        { 
            get => beverages; 
        }

        public float RandomRotationalOffset 
        { 
            get => randomRotationalOffset; 
        }

        public float RandomPositionalOffset 
        { 
            get => randomPositionalOffset; 
        }

        /// <summary>
        /// Raised by OnTappedEvent with the consumable from a "refill" tap.
        /// </summary>
        public Action<Consumable> RefillEvent;

        private TappableInfo tappableInfo;

        [SerializeField] private float randomRotationalOffset = 30f;
        [SerializeField] private float randomPositionalOffset = 0.03f;

        [SerializeField]
        private BeverageBatchData[] beverages;

        [SerializeField, GuidResource(typeof(Animator))]
        private string beverageAnimatorContainerPrefab;

        public Animator BeverageAnimatorContainerPrefab
        {
            get => beverageAnimatorContainerPrefab.LoadGUID<Animator>();
        }

        [SerializeField]
        private float closeFridgeTime = 3.0f;

        public float CloseFridgeTime
        {
            get { return closeFridgeTime; }
        }

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic, TappableInfo tappableInfo)
        {
            this.tappableInfo = tappableInfo;

            Refillers = new List<TappableObject>();
            // Matching is case-insensitive, so "Refill" and "REFILL" also qualify.
            foreach (TappableObject obj in tappableInfo.TappableObjects)
            {
                if (obj.ExtraIdentifier.ToLower() == "refill")
                {
                    Refillers.Add(obj);
                }
            }

            tappableInfo.TappedEvent += OnTappedEvent;
        }

        public void Dispose()
        {
            tappableInfo.TappedEvent -= OnTappedEvent;

            for (int i = 0; i < beverages.Length; i++)
            {
                beverages[i].Dispose();
            }
        }

        /// <summary>
        /// Linear search by reference equality; returns the first batch configured for the
        /// consumable, or null if there is none.
        /// </summary>
        public BeverageBatchData GetBeverageBatchData(Consumable consumable)
        {
            for (int i = 0; i < beverages.Length; i++)
            {
                if (beverages[i].Consumable == consumable)
                {
                    return beverages[i];
                }
            }
            return null;
        }

        private void OnTappedEvent(Vector3 position, Consumable consumable, string identifier, string animationTrigger)
        {
            // Lower-cases the identifier so taps match the same way as the refiller filter in
            // InjectDependencies.
            if (identifier.ToLower() == "refill")
            {
                RefillEvent?.Invoke(consumable);
            }
        }
    }
}
