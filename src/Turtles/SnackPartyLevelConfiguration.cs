/*
 * Holds the tuning for one snack party level as a ScriptableObject and answers gameplay queries
 * from it. Time-dependent values come from AnimationCurves evaluated at level progress, time /
 * duration, where time is a given customTime or the function passed to Initialise. Initialise must
 * therefore run before any query made without customTime. Per-turtle settings are chosen by a
 * switch on TurtleName.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Turtles {
	/// <summary>
	/// Pairs a dispenser actor type with a curve over level progress giving its maximum concurrent
	/// desires. The default runs from 30 at the start to 25 at the end.
	/// </summary>
	[Serializable]
	public class SnackPartyDispenserConfiguration {
		[SerializeField, Telrotra.Utils.Attributes.ConstantTag(typeof(string), typeof(Telrotra.Utils.Actors.ActorType))] private string dispenserType;
		public string DispenserType { get { return dispenserType; } }

		[SerializeField] private AnimationCurve maxConcurrentDesiresPerDispenser = new AnimationCurve(new Keyframe[] { new Keyframe(0, 30), new Keyframe(1, 25) });
		public AnimationCurve MaxConcurrentDesiresPerDispenser { get { return maxConcurrentDesiresPerDispenser; } }

		public SnackPartyDispenserConfiguration(string dispenserType) {
			this.dispenserType = dispenserType;
		}
	}

	public class SnackPartyLevelConfiguration : ScriptableObject, IChallengeLevelData {

		[Header("General")]
		[SerializeField] [UniqueIdentifier] private string						guid;
		[SerializeField] private string											nameForAnalytics;
		[SerializeField] private Sprite											icon;
		[SerializeField] [Tooltip("Level duration in seconds")] private float	duration = 60;
		[SerializeField] private NarrativeWrapper								narrativeWrapper;
		
		[SerializeField, BitMask] private Consumable							introducesConsumables;

		[Header("Score")]
		[SerializeField] private int											consumeScore = 40;
		[SerializeField] private int											hangryConsumeScore = 20;
		[SerializeField] private int											oneStarScore = 50;
		[SerializeField] private int											twoStarsScore = 100;
		[SerializeField] private int											threeStarsScore = 130;

		/// <summary>
		/// The default has one entry per dispenser type. Lookups match the type string exactly, and
		/// the first match wins.
		/// </summary>
		[SerializeField] private List<SnackPartyDispenserConfiguration>			maxConcurrentDesiresPerDispenser = new List<SnackPartyDispenserConfiguration> { new SnackPartyDispenserConfiguration("PIZZA_DISPENSER"), new SnackPartyDispenserConfiguration("DRINKS_DISPENSER"), new SnackPartyDispenserConfiguration("FROYO_DISPENSER") };

		[Header("Stations")]
		[SerializeField, BitMask] private Consumable							consumablesMask;
		

		[Header("Turtles")]
		[SerializeField, Tooltip("How many turtles are allowed to have a desire at the same time.")] private AnimationCurve	maxConcurrentDesires = new AnimationCurve(new Keyframe[] { new Keyframe(0, 2), new Keyframe(1, 4) });
		[SerializeField, Tooltip("How many turtles must have a desire at the same time.")] private AnimationCurve            minConcurrentDesires = new AnimationCurve(new Keyframe[] { new Keyframe(0, 2), new Keyframe(1, 4) });
		[SerializeField] private AnimationCurve                                                                               maxTimeWithoutDesire = new AnimationCurve(new Keyframe[] { new Keyframe(0, 10), new Keyframe(1, 5) });

		[SerializeField] private bool											hasSpecificTurtleForFirstRequest;
		[SerializeField, ConditionalField("hasSpecificTurtleForFirstRequest")] private TurtleName turtleWithFirstRequest;
		[SerializeField] private Consumable[]									firstConsumableRequests;


		[Header("Turtle multipliers")]
		[SerializeField] private float											maxPatienceMultiplier = 1;

		[Header("Hangry-ness ranges. Happy = 1.0")]
		[SerializeField, Range(0, 1)] private float								normalPatience = 0.6f;
		[SerializeField, Range(0, 1)] private float								hangryPatience = 0.1f;
		[SerializeField] private float											hangryWarningTime = 5;


		[Header("Don")]
		[SerializeField] private SnackPartyTurtleConfiguration					donConfiguration;
		[Header("Leo")]
		[SerializeField] private SnackPartyTurtleConfiguration					leoConfiguration;
		[Header("Mike")]
		[SerializeField] private SnackPartyTurtleConfiguration					mikeConfiguration;
		[Header("Raph")]
		[SerializeField] private SnackPartyTurtleConfiguration					raphConfiguration;

		/// <summary>
		/// Supplies the current level time in seconds. It is set by Initialise.
		/// </summary>
		private Func<float>														getLevelTime;


		/// <summary>
		/// Parsed on each access. The Guid constructor throws if the stored string is not in a
		/// valid GUID format.
		/// </summary>
		public Guid GUID { get { return new Guid(guid); } }
		public string NameForAnalytics { get { return nameForAnalytics; } }
		public Sprite Icon { get { return icon; } }

		public float Duration {
			get { return duration; }
		}

		public int ConsumeScore {
			get { return consumeScore; }
		}

		public int HangryConsumeScore {
			get { return hangryConsumeScore; }
		}

		public int OneStarScore {
			get { return oneStarScore; }
		}
		public int TwoStarsScore {
			get { return twoStarsScore; }
		}

		public int ThreeStarsScore {
			get { return threeStarsScore; }
		}
        
		public string Name {
			get {
				return "SnackPartyLevel: " + name;
			}
		}

		public NarrativeWrapper NarrativeWrapper {
			get {
				return narrativeWrapper;
			}
		}

		/// <summary>
		/// The turtle that has the first request. 'Null' if there is no specific turtle for it.
		/// </summary>
		public TurtleName? TurtleWithFirstRequest {
			get {
				if (hasSpecificTurtleForFirstRequest) {
					return turtleWithFirstRequest;
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Also gated by hasSpecificTurtleForFirstRequest, so a filled array is returned as null
		/// when that flag is off.
		/// </summary>
		public Consumable[] FirstConsumableRequests {
			get {
				if (hasSpecificTurtleForFirstRequest) {
					return firstConsumableRequests;
				} else {
					return null;
				}
			}
		}

		public bool DoesLevelIntroduceNewConsumable {
			// True when any bit of introducesConsumables is set.
			get { return introducesConsumables != 0; }
		}

		public void Initialise(Func<float> getLevelTime) {
			this.getLevelTime = getLevelTime;
		}

		/// <summary>
		/// First checks whether any consumable with positive chance passes both the level mask and
		/// the caller's set, and returns NONE without sampling if none does. Otherwise it redraws
		/// the turtle's weighted pick until one passes. After 500 draws Debug.Break pauses the
		/// editor and the last draw is returned as is.
		/// </summary>
		public Consumable GetRandomConsumable(TurtleName turtle, HashSet<Consumable> consumableConstrain) {
			Func<Consumable, bool> valid = consumable => {
				bool inMask = consumablesMask.HasFlag(consumable);
				bool inHashSet = consumableConstrain.Contains(consumable);
				return inMask && inHashSet;
			};

			var cfg = this.GetConsumablesConfiguration(turtle);
			bool found = false;
			foreach (var consumable in cfg.Consumables) {
				if (consumable.Chance > 0)
					found |= valid(consumable.Identifier);
			}

			if (!found)
				return Consumable.NONE;

			int tries = 0;

			Consumable result;
			do {
				++tries;
				result = this.GetConsumablesConfiguration(turtle).GetRandomConsumable();
			} while (!valid(result) && tries < 500);

			if (tries >= 500)
				Debug.Break();
			return result;
		}

		public bool IsTurtleEnabled(TurtleName name) {
			return GetTurtleConfiguration(name).Enabled;
		}

		public bool IsConsumableEnabled(Consumable consumable) {
			return consumablesMask.HasFlag(consumable);
		}

		public bool DoesIntroduceConsumable(Consumable consumable) {
			return introducesConsumables.HasFlag(consumable);
		}

		public float GetMaxPatienceForTurtle(TurtleName turtle, IConsumableData consumable = null, float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();
			// Curve value at progress times maxPatienceMultiplier, times the consumable's
			// multiplier when one is given. For example, curve 20 at 30 s of 60, with multipliers
			// 1 and 1.5, gives 30.
			return GetTurtleConfiguration(turtle).MaxPatience.Evaluate(time / duration) * (consumable == null ? maxPatienceMultiplier : maxPatienceMultiplier * consumable.PatienceMultiplier);
		}

		public float GetRandomChillTimeForTurtle(TurtleName turtle, float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();
			float min = GetTurtleConfiguration(turtle).MinChillTime.Evaluate(time / duration);
			float max = GetTurtleConfiguration(turtle).MaxChillTime.Evaluate(time / duration);
			// Both bounds come from the turtle's curves at the same progress. The float
			// Random.Range can return either end.
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// Checked from the lowest threshold up, and each bound is inclusive. With the defaults 0.1
		/// and 0.6, patience 0.1 is Hangry, 0.6 is Normal and 0.61 is Happy.
		/// </summary>
		public Hangryness GetHangryness(float patience) {
			if (patience <= hangryPatience) return Hangryness.Hangry;
			if (patience <= normalPatience) return Hangryness.Normal;
			return Hangryness.Happy;
		}

		public bool ShowHangrynessWarning(TurtleName turtle, IConsumableData consumable, float patience) {
			// Scales the patience left above the hangry threshold by max patience at the current
			// level time. For example, max 20, patience 0.3 and threshold 0.1 give 4, which is
			// below 5, so the warning shows.
			return (GetMaxPatienceForTurtle(turtle, consumable) * (patience - hangryPatience)) < hangryWarningTime;
		}

		public int GetMaxConcurrentDesires(float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();
			// Floored, so a curve value of 3.9 allows 3 desires.
			return Mathf.FloorToInt(maxConcurrentDesires.Evaluate(time / duration));
		}

		public int GetMinConcurrentDesires(float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();
			return Mathf.FloorToInt(minConcurrentDesires.Evaluate(time / duration));
		}

		public int GetMaxConcurrentDesiresPerDispenser(string dispenserType, float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();

			foreach (SnackPartyDispenserConfiguration configuration in maxConcurrentDesiresPerDispenser) {
				if (configuration.DispenserType == dispenserType) {
					return Mathf.FloorToInt(configuration.MaxConcurrentDesiresPerDispenser.Evaluate(time / duration));
				}
			}
			// -1 means no entry exists for this dispenser type.
			return -1;
		}

		public float GetMaxTimeWithoutDesires(float? customTime = null) {
			var time = customTime.HasValue ? customTime.Value : getLevelTime();
			// Returned as a float but floored to a whole number, so 7.6 gives 7.
			return Mathf.FloorToInt(maxTimeWithoutDesire.Evaluate(time / duration));
		}

		/// <summary>
		/// Thresholds are inclusive and checked from highest down. With the defaults, 130 gives 3,
		/// 129 gives 2 and 49 gives 0.
		/// </summary>
		public int GetStarsForScore(float score) {
			if (score >= threeStarsScore) return 3;
			if (score >= twoStarsScore) return 2;
			if (score >= oneStarScore) return 1;
			return 0;
		}

		/// <summary>
		/// Any value other than the four listed names returns null.
		/// </summary>
		protected SnackPartyTurtleConfiguration GetTurtleConfiguration(TurtleName turtle) {
			switch (turtle) {
				case TurtleName.Don: return donConfiguration;
				case TurtleName.Leo: return leoConfiguration;
				case TurtleName.Mike: return mikeConfiguration;
				case TurtleName.Raph: return raphConfiguration;
			}
			return null;
		}

		protected TurtleWeighedConsumablesConfiguration GetConsumablesConfiguration(TurtleName turtle) {
			return GetTurtleConfiguration(turtle).ConsumablesConfiguration;
		}
	}
}
