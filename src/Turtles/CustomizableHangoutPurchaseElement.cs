/*
 * Drives one tile in the hangout customization grid, showing one memorabilia item and reporting
 * taps on it. SetUp must run once before the tile is used: it stores the item, wires both buttons
 * to the same click handler, applies the first state through Refresh, and fetches the global event
 * bus. Refresh can then be called again whenever ownership or currency changes, and it pushes the
 * four state flags into the Animator. On a tap, the tile forwards its item through SelectedElement
 * to whoever subscribed. It then plays a cancel or press sound according to the flags from the
 * last Refresh.
 */
using System;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class CustomizableHangoutPurchaseElement : MonoBehaviour
    {
        private const string ANALYTICSNUFSTATE = "HANGOUT_CUSTOMIZATION_STATE";

        [SerializeField] private Button button;
        [SerializeField] private Button keyToolTipButton;
        /// <summary>
        /// Raised with this tile's item on every tap, before the sound is chosen, so the subscriber
        /// decides what a tap actually does.
        /// </summary>
        public Action<HangoutMemorabilia> SelectedElement;
        [SerializeField] private Animator animator;
        [SerializeField] private Image memorabiliaImage;
        [SerializeField] private TextMeshProUGUI priceField;

        private bool isUnlocked;
        private bool isEquiped;
        private bool isPurchased;
        private bool canPurchase;

        private GlobalEvents globalEvents;

        public HangoutMemorabilia Memorabilia { get; private set; }

        public Animator Animator => animator;

        public void SetUp(bool isUnlocked, HangoutMemorabilia memorabilia, bool isEquiped, bool isPurchased, bool canPurchase)
        {
            Memorabilia = memorabilia;
            button.onClick.AddListener(OnButtonSelected);
            keyToolTipButton.onClick.AddListener(OnButtonSelected);
            Refresh(isUnlocked, isEquiped, isPurchased, canPurchase);
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
        }

        /// <summary>
        /// The real item image is hidden only when all three of unlocked, equipped and purchased
        /// are false. While locked but equipped, the price label reads "1" instead of the coin
        /// price; this matches the single key the purchase screen spends to unlock a location.
        /// </summary>
        public void Refresh(bool isUnlocked, bool isEquiped, bool isPurchased, bool canPurchase)
        {
            if (!isUnlocked && !isEquiped && !isPurchased)
            {
                memorabiliaImage.sprite = Memorabilia.UnknownImage;
            }
            else
            {
                memorabiliaImage.sprite = Memorabilia.Image;
            }

            priceField.text = (!isUnlocked && isEquiped) ? "1" : Memorabilia.Price.ToString();

            this.isUnlocked = isUnlocked;
            this.isEquiped = isEquiped;
            this.isPurchased = isPurchased;
            this.canPurchase = canPurchase;

            // These Animator parameter names must match the controller's bool parameters, and
            // "locked" is the inverse of isUnlocked.
            animator.SetBool("locked", !this.isUnlocked);
            animator.SetBool("equiped", this.isEquiped);
            animator.SetBool("purchased", this.isPurchased);
            animator.SetBool("canPurchase", this.canPurchase);
        }

        /// <summary>
        /// The analytics action fires only while the named scoped state is running. globalEvents is
        /// set in SetUp, so SetUp must have run before a click arrives.
        /// </summary>
        public void OnButtonSelected()
        {
            if (GlobalServiceLocator.Instance.Get<NUFScopedService>().IsRunningState(ANALYTICSNUFSTATE))
            {
                Debug.Log("NUFFirstUnlockItem");
                Analytics.TrackAction("NUFFirstUnlockItem");
            }

            SelectedElement?.Invoke(Memorabilia);

            // Cancel sound when locked, or when neither affordable nor already owned. For example,
            // isUnlocked true, canPurchase false and isPurchased true still gives the press sound.
            if (!isUnlocked || (!canPurchase && !isPurchased))
            {
                globalEvents.Invoke(new AudioEvent("PLAY", "GLOBAL/UI/BUTTON_CANCEL", gameObject));
                return;
            }

            globalEvents.Invoke(new AudioEvent("PLAY", "GLOBAL/UI/BUTTON_PRESS", gameObject));
        }
    }
}
