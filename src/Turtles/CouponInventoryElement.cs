/*
 * Shows one coupon, or a challenge that has no coupon, as an inventory card. Initialize must run
 * before anything else: it stores the services, subscribes to internet-status and coupon-change
 * events, resolves the challenge and calls UpdateState. UpdateState resets the animator flags,
 * then chooses the Unavailable, Failed, Completed or Timer presentation (or the plain active
 * description), and fills the code, image, snippet covers and titles. Update keeps the timer text
 * current and rebuilds the state once the expiration time clears. The puzzle and redeem buttons
 * select this coupon in CouponsService and move the award flow; play and replay act only for Snack
 * Party.
 */
using I2.Loc;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
    public class CouponInventoryElement : MonoBehaviour
    {
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string showProgressSound = "GLOBAL/UI/BUTTON_PRESS";
        
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string redeemButtonSound = "GLOBAL/UI/BUTTON_PRESS";
        
        [SerializeField] private Animator animator;
        [SerializeField] private Localize[] titleFields;
        [SerializeField] private Localize playDescription;
        [SerializeField] private Localize unavailableDescription;
        [SerializeField] private TextMeshProUGUI timerField;
        [SerializeField] private TextMeshProUGUI couponCodeField;
        [SerializeField] private TextMeshProUGUI trophiesField;
        [SerializeField] private Image couponImage;
        [SerializeField] private Transform couponSnippetParent;
        [SerializeField] private Button puzzleButton;
        [SerializeField] private Button playButton;
        [SerializeField] private Button replayButton;
        [SerializeField] private Button redeemButton;
        [SerializeField] private Button remindMeButton;
        
        [SerializeField][TermsPopup] private string snackPartyTerm;
        [SerializeField][TermsPopup] private string snackPartyActiveDescription;
        
        [SerializeField][TermsPopup] private string sewerAssaultTerm;
        [SerializeField][TermsPopup] private string sewerAssaultActiveDescription;
        [SerializeField][TermsPopup] private string sewerAssaultUnavailableDescription;
        
        [SerializeField][TermsPopup] private string arTerm;
        [SerializeField][TermsPopup] private string arActiveDescription;
        [SerializeField][TermsPopup] private string arUnavailableDescription;

        public CouponData CouponData { get; private set; }
        
        private PlayerProgressionService playerProgressionService;
        private CouponSnippetSettings couponSnippetSettings;
        private WebAPIService webAPIService;
        private GlobalEvents globalEvents;
        private LevelManagerProviderService levelManagerProviderService;
        private CouponsService couponsService;
        private IEventDispatcher communicationChannel;

        /// <summary>
        /// Animator parameter IDs are hashed once per instance so the string lookup does not repeat
        /// on each call.
        /// </summary>
        private readonly int UnavailableParam = Animator.StringToHash("Unavailable");
        private readonly int CompletedParam = Animator.StringToHash("Completed");
        private readonly int TimerParam = Animator.StringToHash("Timer");
        private readonly int FailedParam = Animator.StringToHash("Failed");
        
        private SnackPartyService snackPartyService;
        private Challenge challenge;
        /// <summary>
        /// Set by UpdateState only in the Timer branch, and read by Update to decide whether the
        /// countdown needs refreshing.
        /// </summary>
        private bool timer;

        private void Awake()
        {
            puzzleButton.onClick.AddListener(PuzzleButtonEvent);
            playButton.onClick.AddListener(PlayButtonEvent);
            replayButton.onClick.AddListener(ReplayButtonEvent);
            redeemButton.onClick.AddListener(RedeemButtonEvent);
            remindMeButton.onClick.AddListener(RemindMeButtonEvent);
        }

        private void PuzzleButtonEvent()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", showProgressSound, null, null, 1f, null));
            couponsService.SelectCoupon(CouponData);
            // Opens the award flow straight at the puzzle view. StartFlow logs an error and
            // changes nothing if a flow is already running.
            couponsService.CouponAwardFlowHelper.StartFlow(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleIdle);
        }

        private void PlayButtonEvent()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", "GLOBAL/UI/BUTTON_PRESS", null, null, 1f, null));
            // Only Snack Party has a play action. It chooses SnackPartyService as the level
            // manager and closes this UI through the communication channel; any other challenge
            // only plays the sound.
            switch (challenge)
            {
                case Challenge.SNACK_PARTY:
                    levelManagerProviderService.DesiredLevelManager = typeof(SnackPartyService);
                    communicationChannel.Invoke(new CloseEvent());
                    break;
                default:
                    break;
            }
        }

        private void ReplayButtonEvent()
        {
            PlayButtonEvent();
        }

        private void RedeemButtonEvent()
        {
            Analytics.TrackAction("InventoryEnterCodePressed", null);
            
            globalEvents.Invoke(new AudioEvent("PLAY", redeemButtonSound, null, null, 1f, null));
            couponsService.SelectCoupon(CouponData);
            // The flow is ended before RedeemCouponEvent is raised, so redemption starts with no
            // award flow running.
            couponsService.CouponAwardFlowHelper.EndFlow();
            globalEvents.Invoke(new RedeemCouponEvent());
        }

        private void RemindMeButtonEvent()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", "GLOBAL/UI/BUTTON_PRESS", null, null, 1f, null));
            Debug.Log("Remind button is not implemented yet.");
        }

        protected void OnDestroy()
        {
            if (CouponData != null)
            {
                CouponData.DataChangedEvent -= OnDataChangedEvent;
            }
            webAPIService.InternetStatusUpdateEvent -= OnInternetStatusUpdateEvent;
            puzzleButton.onClick.RemoveAllListeners();
            playButton.onClick.RemoveAllListeners();
            replayButton.onClick.RemoveAllListeners();
            redeemButton.onClick.RemoveAllListeners();
            remindMeButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The services set here are used by every button handler and by UpdateState, so this
        /// method must run before the card is shown.
        /// </summary>
        public void Initialize(CouponData couponData, PlayerProgressionService playerProgressionService, WebAPIService webAPIService, CouponSnippetSettings couponSnippetSettings, GlobalEvents globalEvents, CouponsService couponsService, LevelManagerProviderService levelManagerProviderService, IEventDispatcher communicationChannel, Challenge challengeOverride = Challenge.NONE)
        {
            this.playerProgressionService = playerProgressionService;
            this.couponSnippetSettings = couponSnippetSettings;
            this.webAPIService = webAPIService;
            this.globalEvents = globalEvents;
            this.levelManagerProviderService = levelManagerProviderService;
            this.couponsService = couponsService;
            this.communicationChannel = communicationChannel;

            webAPIService.InternetStatusUpdateEvent += OnInternetStatusUpdateEvent;
            
            // Unsubscribes from the previous coupon first, so calling this method again does not
            // leave the old coupon driving this card.
            if (CouponData != null)
            {
                CouponData.DataChangedEvent -= OnDataChangedEvent;
            }
            
            CouponData = couponData;

            // A null coupon keeps challengeOverride as the challenge.
            challenge = challengeOverride == Challenge.NONE && couponData != null ? couponData.Challenge : challengeOverride;

            if (CouponData != null)
            {
                CouponData.DataChangedEvent += OnDataChangedEvent;
            }

            UpdateState();
        }

        private void OnInternetStatusUpdateEvent(bool status)
        {
            UpdateState();
        }

        private void OnDataChangedEvent(CouponData couponData)
        {
            UpdateState();
        }

        public void UpdateState()
        {
            // The redeem button is hidden while the internet is disabled, and this runs again on
            // each status update.
            redeemButton.gameObject.SetActive(!webAPIService.IsInternetDisabled);

            // Every flag is cleared first so that at most one presentation flag ends up true.
            animator.SetBool(UnavailableParam, false);
            animator.SetBool(CompletedParam, false);
            animator.SetBool(TimerParam, false);
            animator.SetBool(FailedParam, false);
            timer = false;
            
            // With no coupon, the card is Unavailable. Sewer Assault and the AR challenge get an
            // unavailable description; Snack Party keeps the current one. The method returns
            // before the coupon fields, which would need CouponData.
            if (CouponData == null)
            {
                animator.SetBool(UnavailableParam, true);
                switch (challenge)
                {
                    case Challenge.SEWER_ASSAULT:
                        unavailableDescription.SetTerm(sewerAssaultUnavailableDescription);
                        break;
                    case Challenge.OOZESQUITO_ESCAPE:
                        unavailableDescription.SetTerm(arUnavailableDescription);
                        break;
                    default:
                        break;
                }
                SetTitleFields(challenge);
                return;
            }
            else if (CouponData.Completed)
            {
                // A finished puzzle whose code fetch is still outstanding shows Failed; otherwise
                // it shows Completed.
                if (CouponData.StillRequiringCode)
                {
                    animator.SetBool(FailedParam, true);
                }
                else
                {
                    animator.SetBool(CompletedParam, true);
                }
            }
            else
            {
                // The timer check reads the coupon's own challenge, while the description and
                // trophies below use challenge, which may be the override passed to Initialize.
                if (playerProgressionService.GetChallengeData(CouponData.Challenge).ExpirationTime != null)
                {
                    animator.SetBool(TimerParam, true);
                    timer = true;
                }
                else
                {
                    switch (challenge)
                    {
                        case Challenge.SNACK_PARTY:
                            playDescription.SetTerm(snackPartyActiveDescription);
                            break;
                        case Challenge.SEWER_ASSAULT:
                            playDescription.SetTerm(sewerAssaultActiveDescription);
                            break;
                        case Challenge.OOZESQUITO_ESCAPE:
                            playDescription.SetTerm(arActiveDescription);
                            break;
                    }
                    ChallengeProgressionData challengeData = playerProgressionService.GetChallengeData(challenge);
                    // Shows level progress as completed/available, e.g. "4/12".
                    trophiesField.text = $"{challengeData.CompletedLevels}/{challengeData.AvailableLevels}";
                }
            }

            couponCodeField.text = couponSnippetSettings.GetColoredCouponCode(CouponData.CouponCode);
            couponImage.sprite = couponSnippetSettings.GetCouponImage(CouponData.CouponImage);

            // Each child of couponSnippetParent must have a cover as its first child, and the
            // cover is hidden once its snippet is unlocked. Snippets needs at least childCount
            // entries.
            for (int i = 0; i < couponSnippetParent.childCount; i++)
            {
                couponSnippetParent.GetChild(i).GetChild(0).gameObject.SetActive(!CouponData.Snippets[i]);
            }
            
            SetTitleFields(challenge);
        }

        protected void Update()
        {
            // Does nothing unless the Timer presentation is active.
            if (CouponData == null || timer == false)
            {
                return;
            }
            var expirationTime = playerProgressionService.GetChallengeData(CouponData.Challenge).ExpirationTime;
            if (expirationTime == null)
            {
                // When the expiration time goes away, UpdateState runs again, which clears timer
                // and switches to the next presentation.
                UpdateState();
            }
            else
            {
                // The text always comes from SnackParty's time left, whichever challenge the
                // coupon belongs to.
                timerField.text = playerProgressionService.SnackParty.FormattedTimeLeft;
            }
        }
        
        private void SetTitleFields(Challenge challenge)
        {
            // An unlisted challenge, including NONE, sets an empty term on every title field.
            string term = "";
            switch (challenge)
            {
                case Challenge.SNACK_PARTY:
                    term = snackPartyTerm;
                    break;
                case Challenge.SEWER_ASSAULT:
                    term = sewerAssaultTerm;
                    break;
                case Challenge.OOZESQUITO_ESCAPE:
                    term = arTerm;
                    break;
            }

            foreach (Localize field in titleFields)
            {
                field.SetTerm(term);
            }
        }
    }
}
