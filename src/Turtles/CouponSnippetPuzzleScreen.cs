/*
 * Shows one coupon's snippet grid, unlocks earned snippets, animates them flying into place and
 * obtains a coupon code once the grid is full. Awake picks the coupon and subscribes to the award
 * flow state. Start decides how many snippets to award, unlocks random locked ones in the data at
 * once and keeps their indices in unlockPicks. The fly-in starts when the flow reaches
 * PuzzleAnimatingCoupon, and DoneRewardingAllSnippets empties unlockPicks after the last arrival;
 * a pending server response waits for that. Close and redeem both end the flow, and redeem also
 * keeps the coupon selected and raises RedeemCouponEvent after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Services;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Attributes;

namespace Turtles
{
    public class CouponSnippetPuzzleScreen : MonoBehaviour
    {
        [SerializeField]
        private Camera uiCamera;
        [SerializeField]
        private Animator popupAnimator;
        [SerializeField]
        private ParticlesLerpTowards snippetRewardPrefab;
        [SerializeField]
        private Transform snippetRewardSpawnpoint;
        [SerializeField]
        private float delayBetweenRewards = 0.2f;
        [SerializeField]
        private SnippetElement snippetElementPrefab;
        [SerializeField]
        private Image couponImage;
        [SerializeField]
        private GridLayoutGroup gridLayout;
        [SerializeField]
        private TextMeshProUGUI pizzaPointCodeField;
        [SerializeField]
        private Button continueButton;
        [SerializeField]
        private Button redeemButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private GameObject titleComplete;
        [SerializeField]
        private GameObject titleContinue;
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string redeemButtonSound = "GLOBAL/UI/BUTTON_PRESS";
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string closeButtonSound = "GLOBAL/UI/BUTTON_PRESS";
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string snippetRewardSound = "SNACKPARTY/UI/SCORE_BAR_ADVANCING";
        [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
        private string snippetRewardReceivedSound = "SNACKPARTY/UI/INITIAL_STARS_PARTICLE";

        private readonly int errorParam = Animator.StringToHash("Error");
        private readonly int loadingParam = Animator.StringToHash("Loading");
        private readonly int completedParam = Animator.StringToHash("Completed");

        private PlayerProgressionService playerProgressionService;
        private CouponsService couponsService;
        private CouponSnippetSettings couponSnipppetSettings;
        private GlobalEvents globalEvents;
        private IEventDispatcher commsChannel;
        private WebAPIService webAPIService;
        private NUFScopedService nufScopedService;
        private CoroutineService coroutineService;

        private CouponData couponData;
        /// <summary>
        /// Populate adds one element per entry of couponData.Snippets in order, so an index in
        /// unlockPicks addresses both the data and its element. The list stays empty for a coupon
        /// that was already completed.
        /// </summary>
        private List<SnippetElement> snippetElements = new List<SnippetElement>();
        /// <summary>
        /// Holds the indices unlocked in Start whose fly-in has not finished. It is non-empty from
        /// Start until DoneRewardingAllSnippets clears it.
        /// </summary>
        private List<int> unlockPicks = new List<int>();
        /// <summary>
        /// SnippetToPuzzle counts arrivals in snippetsAwarded, and reaching this target ends the
        /// reveal.
        /// </summary>
        private int snippetsToAward;
        private int snippetsAwarded;
        /// <summary>
        /// Set false when a reveal starts and true once all fly-ins have arrived.
        /// </summary>
        public bool CompletedAnimation { get; private set; }

        public void InjectDependencies(PlayerProgressionService playerProgressionService,
            CouponsService couponsService, GlobalEvents globalEvents, 
            NUFScopedService nufScopedService, CoroutineService coroutineService, CouponSnippetSettings couponSnipppetSettings,
            WebAPIService webAPIService, IEventDispatcher commsChannel)
        {
            this.playerProgressionService = playerProgressionService;
            this.couponsService = couponsService;
            this.couponSnipppetSettings = couponSnipppetSettings;
            this.globalEvents = globalEvents;
            this.commsChannel = commsChannel;
            this.webAPIService = webAPIService;
            this.nufScopedService = nufScopedService;
            this.coroutineService = coroutineService;
        }

        private void Awake()
        {
            continueButton.onClick.AddListener(OnCloseButton);
            closeButton.onClick.AddListener(OnCloseButton);
            redeemButton.onClick.AddListener(OnRedeemButton);

            // A selected coupon takes precedence; otherwise the coupon currently holding snippets
            // to award is shown.
            couponData = couponsService.SelectedCoupon == null ? couponsService.CouponWithSnippetsAvailable : couponsService.SelectedCoupon;
            couponsService.CouponAwardFlowHelper.ChangedCurrentStateEvent += OnChangedCurrentStateEvent;
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the shared flow helper from calling into a destroyed screen.
            couponsService.CouponAwardFlowHelper.ChangedCurrentStateEvent -= OnChangedCurrentStateEvent;
        }

        private void OnChangedCurrentStateEvent(CouponAwardFlowHelper.CouponAwardFlowStates couponAwardFlowStates)
        {
            if (couponAwardFlowStates == CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon)
            {
                RewardSnippets();
            }
        }

        private void Start()
        {
            // Awards as many snippets as the coupon can take, capped by what is available. With 3
            // left and 5 available it awards 3 and lastSnippetAwarded is true; with 6 left and 2
            // available it awards 2 and it is false. A completed coupon has 0 left, awards nothing
            // and still counts as last, so the code branch below runs when a filled coupon is
            // reopened.
            snippetsToAward = Mathf.Min(couponData.SnippetsLeftToUnlock, couponsService.SnippetsAvailable);
            var lastSnippetAwarded = couponData.SnippetsLeftToUnlock - snippetsToAward == 0;

            couponImage.sprite = couponSnipppetSettings.GetCouponImage(couponData.CouponImage);

            // The grid is built before the picks below, so each element starts from the pre-award
            // state and the new snippets appear only when Reveal runs. A completed coupon with a
            // code skips the grid and goes straight to the Completed animator state.
            if (!couponData.Completed)
            {
                Populate();
            }
            else if (couponData.HasCouponCode)
            {
                popupAnimator.SetBool(completedParam, true);
            }

            if (snippetsToAward > 0)
            {
                for (var i = 0; i < snippetsToAward; i++)
                {
                    // Each pick is unlocked in the data before the next random pick is made, and
                    // all of this happens before any animation. The total is then passed to
                    // RewardCouponSnippets on the challenge that has snippets available.
                    var snippetId = GetRandomLockedSnippet();
                    unlockPicks.Add(snippetId);
                    couponData.UnlockSnippet(snippetId);
                }
                playerProgressionService.GetChallengeData(couponsService.ChallengeWithSnippetsAvailable)
                    .RewardCouponSnippets(snippetsToAward);
            }

            if (lastSnippetAwarded)
            {
                if (!couponData.HasCouponCode)
                {
                    // Loading stays on until a code is applied, either at once from a stored
                    // delayed code or later from the server response.
                    popupAnimator.SetBool(loadingParam, true);
                    // A fresh challenge coupon is created as soon as this one is filled, before
                    // its code arrives; not again when a filled one is reopened.
                    if (snippetsToAward > 0) couponsService.CreateNewChallengeCoupon(couponData.Challenge);

                    // A stored delayed code is moved into CouponCode and cleared, so no server
                    // request is made.
                    if (couponData.HasDelayedCode)
                    {
                        couponData.CouponCode = couponData.DelayedCouponCode;
                        couponData.DelayedCouponCode = null;
                        popupAnimator.SetBool(completedParam, true);
                    }
                    else
                    {
                        webAPIService.GetCouponCode(OnCouponServerResponse);
                    }
                }

                // If CouponCode is still null or empty here, as while a request is pending,
                // GetColoredCouponCode returns an empty string and the field is blank.
                pizzaPointCodeField.text = couponSnipppetSettings.GetColoredCouponCode(couponData.CouponCode);
            }

            // If the flow is already at PuzzleAnimatingCoupon, which happens when the screen is
            // recreated mid-flow, the state event will not fire again, so the reveal is started
            // here, once the picks and elements above exist.
            if (couponsService.CouponAwardFlowHelper.CurrentState ==
                CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon)
            {
                RewardSnippets();
            }
        }

        /// <summary>
        /// The coroutine runs on this component, so Unity stops it if the screen is destroyed
        /// before the reveal finishes.
        /// </summary>
        private void OnCouponServerResponse(bool success, string code, HttpStatusCode errorCode, string fullOutput)
        {
            //Okay so since there has been two problems with this flow and a deadline approaching this is the last
            //resort to make double sure nothing can try to get here while new stickers are rewarded
            StartCoroutine(ForceServerResponseDelay(success, code, errorCode,  fullOutput));
        }

        //Best way I could come up with to recalculate gaps, end result is the same as if populating
        //had happened in right time except with loading screen we dont need to await the code
        private IEnumerator ForceServerResponseDelay(bool success, string code, HttpStatusCode errorCode, string fullOutput)
        {
            // Polled each frame. DoneRewardingAllSnippets is what empties unlockPicks, so the code
            // and animator change only after every fly-in has arrived, or at once when nothing was
            // awarded.
            while (unlockPicks.Count > 0)
                yield return null;

            if (success)
            {
                // On success the code is kept on the coupon, shown in gradient colors and the
                // Completed state is set. The raw server output goes to analytics.
                couponData.CouponCode = code;
                pizzaPointCodeField.text = couponSnipppetSettings.GetColoredCouponCode(couponData.CouponCode);
                popupAnimator.SetBool(completedParam, true);
                //track serve response
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ServerResponse", fullOutput);
                Analytics.TrackAction("StickerCodeReceived", parameters);
            }
            else
            {
                // On failure the code is cleared and the Error state is set; the status code and
                // raw output go to analytics.
                couponData.CouponCode = null;
                pizzaPointCodeField.text = "";
                popupAnimator.SetBool(errorParam, true);
                //track serve response
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ErrorCode", errorCode.ToString());
                parameters.Add("ServerResponse", fullOutput);
                Analytics.TrackAction("StickerCodeFailure", parameters);
            }
        }

        private void Populate()
        {
            for (var i = 0; i < couponData.Snippets.Length; i++)
            {
                var element = Instantiate(snippetElementPrefab, gridLayout.transform);
                snippetElements.Add(element);
                
                element.Initialize(couponData.Snippets[i]);
            }
        }

        /// <summary>
        /// This function handles the revealing of snippets. In a later stage of the process
        /// after the flow for snippet rewarding continues once all snippets are received
        /// </summary>
        private void RewardSnippets()
        {
            // Every pick gets its own coroutine, delayed by its position times
            // delayBetweenRewards: with 0.2 and three picks they start at 0, 0.2 and 0.4 seconds.
            // The analytics count is taken from unlockPicks before any of them runs.
            CompletedAnimation = false;
            
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("stickerAmount", unlockPicks.Count.ToString());
            Analytics.TrackAction("StickersEarned", dictionary);
            
            snippetsAwarded = 0;
            for (var i = 0; i < unlockPicks.Count; i++)
            {
                var snippet = snippetElements[unlockPicks[i]];
                StartCoroutine(SnippetToPuzzle(snippet, i * delayBetweenRewards));
            }
        }

        private int GetRandomLockedSnippet()
        {
            // Returns -1 when the coupon is completed or has no locked snippet. Otherwise it makes
            // a uniform choice among the locked indices, since the int overload of Random.Range
            // excludes its upper bound.
            if(couponData.Completed)
            {
                return -1;
            }
            List<int> lockedSnippetIndex = new List<int>();
            for (int i = 0; i < couponData.Snippets.Length; i++)
            {
                if(!couponData.Snippets[i]) lockedSnippetIndex.Add(i);
            }
            if(lockedSnippetIndex.Count == 0)
            {
                return -1;
            }
            return lockedSnippetIndex[Random.Range(0, lockedSnippetIndex.Count)];
        }

        /// <summary>
        /// As it suggest everything is done and we can continue the animation to complete
        /// </summary>
        private void DoneRewardingAllSnippets()
        {
            CompletedAnimation = true;
            // Clearing the picks releases any server response waiting in ForceServerResponseDelay.
            // A completed coupon also gets the animator bool named "Complete" and a completion
            // analytics event.
            unlockPicks.Clear();
            if (couponData.Completed)
            {
                Debug.Log("FINISHED AND COUPON  was COMPLETED");
                Analytics.TrackAction("StickerSheetCompleted", null);
                popupAnimator.SetBool("Complete", true);
            }
            else
            {
                Debug.Log("FINISHED AND COUPON NOT COMPLETED");
                CompletedAnimation = true;
            }           
        }

        private IEnumerator SnippetToPuzzle(SnippetElement snippetElement, float delay)
        {
            // Waits its stagger delay, then sends a particle burst from the spawn point toward the
            // element's world position. It polls each frame until every particle has arrived, then
            // reveals the element.
            yield return new WaitForSeconds(delay);
            ParticlesLerpTowards particleLerp = Instantiate(snippetRewardPrefab);
            particleLerp.transform.position = snippetRewardSpawnpoint.position;
            particleLerp.ScreenSpaceCamera = uiCamera;
            particleLerp.SetWorldTargetPosition(snippetElement.transform.position);
            particleLerp.StartManually(1, uiCamera);
            globalEvents.Invoke(new AudioEvent("PLAY", snippetRewardSound));            
            while (!particleLerp.AllParticlesHaveArrived)
            {
                yield return null;
            }
            globalEvents.Invoke(new AudioEvent("PLAY", snippetRewardReceivedSound));
            snippetElement.Reveal();
            snippetsAwarded++;
            // Only the arrival that brings the count to snippetsToAward finishes the reveal: with
            // 3 awarded, the third arrival calls DoneRewardingAllSnippets.
            if (snippetsAwarded == snippetsToAward)
            {
                DoneRewardingAllSnippets();
            }
        }

        public void OnCloseButton()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", closeButtonSound));
            // Closing deselects the coupon, whereas redeeming below selects it before ending the
            // flow.
            couponsService.DeselectCoupon();
            couponsService.CouponAwardFlowHelper.EndFlow();
        }

        private void OnRedeemButton()
        {
            Analytics.TrackAction("PopupEnterCodePressed", null);
            globalEvents.Invoke(new AudioEvent("PLAY", redeemButtonSound));
            couponsService.SelectCoupon(couponData);
            couponsService.CouponAwardFlowHelper.EndFlow();

            coroutineService.StartCoroutine(DelayedRedeemEvent(), this);
        }

        private IEnumerator DelayedRedeemEvent()
        {
            //This is just to add some delay before transitioning to the world
            yield return new WaitForSeconds(0.35f);
            globalEvents.Invoke(new RedeemCouponEvent());
            Analytics.TrackAction("browserStartCouponPopup", null);
        }
    }
}
