/*
 * One entry in the snack party level list. Initialize, called by the list right after
 * instantiation, stores the level configuration, icon, 1-based number, star count and lock and
 * onboarding flags, and Start later pushes them into the animator, the star objects and the two
 * buttons. A press on either button selects the level in the snack party service and plays a
 * confirm sound, and while the second onboarding select state runs it also sends an analytics
 * action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class SnackPartyLevelSelectElement : MonoBehaviour
	{
		public RectTransform Trophy { get { return trophy; } }

		/// <summary>
		/// Onboarding state during which a button press is reported to analytics.
		/// </summary>
		private const string ANALYTICSNUFSTATE = "SECOND_LEVEL_SELECT_STATE";

		[SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
		private string audioEvent = "GLOBAL/UI/BUTTON_CONFIRM";


		[SerializeField]
		private Image iconField;
		[SerializeField]
		private TMP_Text indexNumberField;
		[SerializeField]
		private GameObject[] stars;
		[SerializeField]
		private Button regularButton;
		[SerializeField]
		private Button specialButton;
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private RectTransform trophy;

		private SnackPartyLevelConfiguration levelConfiguration;
		private SnackPartyService snackPartyService;
		private bool locked;
		private int starCount;
		/// <summary>
		/// True only for a level that is neither locked nor disabled by onboarding and was never
		/// attempted.
		/// </summary>
		private bool newLevel;
		private bool disabledByNuf;

		private GlobalEvents globalEvents;
		private NUFScopedService nufScopedService;

		private static readonly int lockedAnimParam = Animator.StringToHash("locked");
		private static readonly int newAnimParam = Animator.StringToHash("new");
		private static readonly int starsAnimParam = Animator.StringToHash("stars");

		public void Awake()
		{
			regularButton.onClick.AddListener(OnPressedButton);
			specialButton.onClick.AddListener(OnPressedButton);
		}

		public void Start()
		{
			// Unity calls Start on the frame after instantiation, so the values set by Initialize
			// in the same call as Instantiate are in place here.
			animator.SetBool(lockedAnimParam, locked);
			animator.SetBool(newAnimParam, newLevel);
			animator.SetInteger(starsAnimParam, starCount);

			for (int i = 0; i < stars.Length; i++)
			{
				// With starCount 2 and three star objects, the first two are shown and the third
				// hidden.
				stars[i].SetActive(i < starCount);
			}

			// An onboarding-disabled element shows only the regular button, made non-interactable,
			// whatever its stars.
			if (disabledByNuf)
            {
				specialButton.gameObject.SetActive(false);
				regularButton.gameObject.SetActive(true);
				regularButton.interactable = false;
				return;

			}

			// Otherwise a starred level shows the regular button and an unstarred one the special
			// button, so exactly one of them is visible.
			regularButton.gameObject.SetActive(starCount > 0);
			specialButton.gameObject.SetActive(starCount < 1);
		}

		public void Initialize(int index, Guid levelID, LevelSavingService levelSavingService, SnackPartyService snackPartyService, LevelDatabaseService levelDatabaseService, GlobalEvents globalEvents, bool disabledByNuf, bool locked, bool lockable, NUFScopedService nufScopedService)
		{
			this.snackPartyService = snackPartyService;
			this.locked = locked;
			this.globalEvents = globalEvents;
			this.disabledByNuf = disabledByNuf;

			levelConfiguration = levelDatabaseService.SnackPartyLevelDatabase.GetLevel(levelID);
			this.nufScopedService = nufScopedService;
			iconField.sprite = levelConfiguration.Icon;
			indexNumberField.text = (index + 1).ToString();
			LevelSavingService.LevelSaveData save = levelSavingService.Get(levelID);

			// Locked or onboarding-disabled levels never get the new marker, even if never
			// attempted.
			if (locked || disabledByNuf)
            {
				newLevel = false;
			}
			else
            {
				newLevel = !save.Attempted;
			}

			starCount = save.EarnedStars;
		}

		public void OnDestroy()
		{
			regularButton.onClick.RemoveListener(OnPressedButton);
			specialButton.onClick.RemoveListener(OnPressedButton);
		}

		private void OnPressedButton()
		{
			if (nufScopedService.IsRunningState(ANALYTICSNUFSTATE))
            {
				Debug.Log("NUFFirstLevelSelected");
				Analytics.TrackAction("NUFFirstLevelSelected", null);

            }
			snackPartyService.SetLevel(levelConfiguration);
			globalEvents.Invoke(new AudioEvent("PLAY", audioEvent, gameObject));
		}
	}
}
