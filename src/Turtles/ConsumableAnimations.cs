/*
 * Plays a consumable's Animator triggers for taps, liftoff and landing, using trigger hashes that
 * are computed once. Awake resolves the Animator and the player's inventory. While no Animator is
 * present, the public methods return without doing anything.
 */
using UnityEngine;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class ConsumableAnimations : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private InventoryInfo playerInventory;

        public void Awake()
        {
            // Replaces any Animator assigned in the inspector with the one on this GameObject.
            animator = GetComponent<Animator>();

            // A PlayerService whose actor carries an InventoryInfo must be registered before
            // Awake, because Tap reads this inventory on every call.
            playerInventory = GlobalServiceLocator.Instance.Get<PlayerService>().PlayerActor.GetInfo<InventoryInfo>();
        }

        private static readonly int ANIM_PARA_APPEAR = Animator.StringToHash("Appear");
        private static readonly int ANIM_PARA_FLY = Animator.StringToHash("Fly");
        private static readonly int ANIM_PARA_INVFULL = Animator.StringToHash("InvFull");
        private static readonly int ANIM_PARA_LANDHAND = Animator.StringToHash("LandHand");
        private static readonly int ANIM_PARA_LANDOTHER = Animator.StringToHash("LandOther");
        private static readonly int ANIM_PARA_TAPINVALID = Animator.StringToHash("TapInvalid");

        public void Tap()
        {
            if (!animator)
                return;
            // A tap on an inventory that is not full triggers nothing; only a full inventory plays
            // the invalid-tap animation.
            if (playerInventory.IsFull)
            {
                animator.SetTrigger(ANIM_PARA_TAPINVALID);
            }
        }

        public void StartFlying()
        {
            if (!animator)
                return;
            animator.SetTrigger(ANIM_PARA_FLY);
        }

        public void Land(TweenDestinationType destinationType)
        {
            if (!animator)
                return;
            // A destination type not listed here leaves the Animator untouched.
            switch (destinationType)
            {
                case TweenDestinationType.Surface:
                    animator.SetTrigger(ANIM_PARA_LANDOTHER);
                    break;
                case TweenDestinationType.Turtle:
                case TweenDestinationType.Undefined:
                    animator.SetTrigger(ANIM_PARA_LANDHAND);
                    break;
            }
        }
    }
}
