/*
 * Builds the coupon inventory list and supplies localization parameters for how many levels remain
 * in each challenge. After InjectDependencies, Start calls Populate. Populate destroys any
 * previous entries and instantiates one entry per completed coupon and per challenge coupon under
 * contentParent, using sibling indices to slot each entry below its header. The screen registers
 * with LocalizationManager in Awake. In OnDestroy it destroys its entries, unregisters and clears
 * the selected coupon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Telrotra.Utils.Services;
using Telrotra.Utils.Events;
using Turtles;
using System.Collections.ObjectModel;

namespace Turtles
{
    public class CouponInventoryScreen : MonoBehaviour, ILocalizationParamsManager
    {
        [SerializeField] private CouponInventoryElement elementPrefab;
        [SerializeField] private Transform contentParent;
        [SerializeField] private Transform inProgressHeader;
        [SerializeField] private Transform completedHeader;

        private CouponsService couponsService;
        private GlobalEvents globalEvents;
        private PlayerProgressionService playerProgressionService;
        private LevelManagerProviderService levelManagerProviderService;
        private WebAPIService webAPIService; 
        private CouponSnippetSettings couponSnipppetSettings;
        private Telrotra.Utils.Events.IEventDispatcher communicationChannel;
        /// <summary>
        /// Every entry made by CreateElement is tracked here, so Cleanup can destroy it before a
        /// rebuild or when the screen goes away.
        /// </summary>
        private List<CouponInventoryElement> elements = new List<CouponInventoryElement>();

        public void InjectDependencies(CouponsService couponsService, GlobalEvents globalEvents,
            PlayerProgressionService playerProgressionService, LevelManagerProviderService levelManagerProviderService, 
            CouponSnippetSettings couponSnipppetSettings, IEventDispatcher communicationChannel, WebAPIService webAPIService)
        {
            this.couponsService = couponsService;
            this.globalEvents = globalEvents;
            this.playerProgressionService = playerProgressionService;
            this.levelManagerProviderService = levelManagerProviderService;
            this.webAPIService = webAPIService;
            this.couponSnipppetSettings = couponSnipppetSettings;
            this.communicationChannel = communicationChannel;
        }

        public const string PIZZA_PARTY_LEVEL_AMOUNT = "PIZZA_PARTY_LEVEL_AMOUNT";
        public const string SEWER_ASSAULT_LEVEL_AMOUNT = "SEWER_ASSAULT_LEVEL_AMOUNT";
        public const string AR_LEVEL_AMOUNT = "AR_LEVEL_AMOUNT";

        /// <summary>
        /// Maps each of the three constant keys to a challenge and returns its remaining levels,
        /// AvailableLevels minus CompletedLevels, as text: 10 available and 4 completed gives "6".
        /// Any other key returns null. It reads playerProgressionService, so it relies on
        /// InjectDependencies having run.
        /// </summary>
        public string GetParameterValue(string param)
        {
            ChallengeProgressionData challengeData = null;

            switch (param)
            {
                case PIZZA_PARTY_LEVEL_AMOUNT :
                    challengeData = playerProgressionService.GetChallengeData(Challenge.SNACK_PARTY);
                    return (challengeData.AvailableLevels - challengeData.CompletedLevels).ToString();
                case SEWER_ASSAULT_LEVEL_AMOUNT :
                    challengeData = playerProgressionService.GetChallengeData(Challenge.SEWER_ASSAULT);
                    return (challengeData.AvailableLevels - challengeData.CompletedLevels).ToString();
                case AR_LEVEL_AMOUNT :
                    challengeData = playerProgressionService.GetChallengeData(Challenge.OOZESQUITO_ESCAPE);
                    return (challengeData.AvailableLevels - challengeData.CompletedLevels).ToString();
            }
            return null;
        }

        private void Awake()
        {
            LocalizationManager.ParamManagers.Add(this);
        }

        private void Start()
        {
            Populate();
        }

        private void OnDestroy()
        {
            Cleanup();

            LocalizationManager.ParamManagers.Remove(this);
            // Selection is cleared on exit so no coupon stays selected once the inventory is gone.
            couponsService.SelectCoupon(null);
        }

        private void Cleanup()
        {
            if(elements.Count > 0)
            {
                foreach(var element in elements)
                {
                    Destroy(element.gameObject);
                }
                elements.Clear();
            }
        }

        private void Populate()
        {
            Cleanup();

            ReadOnlyCollection<CouponData> completedCoupons = couponsService.CompletedCoupons;

            if (completedCoupons.Count > 0)
            {
                completedHeader.gameObject.SetActive(true);
                // Each unredeemed completed coupon is moved to the slot right after the header,
                // pushing earlier ones down, so they end up in reverse list order. Redeemed ones
                // keep the last-child position Instantiate gave them. For unredeemed A then C, the
                // order below the header becomes C, A.
                var sibling = completedHeader.GetSiblingIndex() + 1;
                foreach (var completedCoupon in completedCoupons)
                {
                    var element = CreateElement(completedCoupon);
                    if (!completedCoupon.Redeemed)
                    {
                        element.transform.SetSiblingIndex(sibling);
                    }
                }
            }
            else
            {
                completedHeader.gameObject.SetActive(false);
            }

            ReadOnlyCollection<CouponData> challengeCoupons = couponsService.ChallengeCoupons;

            if (challengeCoupons.Count > 0)
            {
                inProgressHeader.gameObject.SetActive(true);
                var sibling = inProgressHeader.GetSiblingIndex() + 1;
                // Walking the list backwards while always inserting right after the header leaves
                // the entries in list order: for [X, Y], Y goes in first and X is then inserted
                // above it. The 1-based position is cast to Challenge as the override, so the
                // entry at index k gets (Challenge)(k + 1).
                for (int i = challengeCoupons.Count; i > 0; i--)
                {
                    var challengeCoupon = challengeCoupons[i - 1];
                    var element = CreateElement(challengeCoupon, (Challenge)i);
                    element.transform.SetSiblingIndex(sibling);
                }
            }
            else
            {
                inProgressHeader.gameObject.SetActive(false);
            }
        }

        private CouponInventoryElement CreateElement(CouponData couponData,
            Challenge overrideChallenge = Challenge.NONE)
        {
            // Instantiate parents the new entry under contentParent as its last child; Populate
            // repositions it afterwards where needed.
            var element = Instantiate(elementPrefab, contentParent);
            element.Initialize(couponData, playerProgressionService, webAPIService, couponSnipppetSettings,
                globalEvents, couponsService, levelManagerProviderService, communicationChannel, overrideChallenge);
            elements.Add(element);
            return element;
        }

        private IEnumerator DelayedRepopulate()
        {
            yield return null; //wait a frame
            Populate();
        }
    }
}
