/*
 * Plays the snippet award animation and moves the shared CouponAwardFlowHelper forward as it goes.
 * Start shows the available snippet count, then runs StartRewardFlow unless the flow is already
 * past InventoryAnimation; in that case the screen removes itself at once. The coroutine records
 * InventoryAnimation after the reward animation and PuzzleAnimatingCoupon at the end.
 * PuzzleAnimatingCoupon is the state at which CouponSnippetPuzzleScreen starts revealing snippets.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Turtles
{
    public class CouponSnippetAwardScreen : MonoBehaviour
    {
        private readonly int showParam = Animator.StringToHash("show");
        private readonly int rewardParam = Animator.StringToHash("reward");
        private readonly int puzzleParam = Animator.StringToHash("puzzle");

        [SerializeField] private Animator animator;
        [SerializeField] private TextMeshProUGUI awardedAmountText;
        // The great wait constants
        [SerializeField] private float waitForFocussingOnReward;
        /// <summary>
        /// waitWithForGoingToInventory and waitWithMovingToPuzle, like waitForFocussingOnReward,
        /// are second counts passed to WaitForSeconds in StartRewardFlow.
        /// </summary>
        [SerializeField] private float waitWithForGoingToInventory;
        [SerializeField] private float waitWithSpawningPuzzle;
        [SerializeField] private float waitWithMovingToPuzle;
        
        private CouponsService couponsService;
        private Telrotra.Utils.Events.GlobalEvents globalEvents;
        private LevelManagerProviderService levelManagerProviderService;

        private int snippetRewardAmount;

        public enum CouponAwardState
        {
            CouponInventory,
            CouponPuzzlePopup
        }

        public void InjectDependencies(CouponsService couponsService, Telrotra.Utils.Events.GlobalEvents globalEvents, LevelManagerProviderService levelManagerProviderService)
        {
            this.couponsService = couponsService;
            this.globalEvents = globalEvents;
            this.levelManagerProviderService = levelManagerProviderService;
        }

        private void Start()
        {
            snippetRewardAmount = couponsService.SnippetsAvailable;
            
            // With zero snippets the amount text keeps whatever the prefab holds.
            if(snippetRewardAmount != 0)
            {
                awardedAmountText.text = string.Format("x{0}", snippetRewardAmount);
            }
            if (!couponsService.CouponAwardFlowHelper
                .IsFurtherThan(CouponAwardFlowHelper.CouponAwardFlowStates.InventoryAnimation))
            {
                StartCoroutine(StartRewardFlow());
            }
            else
            {
                // DestroyImmediate removes the screen in the same frame, so a flow already at a
                // later step does not replay the reward animation.
                DestroyImmediate(gameObject);
            }
        }
        
        /// <summary>
        /// It is completely unreadable and there are alot of hardcoded values, but there really is no chill better way to handle this.
        /// </summary>
        private IEnumerator StartRewardFlow()
        {
            // In case we are recovering the Awardscreen. See SECA-1742
            if (couponsService.CouponAwardFlowHelper.CurrentState ==
                CouponAwardFlowHelper.CouponAwardFlowStates.InventoryAnimation)
            {
                // On recovery only the reward trigger fires. The show bool, the first two waits
                // and the InventoryAnimation step are skipped because that step is already
                // recorded.
                animator.SetTrigger(rewardParam);
            }
            else
            {
                animator.SetBool(showParam, true);
                yield return new WaitForSeconds(waitForFocussingOnReward);
                animator.SetTrigger(rewardParam);
                yield return new WaitForSeconds(waitWithForGoingToInventory);
                // The step is saved only after both waits, so if the screen is rebuilt earlier the
                // whole sequence runs again from the start.
                couponsService.CouponAwardFlowHelper.SetStep(CouponAwardFlowHelper.CouponAwardFlowStates.InventoryAnimation);
            }

            yield return new WaitForSeconds(waitWithMovingToPuzle);
            animator.SetTrigger(puzzleParam);
            yield return new WaitForSeconds(0.25f);
            // Setting this step is what starts the snippet reveal on the puzzle screen, either
            // through its state-change handler or through its check in Start.
            couponsService.CouponAwardFlowHelper.SetStep(CouponAwardFlowHelper.CouponAwardFlowStates.PuzzleAnimatingCoupon);
        }
    }
}
