using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    ///<summary>
    /// What it does:
    /// - Manages the ability to get and store a consumable item on a transform
    /// - When receiving a new consumable, it places the item on the slot and makes it tappable
    /// - When something taps the item, set the state to null and check if the InventoryInfo used by the player has space left.
    ///     - If PlayerInventory has space left, the item will be added to the PlayerInventory.
    /// </summary>
    public class ConsumableItemSlot
    {
        public Transform Transform { get; }

        private IConsumableItem item;
        private PlayerService playerSerivce;
        private System.Action onTappedConsumableCallback;

        public ConsumableItemSlot(Transform transform, System.Action onTappedConsumableCallback)
        {
            Transform = transform;
            playerSerivce = GlobalServiceLocator.Instance.Get<PlayerService>();
            this.onTappedConsumableCallback = onTappedConsumableCallback;
        }

        /// <summary>
        /// Gets the item and optionally takes the item away from the slot.
        /// </summary>
        public virtual IConsumableItem GetItem(bool take = false)
        {
            // With take set the slot is emptied but the item is still returned, so the caller
            // takes ownership.
            IConsumableItem current = item;

            if (take)
                item = null;

            return current;
        }

        /// <summary>
        /// Sets the new item and makes it tappable.
        /// </summary>
        public virtual void SetItem(IConsumableItem item, bool useTween = true)
        {
            this.item = item;

            System.Action onAnimComplete = () =>
            {
                item.SetParentAndPosition(Transform);
                MakeItemTappable(item);
            };

            // Without the tween the item is parented and made tappable at once.
            if (useTween)
                item.GoTowards(Transform, TweenDestinationType.Surface, "DRINKSFRIDGE_TO_TABLE", onAnimComplete);
            else
                onAnimComplete();
        }

        /// <summary>
        /// Provides the logic for making the item tappable.
        /// </summary>
        public void MakeItemTappable(IConsumableItem item)
        {
            // Only behaviours on a GameObject can receive a collider; other items stay untappable.
            if (!(item is ConsumableBehaviour consumableBehaviour))
                return;

            SimpleTappableObject tappable = AddTappableRequirements(consumableBehaviour.gameObject, item.ConsumableData.ColliderSize, item.ConsumableData.ColliderCenter);
            tappable.OnTap += () =>
            {
                InventoryInfo inventoryInfo = playerSerivce.PlayerActor?.GetInfo<InventoryInfo>();
                if (playerSerivce.PlayerActor == null || inventoryInfo == null)
                {
                    Debug.LogWarning($"PlayerActor misses {nameof(InventoryInfo)} or playerActor doesn't exist!");
                    return;
                }

                // A full inventory plays a tap animation and leaves the item on the slot.
                if (inventoryInfo.IsFull)
                {
                    tappable.gameObject.GetComponent<ConsumableAnimations>().Tap();
                    return;
                }

                // Components are removed before the item is handed over so it cannot be tapped
                // twice.
                MakeItemUntappable(tappable.gameObject);
                inventoryInfo.AddItem(GetItem(true));
                onTappedConsumableCallback?.Invoke();
            };
        }

        /// <summary>
        /// Makes sure the consumable has the following: BoxCollider and SimpleTappableObject
        /// </summary>
        public SimpleTappableObject AddTappableRequirements(GameObject gameObject, Vector3 size, Vector3 center)
        {
            // The collider comes from the consumable data so tap areas match each item's shape.
            BoxCollider boxCollider = gameObject.RequireComponent<BoxCollider>();
            boxCollider.size = size;
            boxCollider.center = center;
            return gameObject.RequireComponent<SimpleTappableObject>();
        }

        /// <summary>
        /// Removes the generated physic components
        /// </summary>
        public void MakeItemUntappable(GameObject item)
        {
            GameObject.Destroy(item.GetComponent<BoxCollider>());
            GameObject.Destroy(item.GetComponent<SimpleTappableObject>());
        }
    }
}
