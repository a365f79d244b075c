/*
 * Drives the in-level snack party score HUD: a score number, fill bars scaled to the three-star
 * score, and star markers placed along the bar. Each score change updates the text and restarts
 * MainRoutine, which advances the bar alongside a score particle flight aimed at the bar's fill
 * edge; when the flight ends, newly reached thresholds are unlocked and TriggerNewStarsEffect
 * waits for a "starmovement" animation event before flying an overlay star onto each and filling
 * it. A time-up event sets skip, which cuts the bar loop short, stops the particles and leaves
 * stars locked. Coroutines run through CoroutineService with this component as context, so
 * OnDestroy can stop them together.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class SnackPartyScoreComponent : MonoBehaviour
	{
		[System.Serializable]
		class StarData
		{
			public bool IsUnlocked { get; private set; }
			public RectTransform Transform { get { return trans; } }

			[SerializeField]
			private RectTransform trans;
			[SerializeField]
			private Image swappableImage;
			[SerializeField]
			private ParticleSystem particles;

			private GlobalEvents globalEvents;

			private static Sprite emptyStar;
			private static Sprite filledStar;

			private bool starFilled;
			public bool particlesDone
			{ get; private set; } = true;

			public void Initialise(Sprite emptyStar, Sprite filledStar, GlobalEvents globalEvents)
			{
				this.globalEvents = globalEvents;
				// The sprites are static and shared by every star; the first non-null values
				// passed are kept and later calls leave them unchanged.
				StarData.emptyStar = StarData.emptyStar ?? emptyStar;
				StarData.filledStar = StarData.filledStar ?? filledStar;
				swappableImage.sprite = emptyStar;
			}

			public void SetUnlocked()
			{
				IsUnlocked = true;
			}

			public void SetFilled()
			{
				globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/STAR_FILLED_IN_HUD", trans.gameObject));
				starFilled = true;
				swappableImage.sprite = filledStar;
			}

            public IEnumerator TriggerParticlesIfUnlocked()
            {
				// Particles play only once the star is filled; otherwise the coroutine ends at
				// once and particlesDone keeps its current value.
				if(starFilled == false)
                {
					yield break;
                }

				particlesDone = false;
				particles.Play();

				// particlesDone stays false for one main-module duration, which TriggerNewStar
				// polls before finishing.
				yield return new WaitForSeconds(particles.main.duration);
				particlesDone = true;
			}
		}

		public bool InitializedStarPositions
		{ get; private set; }

		/// <summary>
		/// Caps the bar-advancing sound: at 12 per second, plays are at least 1/12, about 0.083,
		/// seconds apart.
		/// </summary>
		private float scorebarAudioPerSecond = 12f;

		[SerializeField]
		private Sprite emptyStar;
		[SerializeField]
		private Sprite filledStar;
		[SerializeField]
		private GameObject newStarOverlay;
		[SerializeField]
		private RectTransform overlayStar;

		[SerializeField]
		private MecanimAnimationEvents mecanimAnimationEvents;

		private static readonly int ScoreChangedParameterHash = Animator.StringToHash("changed");
		[SerializeField]
		private RectTransform starContainer;

		[SerializeField]
		private StarData firstStar;
		[SerializeField]
		private StarData secondStar;
		[SerializeField]
		private StarData thirdStar;

		[SerializeField]
		private Image[] scoreProgressBars;
		[SerializeField]
		private TMP_Text scoreText;
		[SerializeField]
		private Animator scoreController;
		[SerializeField]
		private Animator starBarController;

		[SerializeField]
		private AnimationCurve starTransitionSpeed;
		[SerializeField]
		private Camera UICamera;

		[SerializeField]
		private AnimatorTransitionable animatorTransitionable;

		private bool startStarMovement;
		private bool skip;

		private CoroutineService coroutineService;
		private SnackPartyService snackPartyService;
		private ParticlesLerpTowards turtleScoreParticles;
		private GlobalEvents globalEvents;
		private float triggeredProgressAudioTime;
		/// <summary>
		/// Score the bar currently shows; MainRoutine lerps from here, so a restarted routine
		/// continues from where the bar stopped.
		/// </summary>
		private int currentFillbarScore;
		private Coroutine mainRoutine;

		public void InjectDependencies(SnackPartyService snackPartyService, GlobalEvents globalEvents, CoroutineService coroutineService)
		{
			this.coroutineService = coroutineService;
			this.snackPartyService = snackPartyService;
			this.globalEvents = globalEvents;
			// Text and bar are reset before subscribing; SetFill divides by the level's three-star
			// score, so the service needs its level at this point.
			scoreText.text = 0.ToString();
			SetFill(0);
			snackPartyService.ScoreChangedEvent += OnScoreChangedEvent;
			mecanimAnimationEvents.AnimationEvent += OnAnimationEvent;

			firstStar.Initialise(emptyStar, filledStar, globalEvents);
			secondStar.Initialise(emptyStar, filledStar, globalEvents);
			thirdStar.Initialise(emptyStar, filledStar, globalEvents);
			globalEvents.Subscribe<LevelTimeUpEvent>(OnLevelTimeUp);
		}

        private void OnLevelTimeUp(LevelTimeUpEvent obj)
        {
            skip = true;
        }

        /// <summary>
        /// Waits one frame before placing the stars; InitializedStarPositions reports once this has
        /// run.
        /// </summary>
        public IEnumerator Start()
		{
			yield return null;
			InitializeStarPositions();
		}

		public void OnDestroy()
		{
			coroutineService.StopContext(this);

			if (turtleScoreParticles != null)
			{
				Destroy(turtleScoreParticles);
			}

			globalEvents.Unsubscribe<LevelTimeUpEvent>(OnLevelTimeUp);
			snackPartyService.ScoreChangedEvent -= OnScoreChangedEvent;
			mecanimAnimationEvents.AnimationEvent -= OnAnimationEvent;
		}

		private void InitializeStarPositions()
		{
			// Pixels per score point: a 600 wide container with a three-star score of 300 gives 2,
			// so a one-star score of 100 places the first star at x 200. The third star's position
			// is left as it is.
			float xMultiplier = Mathf.Abs(starContainer.rect.width / snackPartyService.Level.ThreeStarsScore);

			firstStar.Transform.anchoredPosition = new Vector2(snackPartyService.Level.OneStarScore * xMultiplier, firstStar.Transform.anchoredPosition.y);

			secondStar.Transform.anchoredPosition = new Vector2(snackPartyService.Level.TwoStarsScore * xMultiplier, secondStar.Transform.anchoredPosition.y);

			InitializedStarPositions = true;
		}

        private void OnAnimationEvent(AnimationEvent e, Animator anim)
		{
			if (e.stringParameter.ToLower() == "starmovement")
			{
				startStarMovement = true;
			}
		}

		private void OnScoreChangedEvent(int score, ParticlesLerpTowards turtleScoreParticles)
		{
			this.turtleScoreParticles = turtleScoreParticles;
			this.turtleScoreParticles.ScreenSpaceCamera = UICamera;

			scoreText.text = score.ToString();
			scoreController.SetTrigger(ScoreChangedParameterHash);

			globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/SCORE_NUMBER_INCREASE", this.gameObject));

			// Only one bar routine runs at a time; a new score stops the previous one before its
			// cleanup, and the new one starts from the bar's current value.
			if (mainRoutine != null)
			{
				coroutineService.StopCoroutine(this, mainRoutine);
			}

			mainRoutine = coroutineService.StartCoroutine(MainRoutine(score), this);
		}

		private IEnumerator MainRoutine(int targetScore)
		{
			float startFillbarScore = currentFillbarScore;
			// The particles fly to the current fill edge of the first bar.
			turtleScoreParticles.SetWorldTargetPosition(GetParticleTarget());

			globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/INITIAL_STARS_PARTICLE", this.gameObject));

			triggeredProgressAudioTime = 0;

			int lastTriggeredCount = 0;

			while (!turtleScoreParticles.AllParticlesHaveArrived && !skip)
			{
				// Bar-advancing sound plays at most once per 1/scorebarAudioPerSecond seconds,
				// measured from the last play.
				if((triggeredProgressAudioTime + 1.0f / scorebarAudioPerSecond) < Time.time)
                {
					triggeredProgressAudioTime = Time.time;
					globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/SCORE_BAR_ADVANCING", this.gameObject));
				}

				// The bar value follows particle progress: going from 40 to 100 at progress 0.5
				// gives (int)70.
				int val = (int)Mathf.Lerp(startFillbarScore, targetScore, turtleScoreParticles.NormalisedProgress);
				SetFill(val);

				// The star bar animator is triggered once for each change in the number of
				// triggered particles.
				if(turtleScoreParticles.TriggeredParticleCount != lastTriggeredCount)
                {
					lastTriggeredCount = turtleScoreParticles.TriggeredParticleCount;
					starBarController.SetTrigger("changed");
				}

				yield return null;

				// While the HUD animator is transitioning the bar moves on screen, so the particle
				// target is re-aimed each frame.
				if (animatorTransitionable.IsTransitioning)
				{
					turtleScoreParticles.SetWorldTargetPosition(GetParticleTarget());
				}
			}

			MainRoutineCleanup(targetScore);
		}

		private void MainRoutineCleanup(int score)
		{
			SetFill(score);
			// On skip no stars unlock and the particles stop at once; the bar still jumps to the
			// final score.
			if (!skip)
            {
				CheckUnlockStars();
			}
            else
            {
				turtleScoreParticles.StopImmidiately();
			}
			mainRoutine = null;
		}

		private void SetFill(int score)
		{
			foreach (Image bar in scoreProgressBars)
			{
				// Fill is score over the three-star score, e.g. 150 of 300 gives 0.5.
				bar.fillAmount = (float)score / snackPartyService.Level.ThreeStarsScore;
			}
			currentFillbarScore = score;
		}

		private void CheckUnlockStars()
		{
			List<StarData> unlocked = new List<StarData>();

			// Thresholds are checked one by one, so a jump past several adds them in
			// first-to-third order, and stars already unlocked are not added again.
			if (snackPartyService.Score >= snackPartyService.Level.OneStarScore && firstStar.IsUnlocked == false)
			{
				unlocked.Add(firstStar);
			}
			if (snackPartyService.Score >= snackPartyService.Level.TwoStarsScore && secondStar.IsUnlocked == false)
			{
				unlocked.Add(secondStar);
			}
			if (snackPartyService.Score >= snackPartyService.Level.ThreeStarsScore && thirdStar.IsUnlocked == false)
			{
				unlocked.Add(thirdStar);
			}

			if (unlocked.Count > 0)
			{
				UnlockStars(unlocked);
			}
		}

		private void UnlockStars(List<StarData> unlockedStars)
		{
			foreach (StarData star in unlockedStars)
			{
				// Marked unlocked before the effect runs so a later score change does not queue
				// the same star again.
				star.SetUnlocked();
			}
			coroutineService.StartCoroutine(TriggerNewStarsEffect(unlockedStars), this);
		}

		private IEnumerator TriggerNewStarsEffect(List<StarData> unlockedStars)
		{
			globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/NEW_STAR_POPUP_PARTICLES", this.gameObject));
			startStarMovement = false;
			newStarOverlay.SetActive(true);

			// startStarMovement was just cleared, so only a "starmovement" event arriving after
			// this point, or a time-up, ends the wait.
			do
			{
				yield return null;
			}
			while (!startStarMovement && !skip);

			globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/STAR_MOVING", this.gameObject));

			for (int i = 0; i < unlockedStars.Count; i++)
			{
				if (skip)
				{
					break;
				}
				// Earlier stars fly at the same time without being awaited; only the last one is
				// awaited, so the overlay turns off once that star has filled and finished its
				// particles.
				if (i == unlockedStars.Count - 1)
				{
					yield return coroutineService.StartCoroutine(TriggerNewStar(unlockedStars[i]), this);
				}
				else
				{
					coroutineService.StartCoroutine(TriggerNewStar(unlockedStars[i]), this);
				}
			}

			newStarOverlay.SetActive(false);

			overlayStar.gameObject.SetActive(true);
			startStarMovement = false;
		}

		private IEnumerator TriggerNewStar(StarData unlockedStar)
		{
			newStarOverlay.SetActive(true);
			// The copy keeps its world position when parented to the star, so its anchored
			// position is the offset that is lerped down to zero.
			RectTransform tempStar = Instantiate(overlayStar.gameObject, unlockedStar.Transform, true).GetComponent<RectTransform>();
			overlayStar.gameObject.SetActive(false);
			tempStar.pivot = Vector2.one / 2f;
			Vector2 startPos = tempStar.anchoredPosition;
			float delta = 0f;
			float time = 0f;

			globalEvents.Invoke(new TriggeredRuntimeStarEvent());

			while (delta < 1f)
			{
				time += Time.deltaTime;
				// Progress is the curve sampled at elapsed seconds; the flight ends on the first
				// frame the curve value reaches 1.
				delta = starTransitionSpeed.Evaluate(time);
				tempStar.anchoredPosition = Vector2.Lerp(startPos, Vector2.zero, delta);

				// Scale moves toward the ratio of the star's size to the copy's size, so the copy
				// ends matching the star.
				tempStar.localScale = Vector2.Lerp(Vector3.one, unlockedStar.Transform.sizeDelta / tempStar.sizeDelta, delta);

				yield return null;
			}

			Destroy(tempStar.gameObject);
			unlockedStar.SetFilled();

			coroutineService.StartCoroutine(unlockedStar.TriggerParticlesIfUnlocked(), this);

			while(!unlockedStar.particlesDone)
            {
				yield return null;
            }
		}

		private Vector3 GetParticleTarget()
		{
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 1
			// and 2 span the top edge; lerping by fillAmount gives the fill's leading edge, the
			// midpoint at 0.5.
			Vector3[] corners = new Vector3[4];
			scoreProgressBars[0].rectTransform.GetWorldCorners(corners);

			Vector3 left = corners[1];
			Vector3 right = corners[2];

			return Vector3.Lerp(left, right, scoreProgressBars[0].fillAmount);
		}
	}
}
