/*
 * Builds the snack party level list and animates newly earned trophies into a completed-levels
 * counter. Start reads the challenge progression, queues a delayed coupon reward popup if one is
 * claimable, then fills the container with one element per available level, and the same rebuild
 * runs again whenever new challenges arrive. Starred levels whose progress was already seen count
 * straight into the total, while unseen ones (or every starred level during the first onboarding
 * select state) run AnimateTrophy, which flies a particle effect to the trophy, marks the progress
 * witnessed, raises the total and requests the coupon popup again. When the total equals the
 * number of available levels, the count visuals give way to a countdown timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Flow;
using TMPro;
using System;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class SnackPartyLevelSelectBehaviour : MonoBehaviour
	{
		public delegate void SelectedSnackPartyElement(int index);

		[SerializeField]
		private Camera uiCamera;
		[SerializeField]
		private RectTransform trophyTransform;
		[SerializeField]
		private Transform levelsContainer;
		[SerializeField]
		private GameObject[] completedLevelsVisuals;
		[SerializeField]
		private GameObject[] timerVisuals;
		[SerializeField]
		private float waitWithTrophyTime = 1.2f;
		[SerializeField]
		private float waitWithCouponTime = 1.2f;

		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
		private string trophyEffectSound = "SNACKPARTY/UI/SCORE_BAR_ADVANCING";
		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
		private string trophyReceiveSound = "SNACKPARTY/UI/INITIAL_STARS_PARTICLE";
		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
		private string newChallengesSound = "GLOBAL/UI/BUTTON_CONFIRM";

		[SerializeField]
		private Button debugButton;
		[SerializeField]
		private TMP_Text completedLevelsText;
		[SerializeField]
		private TMP_Text timerText;
		[SerializeField]
		private SnackPartyLevelSelectElement levelSelectElementPrefab;
		[SerializeField]
		private ParticlesLerpTowards trophyEffectPrefab;

		private List<SnackPartyLevelSelectElement> elements = new List<SnackPartyLevelSelectElement>();
		private List<ParticlesLerpTowards> trophyEffects = new List<ParticlesLerpTowards>();
		private ChallengeProgressionData challengeProgressionData;
		/// <summary>
		/// Number of starred levels already shown as completed; reset on each rebuild and raised
		/// either at once for witnessed levels or by AnimateTrophy when its effect lands. It drives
		/// both the completed text and the switch to the timer.
		/// </summary>
		private int witnessedCompletedLevels;
		/// <summary>
		/// Handle of the pending delayed coupon popup, kept so a new popup request or a starting
		/// trophy animation can stop it.
		/// </summary>
		private Coroutine couponSnippetCoroutine;

		private LevelDatabaseService levelDatabaseService;
		private PlayerProgressionService playerProgressionService;
		private LevelSavingService levelSavingService;
		private SnackPartyService snackPartyService;
		private FocusCameraHelperService focusCameraHelperService;
		private LevelManagerProviderService levelManagerProviderService;
		private GlobalEvents globalEvents;
		private CouponsService couponsService;
		private NUFScopedService nufScopedService;

		/// <summary>
		/// Has to run before Start, which reads these services; the new-challenges subscription
		/// made here is removed in OnDestroy.
		/// </summary>
		public void InjectDependencies(PlayerProgressionService playerProgressionService, LevelDatabaseService levelDatabaseService, LevelSavingService levelSavingService, SnackPartyService snackPartyService, FocusCameraHelperService focusCameraHelperService, LevelManagerProviderService levelManagerProviderService, GlobalEvents globalEvents, NUFScopedService nUfScopedService, CouponsService couponsService)
		{
			this.levelDatabaseService = levelDatabaseService;
			this.playerProgressionService = playerProgressionService;
			this.levelSavingService = levelSavingService;
			this.snackPartyService = snackPartyService;
			this.focusCameraHelperService = focusCameraHelperService;
			this.levelManagerProviderService = levelManagerProviderService;
			this.globalEvents = globalEvents;
			this.couponsService = couponsService;

			this.nufScopedService = nUfScopedService;

			playerProgressionService.NewSnackPartyChallengesEvent += OnNewSnackPartyChallengesEvent;
		}

		protected void Awake()
		{
			debugButton.gameObject.SetActive(false);
		}

		protected void Start()
		{
			// Read here so CouponSnippetPopup, which runs before PopulateContentArea, has
			// progression data to check.
			challengeProgressionData = playerProgressionService.SnackParty;

			CouponSnippetPopup();

			PopulateContentArea();

			// The entrance stays hidden while the select is open; OnDestroy shows it again only
			// when no level was picked.
			focusCameraHelperService.SelectedEntrance.Hide();
		}

		protected void Update()
		{
			// Null until Start has run.
			if(challengeProgressionData != null)
			{
				int available = challengeProgressionData.AvailableLevels;
				// The timer text is only refreshed once every available level is counted, the same
				// condition under which SetVisuals shows the timer visuals.
				if(witnessedCompletedLevels == available)
				{
					timerText.text = challengeProgressionData.FormattedTimeLeft;
				}
			}
		}

		protected void OnDestroy()
		{
			debugButton.onClick.RemoveAllListeners();

			playerProgressionService.NewSnackPartyChallengesEvent -= OnNewSnackPartyChallengesEvent;

			// With no level chosen the entrance is shown again and the desired level manager
			// cleared; with a level chosen both are left as they are.
			if(snackPartyService.Level == null)
			{
				focusCameraHelperService.SelectedEntrance.Show();
				levelManagerProviderService.DesiredLevelManager = null;
			}

			focusCameraHelperService.SelectChallengeEntrance(null);
		}

        private void OnNewSnackPartyChallengesEvent()
        {
			globalEvents.Invoke(new AudioEvent("PLAY", newChallengesSound));

			// Rebuilds the whole list so the new challenges replace the old elements.
			PopulateContentArea();
		}

        private void PopulateContentArea()
		{
			if(elements != null && elements.Count > 0)
			{
				foreach (SnackPartyLevelSelectElement element in elements)
				{
					Destroy(element.gameObject);
				}
			}

			// Counting restarts at zero because the loop below recounts every starred level.
			witnessedCompletedLevels = 0;
			challengeProgressionData = playerProgressionService.SnackParty;
			elements = new List<SnackPartyLevelSelectElement>();

			foreach(Guid levelID in challengeProgressionData.AvailableLevelIDs)
			{
				IChallengeLevelData challengeLevelData = levelDatabaseService.GetLevel(levelID);
				SnackPartyLevelSelectElement element = Instantiate(levelSelectElementPrefab, levelsContainer);
				element.name += "  " + challengeLevelData.Name;
				// The index is the count before this element is added, so the first element gets 0
				// and displays "1".
				element.Initialize(elements.Count, levelID, levelSavingService, snackPartyService, levelDatabaseService, globalEvents, IsPlayButtonDisabled(levelID, challengeProgressionData), challengeProgressionData.IsLevelLocked(challengeLevelData.GUID), challengeProgressionData.IsLevelLockable(challengeLevelData.GUID), nufScopedService);
				elements.Add(element);

				LevelSavingService.LevelSaveData levelSaveData = levelSavingService.Get(levelID);
				// Only levels with at least one star feed the counter; unseen progress is animated
				// and seen progress counted at once, except that in FIRST_LEVEL_SELECT_STATE every
				// starred level animates.
				if(levelSaveData.EarnedStars > 0)
				{
					if(!levelSaveData.WitnessedProgress || nufScopedService.IsRunningState("FIRST_LEVEL_SELECT_STATE"))
					{
						StartCoroutine(AnimateTrophy(levelID, element));
					}
					else
					{
						witnessedCompletedLevels++;
					}
				}
			}

			// At this point the text and visuals reflect only witnessed levels; each AnimateTrophy
			// calls both again with the raised count when it finishes.
			SetCompletedLevels(witnessedCompletedLevels);
			SetVisuals(witnessedCompletedLevels);
		}

		/// <summary>
		/// Play is disabled for every level in the first and third onboarding select states, and in
		/// the second only for levels that already have a star; outside these states nothing is
		/// disabled.
		/// </summary>
		private bool IsPlayButtonDisabled(Guid levelID, ChallengeProgressionData challengeProgressionData)
        {
			if (nufScopedService.IsRunningState("FIRST_LEVEL_SELECT_STATE"))
			{
				return true;
			}
			else if (nufScopedService.IsRunningState("SECOND_LEVEL_SELECT_STATE"))
			{
				if (levelSavingService.Get(levelID).EarnedStars >= 1)
				{
					return true;
				}
			}
			else if (nufScopedService.IsRunningState("THIRD_LEVEL_SELECT_STATE"))
			{
				return true;
			}

			return false;
		}

		private void CouponSnippetPopup()
		{
			// The popup starts only when a reward snippet is claimable, and any earlier pending
			// one is stopped first so two never overlap.
			if (challengeProgressionData.HasClaimableRewardSnippetAvailable)
			{
				if (couponSnippetCoroutine != null)
				{
					StopCoroutine(couponSnippetCoroutine);
				}

				couponSnippetCoroutine = StartCoroutine(DelayedCouponSnippetPopup(challengeProgressionData));
			}
		}

		private void SetCompletedLevels(int completed)
		{
			// With 2 counted out of 5 available this shows "2/5".
			completedLevelsText.text = completed + "/" + challengeProgressionData.AvailableLevels;
		}

		private void SetVisuals(int completed)
		{
			// Exact equality: the completed visuals stay on until the count equals
			// AvailableLevels, then the timer visuals replace them.
			bool showTimer = completed == challengeProgressionData.AvailableLevels;

			int i = 0;
			for (; i < completedLevelsVisuals.Length; i++)
			{
				completedLevelsVisuals[i].SetActive(!showTimer);
			}
			
			for (int j = 0; j < timerVisuals.Length; j++)
			{
				timerVisuals[j].SetActive(showTimer);
			}
		}

        private IEnumerator DelayedCouponSnippetPopup(ChallengeProgressionData challengeProgressionData)
		{
			// The flow helper is told a flow is coming before the half-second wait, and the flow
			// itself starts after it.
			couponsService.CouponAwardFlowHelper.GoingToStartDelayed();
			yield return new WaitForSeconds(0.5f);
			couponsService.CouponAwardFlowHelper.StartFlow();
			yield break;
		}

        private IEnumerator AnimateTrophy(Guid id, SnackPartyLevelSelectElement element)
        {
			// A trophy flight cancels a pending coupon popup; the call to CouponSnippetPopup at
			// the end of this coroutine requests it again.
			if (couponSnippetCoroutine != null)
			{
				StopCoroutine(couponSnippetCoroutine);
			}
			ParticlesLerpTowards particleLerp = Instantiate(trophyEffectPrefab);
			trophyEffects.Add(particleLerp);

			// Count includes this effect, so the first waits waitWithTrophyTime and each later
			// concurrent one 0.2 seconds more, staggering the flights.
			yield return new WaitForSeconds(waitWithTrophyTime + (trophyEffects.Count - 1) * 0.2f);
			particleLerp.transform.position = element.Trophy.position;
			particleLerp.ScreenSpaceCamera = uiCamera;
			particleLerp.SetWorldTargetPosition(trophyTransform.position);
			particleLerp.StartManually(1, uiCamera);
			globalEvents.Invoke(new AudioEvent("PLAY", trophyEffectSound));
			// Polled once per frame until every particle has reached the trophy.
			while (!particleLerp.AllParticlesHaveArrived)
			{
				yield return null;
			}

			if (particleLerp != null)
			{
				trophyEffects.Remove(particleLerp);
				Destroy(particleLerp.gameObject);
			}

			globalEvents.Invoke(new AudioEvent("PLAY", trophyReceiveSound));

			// Persisting the witnessed flag makes later rebuilds count this level at once instead
			// of animating it, except during the first onboarding select state.
			levelSavingService.WitnessProgress(id);
			witnessedCompletedLevels++;
			SetCompletedLevels(witnessedCompletedLevels);
			SetVisuals(witnessedCompletedLevels);

			yield return new WaitForSeconds(waitWithCouponTime);

			globalEvents.Invoke(new LevelSelectAnimationsFinishedEvent());
			CouponSnippetPopup();
		}
    }
}
