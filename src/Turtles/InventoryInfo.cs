/*
 * Manages a fixed-size inventory of consumable items shown on a tray graphic, which is parented to
 * the first camera under the injected graphic. SpawnGraphic must run first: it creates the slot
 * list and instantiates the tray whose number of positions equals the inventory size. AddItem
 * takes the first free tray position and tweens the item there. Callers then claim items by
 * setting an owner object on their slots (TryReserveItem, ReserveAllAvailableItems), and later
 * read or remove them by that same owner. InventoryChanged fires when an added item lands and
 * after removals.
 */
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Picks, in array order, the first tray prefab whose InventoryGraphic has exactly ItemCount
    /// positions, loading each prefab by GUID as it goes. For example, ItemCount 3 returns the
    /// first tray with three positions; if no prefab matches, it returns null.
    /// </summary>
    [System.Serializable]
    public class InventoryGraphicCollection
    {
        [GuidResource(typeof(GameObject))]
        [SerializeField]
        private string[] Graphics;

        public InventoryGraphic GetInventoryGraphic(int ItemCount)
        {
            for (int i = 0; i < Graphics.Length; i++)
            {
                var graphicComp = Graphics[i].LoadGUIDIfAvailable<GameObject>().GetComponent<InventoryGraphic>();
                if (graphicComp.ItemPositions.Length == ItemCount)
                {
                    return graphicComp;
                }
            }

            return null;
        }
    }
    public class InventoryInfo : Info, System.IDisposable
    {
        public delegate void InventoryDelegate();

        public event InventoryDelegate InventoryChanged;

        /// <summary>
        /// The inventory is full once the slot count reaches inventorySize; slots are only added by
        /// AddItem, which checks this first.
        /// </summary>
        public bool IsFull
        {
            get { return currentInventory.Count == inventorySize; }
        }

        public InventoryGraphic InventoryGraphic { get; private set; }
        public Transform Parent { get; private set; }

        public Vector3 TrayOffset => trayOffset;

        /// <summary>
        /// Pairs an item with its tray position and the object that reserved it; a null owner means
        /// the item is free to reserve.
        /// </summary>
        private class InventorySlot
        {
            public Transform SlotPosition { get; private set; }
            public IConsumableItem ConsumableItem { get; private set; }
            public object ReservationOwner { get; private set; }

            public InventorySlot(IConsumableItem consumableItem, object reservationOwner, Transform slotPosition)
            {
                SlotPosition = slotPosition;
                ConsumableItem = consumableItem;
                ReservationOwner = reservationOwner;
            }

            public void ChangeOwner(object newOwner)
            {
                ReservationOwner = newOwner;
            }
        }

        [SerializeField] private InventoryGraphicCollection inventoryGraphicCollection;
        [SerializeField] int inventorySize = 1;
        [SerializeField] Vector3 trayOffset = new Vector3(0f, -0.5f, 0.5f);
        [SerializeField] float randomRotationalOffset = 30f;

        private List<InventorySlot> currentInventory;

        private GlobalEvents globalEvents;

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic, GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
            // The tray is later parented to this camera transform, so it moves with the camera.
            Parent = graphic.GetComponentInChildren<Camera>().transform;
        }

        /// <summary>
        /// Destroys every held item; the list exists only after SpawnGraphic has run.
        /// </summary>
        public void Dispose()
        {
            foreach (var slot in currentInventory)
            {
                slot.ConsumableItem?.Destroy();
            }
        }

        public void SpawnGraphic()
        {
            // Runs once: on later calls the list and graphic are already set, and nothing happens.
            if (currentInventory == null && InventoryGraphic == null)
            {
                currentInventory = new List<InventorySlot>();

                // Chooses the tray layout by inventorySize; for example, size 2 picks the prefab
                // with two item positions.
                InventoryGraphic = Object.Instantiate(inventoryGraphicCollection.GetInventoryGraphic(inventorySize));
                InventoryGraphic.enabled = true;

                InventoryGraphic.transform.SetParent(Parent);
                // The int overload of Random.Range excludes its maximum, so the yaw is a whole
                // number from -50 to 49 degrees.
                InventoryGraphic.transform.localRotation = Quaternion.Euler(0f, Random.Range(-50, 50), 0f);
                InventoryGraphic.transform.localPosition = trayOffset;
            }
        }

        public bool AddItem(IConsumableItem consumableItem)
        {
            if (!IsFull)
            {
                int index = -1;

                // GetFreeSlotSpace also reports the position's index in the tray, which is used
                // below as the list insert index.
                var freeSlot = new InventorySlot(consumableItem, null, GetFreeSlotSpace(out index));
                var freeSlotPosition = freeSlot.SlotPosition;
                // Runs when the tween ends: it snaps the item onto the slot with a random yaw
                // within plus or minus randomRotationalOffset, plays the item's add sound at the
                // camera and raises InventoryChanged. Listeners therefore hear of the add only
                // after the item arrives.
                System.Action tweenCompleteHandler = () =>
                {
                    consumableItem.SetParentAndPosition(freeSlotPosition, Vector3.zero, Quaternion.Euler(0f, Random.Range(-randomRotationalOffset, randomRotationalOffset), 0f));
                    globalEvents.Invoke(new AudioEvent("PLAY", consumableItem.ConsumableData.AudioActionOnAddedInInventory, Parent.gameObject, null));
                    InventoryChanged?.Invoke();
                };

                consumableItem.SetParentAndPosition(null); // reset, so we can tween
                consumableItem.GoTowards(freeSlotPosition, TweenDestinationType.Surface, "TABLE_TO_INVENTORY", tweenCompleteHandler, false);

                // The slot is recorded immediately, before the tween finishes, so IsFull and later
                // free-slot searches already count it. For example, with the slots at tray
                // positions 0 and 2 filled, position 1 is chosen and inserted at index 1, keeping
                // the list in tray order.
                currentInventory.Insert(index, freeSlot);

                return true; // we've added the instance to our inventory
            }

            return false;
        }

        /// <summary>
        /// Gives context the first unowned item whose data identifier matches; an item that already
        /// has an owner is skipped.
        /// </summary>
        public bool TryReserveItem(IConsumableData consumableData, object context)
        {
            if(consumableData == null)
            {
                return false;
            }

            foreach (var inventorySlot in currentInventory)
            {
                if (inventorySlot.ConsumableItem.ConsumableData.Identifier == consumableData.Identifier && inventorySlot.ReservationOwner == null)
                {
                    inventorySlot.ChangeOwner(context);
                    return true; // we found an item, and we now have stolen it and reserved it
                }
            }

            return false; // we did not find any item
        }

        /// <summary>
        /// Returns the first item owned by context, or null; a null context matches an unreserved
        /// slot.
        /// </summary>
        public IConsumableItem GetReservedItem(object context)
        {
            foreach (var inventorySlot in currentInventory)
            {
                if (inventorySlot.ReservationOwner == context)
                {
                    return inventorySlot.ConsumableItem;
                }
            }

            return null; // we did not find any item we claim to own
        }

        /// <summary>
        /// Gives every unowned item to context and returns how many were claimed; for example, 3
        /// items with one already reserved yields 2.
        /// </summary>
        public int ReserveAllAvailableItems(object context)
        {
            int items = 0;
            foreach ( var inventorySlot in currentInventory )
            {
                if(inventorySlot.ReservationOwner == null)
                {
                    inventorySlot.ChangeOwner(context);
                    items++;
                }
            }
            return items;
        }

        /// <summary>
        /// Collects, in list order, every item owned by context; returns an empty list when there
        /// are none.
        /// </summary>
        public List<IConsumableItem> GetAllReservedItems(object context)
        {
            List<IConsumableItem> items = new List<IConsumableItem>();
        
            for(int i = 0; i < currentInventory.Count; i++)
            {
                if(currentInventory[i].ReservationOwner == context)
                {
                    items.Add(currentInventory[i].ConsumableItem);
                }
            }
            return items;
        }


        /// <summary>
        /// Picks the last matching slot, because the loop keeps overwriting chosenSlot. A null
        /// context never matches, so the method logs an error and returns false.
        /// </summary>
        public bool RemoveReservedItem(object context)
        {
            InventorySlot chosenSlot = null;
            foreach (var inventorySlot in currentInventory)
            {
                if (inventorySlot.ReservationOwner == context && context != null)
                {
                    chosenSlot = inventorySlot;
                }
            }

            // Only drops the slot from the list; the item itself is not destroyed here.
            bool removedItem = currentInventory.Remove(chosenSlot);

            if(removedItem)
            {
                InventoryChanged?.Invoke();
            }
            else
            {
                Debug.LogError("Did not find item to remove");
            }

            return removedItem;
        }

        /// <summary>
        /// Drops every slot owned by context, including all free slots when context is null. After
        /// RemoveAll, the Find always returns null, so InventoryChanged fires and true is returned
        /// even when nothing matched.
        /// </summary>
        public bool RemoveAllReservedItemsBy(object context)
        {
            currentInventory.RemoveAll(item => item.ReservationOwner == context);
            bool allRemovedItems = currentInventory.Find(item => item.ReservationOwner == context) == null;

            if(allRemovedItems)
            {
                InventoryChanged?.Invoke();
            }

            return allRemovedItems;
        }

        /// <summary>
        /// Scans tray positions in order and returns the first one no slot uses, along with its
        /// array index. When the tray is full, it returns null and index stays -1.
        /// </summary>
        private Transform GetFreeSlotSpace(out int index)
        {
            index = -1;

            foreach (var inventoryItemPosition in InventoryGraphic.ItemPositions)
            {
                bool isTaken = false;

                foreach (var inventorySlot in currentInventory)
                {
                    if (inventorySlot.SlotPosition == inventoryItemPosition)
                    {
                        isTaken = true;
                        break;
                    }
                }

                if (!isTaken)
                {
                    index = System.Array.IndexOf(InventoryGraphic.ItemPositions, inventoryItemPosition);
                    return inventoryItemPosition; // this position is not taken
                }
            }

            return null; // no free position available, meaning we are full
        }
    }
}
