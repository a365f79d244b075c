using System;
using Telrotra.Utils.Animations;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Taco slot states: Empty, then ShellOnly once the shell is set, then Complete once the item
    /// is set. Taking the item returns the slot to Empty.
    /// </summary>
    public class TacoItemSlot : ConsumableItemSlot, IDisposable
    {
        public enum TacoState
        {
            Empty,
            ShellOnly,
            Complete,
            Animating
        }

        public TacoState SlotState { get; private set; }
        public GameObject PartialItem { get; private set; }
        public int AnimatorParameter { get; set; }

        public Action<TacoItemSlot> TappedEvent;

        private TappableObject tappableObject;
        private Collider slotCollider;


        private AnimatorWrapper animatorWrapper;

        public TacoItemSlot(Transform transform, int animParam, AnimatorWrapper animatorWrapper, Action onTappedConsumableCallback) : base(transform, onTappedConsumableCallback)
        {
            this.animatorWrapper = animatorWrapper;

            this.SlotState = TacoState.Empty;
            this.AnimatorParameter = animParam;

            // The collider and tappable sit on the parent of the slot transform. If they are
            // missing there, the subscription below throws.
            slotCollider = transform.parent.GetComponent<Collider>();
            tappableObject = transform.parent.GetComponent<TappableObject>();

            tappableObject.TappedEvent += OnTappedEvent;
        }

        /// <summary>
        /// Unsubscribes from the tap event of the slot.
        /// </summary>
        public void Dispose()
        {
            tappableObject.TappedEvent -= OnTappedEvent;
        }

        // Event handling
        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            OnTapEvent();
        }

        private void OnTapEvent()
        {
            // Fires the slot's animator trigger before notifying listeners, whether the slot
            // itself or the shell was tapped.
            animatorWrapper.SetTrigger(AnimatorParameter);
            TappedEvent?.Invoke(this);
        }

        // Slot specific methods
        /// <summary>
        /// Set the partial item (used for the inital shell of a taco)
        /// </summary>
        public void SetPartialItem(IConsumableItem partialItem)
        {
            // Only ConsumableBehaviour items are supported. Any other item leaves PartialItem null
            // and the next line throws.
            this.PartialItem = (partialItem as ConsumableBehaviour)?.gameObject;

            SimpleTappableObject consumableTappable = AddTappableRequirements(PartialItem.gameObject, partialItem.ConsumableData.ColliderSize, partialItem.ConsumableData.ColliderCenter);
            PartialItem.transform.SetParent(this.Transform);
            PartialItem.transform.localPosition = new Vector3(0, 0, 0);
            PartialItem.transform.localRotation = Quaternion.identity;
            SlotState = TacoState.ShellOnly;


            // With the collider disabled, taps reach this slot through the shell's own tappable,
            // which is wired to OnTapEvent.
            slotCollider.enabled = false; // queries on this slot shouldn't return true (ie consumables shouldn't be able to 
            // interact with this object). This still allows the user to tap on the slot to fill it with more items.
            consumableTappable.OnTap += OnTapEvent;
        }



        public override void SetItem(IConsumableItem item, bool useTween)
        {
            base.SetItem(item, useTween);
            SlotState = TacoState.Complete;
        }

        public override IConsumableItem GetItem(bool take = false)
        {
            if (take)
            {
                // The state and collider are reset before the base take, so the slot counts as
                // empty again even if it held no item.
                SlotState = TacoState.Empty;
                slotCollider.enabled = true;
            }

            var item = base.GetItem(take) as ConsumableBehaviour;

            if (item != null)
            {
                var slotTappable = item.GetComponent<SimpleTappableObject>();
                if(slotTappable != null)
                {
                    // Unhooks the tap so a taken item no longer triggers this slot's animation.
                    slotTappable.OnTap -= OnTapEvent;
                }
            }

            return item;
        }

        // Tweening

        /// <summary>
        /// Instance to tween tweens to the slot - but grabbing the transform and position defined in the method call,
        /// and tweening to this transform.
        /// </summary>
        public void TweenToSlot(IConsumableItem instanceToTween, Transform origin, Action callback, string curveTag = "TABLE_TO_INVENTORY")
        {
            // set the instance up as a child of the origin & default position - we won't necessarily sample
            // the item from the origin position.
            instanceToTween.SetParentAndPosition(origin);
            // The final argument differs from InventoryInfo.AddItem, which passes false.
            instanceToTween.GoTowards(this.Transform, TweenDestinationType.Surface, curveTag, callback, true);
        }


        /// <summary>
        /// Mainly used for tweening the taco shell from the base of the stand to the slot.
        /// </summary>
        public void TweenToSlot(GameObject instanceToTween, Transform origin, Action callback, string curveTag = "TABLE_TO_INVENTORY")
        {
            // Reuses an existing TweenBehaviour, so repeated tweens do not stack components.
            var tweenComponent = instanceToTween.GetComponent<TweenBehaviour>();
            if (tweenComponent == null)
            {
                tweenComponent = instanceToTween.AddComponent<TweenBehaviour>();
            }

            tweenComponent.DoTween(origin, Transform, curveTag, null, callback);
        }

        public void MarkAsAnimating()
        {
            SlotState = TacoState.Animating;
        }
    }
}
