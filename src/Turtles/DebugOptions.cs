using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class DebugOptions : MonoBehaviour
    {
        [SerializeField] Button openDebugMenuButton;
        [SerializeField] GameObject debugMenu;

        [SerializeField] Button giveCurrency;
        [SerializeField] Button clearCurrency;
        
        [SerializeField] Button giveMemorabilia;
        [SerializeField] Button clearMemorabilia;

        [SerializeField] Button clearLevels;
        
        [SerializeField] Button clearAll;
        
        [SerializeField] Button newLevelsTime;
        [SerializeField] Button completeLevels;
        
        [SerializeField] Button awardCoupon;

        [SerializeField] Button configureComingSoon;
        
        TurtleCurrencyService turtleCurrencyService;
        CustomizableHangoutService customizableHangoutService;
        LevelSavingService levelSavingService;
        PlayerProgressionService playerProgressionService;

        public void InjectDependencies(TurtleCurrencyService turtleCurrencyService, CustomizableHangoutService customizableHangoutService, LevelSavingService levelSavingService, PlayerProgressionService playerProgressionService)
        {
            this.turtleCurrencyService = turtleCurrencyService;
            this.customizableHangoutService = customizableHangoutService;
            this.levelSavingService = levelSavingService;
            this.playerProgressionService = playerProgressionService;
        }

        protected void Awake()
        {
#if DEVELOPMENT_BUILD || UNITY_EDITOR
            openDebugMenuButton.gameObject.SetActive(true);
#else
            openDebugMenuButton.gameObject.SetActive(false);
#endif
        }

        protected void Start()
        {
            openDebugMenuButton.onClick.AddListener(OpenDebugMenu);
            giveCurrency.onClick.AddListener(GiveCurrency);
            clearCurrency.onClick.AddListener(ClearCurrency);
            giveMemorabilia.onClick.AddListener(PurchaseAllMemorabilia);
            clearMemorabilia.onClick.AddListener(ClearAllMemorabilia);
            clearLevels.onClick.AddListener(ClearAllLevels);
            clearAll.onClick.AddListener(ClearAll);
            newLevelsTime.onClick.AddListener(NewLevelsTime);
            completeLevels.onClick.AddListener(CompleteLevels);
            awardCoupon.onClick.AddListener(AwardCoupon);
            configureComingSoon.onClick.AddListener(ConfigureComingSoon);
        }

        protected void OnDestroy()
        {
            openDebugMenuButton.onClick.RemoveListener(OpenDebugMenu);
            giveCurrency.onClick.RemoveListener(GiveCurrency);
            clearCurrency.onClick.RemoveListener(ClearCurrency);
            giveMemorabilia.onClick.RemoveListener(PurchaseAllMemorabilia);
            clearMemorabilia.onClick.RemoveListener(ClearAllMemorabilia);
            clearLevels.onClick.RemoveListener(ClearAllLevels);
            clearAll.onClick.RemoveListener(ClearAll);
            newLevelsTime.onClick.RemoveListener(NewLevelsTime);
            completeLevels.onClick.RemoveListener(CompleteLevels);
            awardCoupon.onClick.RemoveListener(AwardCoupon);
            configureComingSoon.onClick.RemoveListener(ConfigureComingSoon);
        }

        void OpenDebugMenu()
        {
            debugMenu.SetActive(!debugMenu.activeSelf);
        }

        void GiveCurrency()
        {
            turtleCurrencyService.RewardKeys(10);
            turtleCurrencyService.RewardCoins(250);
        }

        void ClearCurrency()
        {
            turtleCurrencyService.Clear();
        }
        
        void PurchaseAllMemorabilia()
        {
            customizableHangoutService.PurchaseAllMemorabilia();
        }


        void ClearAllMemorabilia()
        {
            customizableHangoutService.ClearAllMemorabilia();
        }
        
        void ClearAllLevels()
        {
            levelSavingService.Clear();
        }

        void ClearAll()
        {
            PlayerPrefs.DeleteAll();
        }
        
        void NewLevelsTime()
        {
            playerProgressionService.SnackParty.DebugTrySetTimeToFifteenSeconds();
        }

        void CompleteLevels()
        {
            playerProgressionService.SnackParty.DebugCompleteNextLevels();
        }

        void AwardCoupon()
        {
            playerProgressionService.SnackParty.SetClaimableCouponSnippetAmount(16);
        }

        void ConfigureComingSoon()
        {
            var hangoutCustomizables = FindObjectsOfType<HangoutCustomizable>();
            foreach (var hangoutCustomizable in hangoutCustomizables)
            {
                hangoutCustomizable.MakeAvailable();
            }
        }
    }
}
