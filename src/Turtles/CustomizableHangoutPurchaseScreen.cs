/*
 * Builds and runs the purchase screen for the selected hangout customizable. InjectDependencies
 * must be called before Start, because Start subscribes to currency changes and populates the grid
 * from the service's selected customizable. Populate creates one element per memorabilia, four per
 * row. Refresh recomputes each element's state from the hangout and currency services; it runs
 * after every tap and on every coin or key change. A tap is routed through OnSelectedElement,
 * which equips, buys or unlocks and then refreshes. Closing, whether by the button, Escape or
 * destroying the screen, ends customization through the hangout service.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Turtles
{
    public class CustomizableHangoutPurchaseScreen : MonoBehaviour
    {
        [SerializeField] private Camera uiCamera;
        [SerializeField] private Canvas canvas;
        /// <summary>
        /// Nothing in this class invokes these two actions; purchases and equips go directly
        /// through the hangout service.
        /// </summary>
        public Action<HangoutCustomizable, HangoutMemorabilia> PurchaseMemorabilia;
        public Action<HangoutCustomizable, HangoutMemorabilia> EquipMemorabilia;

        [SerializeField] private RectTransform verticalContent;
        /// <summary>
        /// Serves as an inactive template. Start hides it, and each row is a clone of it under
        /// verticalContent.
        /// </summary>
        [SerializeField] private RectTransform horizontalContent;

        [SerializeField] private GameObject memorabiliaNamePanel;
        [SerializeField] private TextMeshProUGUI memorabiliaNameField;

        [SerializeField] private Button closeButton;

        [SerializeField] CustomizableHangoutPurchaseElement elementPrefab;

        [SerializeField] private RectTransform zoomBoundaries;

        private CustomizableHangoutService hangoutService;
        private TurtleCurrencyService currencyService;
        private HangoutConfiguration hangoutConfiguration;
        private GlobalEvents globalEvents;
        private HangoutCustomizable customizable;

        private List<CustomizableHangoutPurchaseElement> elements;

        /// <summary>
        /// Only four of the five arguments are stored.
        /// </summary>
        public void InjectDependencies(CustomizableHangoutService customizableHangoutService, TurtleCurrencyService turtleCurrencyService, HangoutConfiguration hangoutConfiguration, GlobalEvents globalEvents, FocusCameraHelperService focusCameraHelperService)
        {
            this.hangoutService = customizableHangoutService;
            this.currencyService = turtleCurrencyService;
            this.hangoutConfiguration = hangoutConfiguration;
            this.globalEvents = globalEvents;
        }

        protected void Start()
        {
            // The template row is hidden so it never shows as an empty row of its own.
            horizontalContent.gameObject.SetActive(false);
            closeButton.onClick.AddListener(OnCloseButton);
            currencyService.CoinsAmountChanged += OnCoinsAmountChanged;
            currencyService.KeysAmountChanged += OnKeysAmountChanged;

            Populate(hangoutService.SelectedCustomizable);
        }

        protected void OnDestroy()
        {
            currencyService.CoinsAmountChanged -= OnCoinsAmountChanged;
            currencyService.KeysAmountChanged -= OnKeysAmountChanged;
            // Leaving the screen by any means ends customization, not only the close button.
            hangoutService.StopCustomizingHangout();
        }

        /// <summary>
        /// Replaces the grid with elements for the given customizable's memorabilia. The local
        /// horizontalContent shadows the template field and holds the row currently being filled.
        /// </summary>
        public void Populate(HangoutCustomizable customizable)
        {
            if(elements!=null&&elements.Count>0)
            {
                foreach (var e in elements)
                    Destroy(e.gameObject);

                elements.Clear();
            }

            elements = new List<CustomizableHangoutPurchaseElement>();

            this.customizable = customizable;

            HangoutMemorabilia[] memorabilias = hangoutService.RequestMemorabilias(customizable.Location);

            RectTransform horizontalContent = null;

            int horizontalContentCount = 0;

            for (int i = 0; i < memorabilias.Length; i++)
            {
                // A new row starts at indexes 0, 4, 8 and so on, so each row holds four elements.
                if (i % 4 == 0)
                {
                    horizontalContent = CreateHorizontalContentParent();
                    horizontalContentCount++;
                }

                CustomizableHangoutPurchaseElement element = Instantiate(elementPrefab, horizontalContent);

                bool isEquiped = hangoutService.EquipedMemorabilia(customizable.Location) == memorabilias[i].Identifier;
                // The last argument is the "can purchase" flag. When the location is unlocked and
                // this item is not equipped, it is a coin check against the item's price;
                // otherwise it is a check for at least one key. Example: unlocked, not equipped,
                // 30 coins, price 50 gives false.
                element.SetUp(customizable.Unlocked, memorabilias[i], isEquiped, hangoutService.IsPurchased(customizable.Location, memorabilias[i].Identifier),
                    customizable.Unlocked && isEquiped == false ? (currencyService.Coins >= memorabilias[i].Price) : (currencyService.Keys >= 1));
                element.SelectedElement += OnSelectedElement;

                elements.Add(element);

                // The name panel shows whichever item is equipped. If none matches, the text keeps
                // its earlier value.
                if (isEquiped)
                    memorabiliaNameField.text = memorabilias[i].Name;

                if (i == memorabilias.Length - 1)
                {
                    // After the last item, the final row is padded with hidden slots. Example: 6
                    // items give 2 rows, so 8 − 6 = 2 padding slots are created. These slots are
                    // not set up or added to elements, so Refresh never touches them.
                    for (int j = 0; j < (horizontalContentCount * 4) - (elements.Count); j++)
                    {
                        Instantiate(elementPrefab, horizontalContent).Animator.gameObject.SetActive(false);
                    }
                }
            }

            // The name panel is only visible once the location is unlocked.
            memorabiliaNamePanel.gameObject.SetActive(customizable.Unlocked);
        }

        /// <summary>
        /// Uses the same equipped and can-purchase rules as Populate, but on existing elements, so
        /// the grid updates without being rebuilt.
        /// </summary>
        public void Refresh()
        {
            foreach (var element in elements)
            {
                bool isEquiped = hangoutService.EquipedMemorabilia(customizable.Location) == element.Memorabilia.Identifier;
                element.Refresh(customizable.Unlocked, isEquiped, hangoutService.IsPurchased(customizable.Location, element.Memorabilia.Identifier),
                    customizable.Unlocked && isEquiped == false ? (currencyService.Coins >= element.Memorabilia.Price) : (currencyService.Keys >= 1));

                if (isEquiped)
                    memorabiliaNameField.text = element.Memorabilia.Name;
            }

            memorabiliaNamePanel.gameObject.SetActive(customizable.Unlocked);
        }

        private RectTransform CreateHorizontalContentParent()
        {
            // Clones the template field, not the local variable in Populate, and activates the
            // clone because the template itself is inactive.
            RectTransform horizontalContent = Instantiate(this.horizontalContent, verticalContent);
            horizontalContent.gameObject.SetActive(true);
            return horizontalContent;
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseButton();
            }
        }

        private void OnCloseButton()
        {
            hangoutService.StopCustomizingHangout();
        }

        /// <summary>
        /// On an unlocked location, tapping a different item equips it if already owned. Otherwise
        /// it buys the item if coins suffice, then spends the price and plays both purchase and
        /// equip sounds. On a locked location, only the default memorabilia does anything, and it
        /// needs at least one key: the location is unlocked and exactly one key is spent. Any other
        /// tap changes nothing. Refresh runs afterwards in every case.
        /// </summary>
        private void OnSelectedElement(HangoutMemorabilia memorabilia)
        {
            if (customizable.Unlocked && customizable.MemorabiliaIdentifier != memorabilia.Identifier)
            {
                if(hangoutService.IsPurchased(customizable.Location, memorabilia.Identifier))
                {
                    hangoutService.ChangeMemorabiliaAndAnimate(customizable.Location, memorabilia.Identifier);
                    globalEvents.Invoke(new AudioEvent("PLAY", hangoutConfiguration.EquipMemorabiliaAudio, gameObject));
                }
                else if (currencyService.Coins >= memorabilia.Price)
                {
                    hangoutService.PurchaseMemorabiliaAndAnimate(customizable.Location, memorabilia.Identifier);
                    currencyService.SpendCoins(memorabilia.Price);
                    globalEvents.Invoke(new AudioEvent("PLAY", hangoutConfiguration.PurchaseMemorabiliaAudio, gameObject));
                    globalEvents.Invoke(new AudioEvent("PLAY", hangoutConfiguration.EquipMemorabiliaAudio, gameObject));
                }
            }
            else if(!customizable.Unlocked && hangoutService.GetDefaultMemorabilia(customizable.Location) == memorabilia.Identifier && currencyService.Keys > 0)
            {
                hangoutService.UnlockCustomizableAndApply(customizable.Location);
                currencyService.SpendKeys(1);
                globalEvents.Invoke(new AudioEvent("PLAY", hangoutConfiguration.RevealMemorabiliaAudio, gameObject));
                globalEvents.Invoke(new AudioEvent("PLAY", hangoutConfiguration.EquipMemorabiliaAudio, gameObject));
            }
            Refresh();
        }

        /// <summary>
        /// Currency changes alter the can-purchase flags, so every element is refreshed.
        /// </summary>
        private void OnCoinsAmountChanged(int amount)
        {
            Refresh();
        }

        private void OnKeysAmountChanged(int amount)
        {
            Refresh();
        }
    }
}
