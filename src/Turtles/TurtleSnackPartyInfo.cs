/*
 * Holds per-turtle snack-party settings and runtime state. The settings are serialized asset
 * GUIDs, indicator borders, phrases and an arm preference; the state is the current desire,
 * patience and mood. SetPatience clamps patience to the range 0–1, derives the Hangryness from the
 * level configuration and raises OutOfPatience at zero. InjectDependencies must run before
 * SetPatience, which reads that configuration.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Actors;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using UnityEngine;
using I2.Loc;

namespace Turtles
{
    public class TurtleSnackPartyInfo : Info
    {
        /// <summary>
        /// Serializable pair of a localization term and an audio action name, edited in the
        /// inspector and read-only at runtime.
        /// </summary>
        [Serializable]
        public class TurtlePhrase
        {
            [SerializeField, TermsPopup("")]
            private string term;
            [SerializeField, ConstantTag(typeof(string), typeof(AudioActions))]
            private string audio;

            public string Term
            {
                get
                {
                    return term;
                }
            }

            public string Audio
            {
                get
                {
                    return audio;
                }
            }
        }

        public IConsumableData CurrentDesire { get; private set; }
        public float CurrentPatience { get; private set; }
        public Hangryness CurrentHangryness { get; private set; }
        public SnackPartyLevelConfiguration SnackPartyLevelConfiguration { get; private set; }

        /// <summary>
        /// Plain delegate field invoked from SetPatience; subscribers assign or combine handlers on
        /// it directly.
        /// </summary>
        public Action OutOfPatience;

        /// <summary>
        /// These GUID strings are resolved through LoadGUID on every getter call; this class caches
        /// nothing.
        /// </summary>
        [SerializeField, GuidResource(typeof(ThoughtBubbleBehaviour))]
        private string thoughtBubblePrefab;
        [SerializeField, GuidResource(typeof(HappyTurtleFeedbackBehaviour))]
        private string happyTurtleFeedbackPrefab;
        [SerializeField, GuidResource(typeof(Sprite))]
        private string portret;
        [SerializeField]
        private NormalizedBorders indicatorBorders;
        [SerializeField]
        private TurtlePhrase[] turtlePhrases;
        [SerializeField] private bool grabsDrinkWithLeftArm;

        public ThoughtBubbleBehaviour ThoughtBubble
        {
            get
            {
                return thoughtBubblePrefab.LoadGUID<ThoughtBubbleBehaviour>();
            }
        }

        public HappyTurtleFeedbackBehaviour HappyTurtleFeedback
        {
            get
            {
                return happyTurtleFeedbackPrefab.LoadGUID<HappyTurtleFeedbackBehaviour>();
            }
        }

        public Sprite Portret
        {
            get
            {
                return portret.LoadGUID<Sprite>();
            }
        }

        public NormalizedBorders IndicatorBorders
        {
            get
            {
                return indicatorBorders;
            }
        }

        public bool GrabsDrinkWithLeftArm
        {
            get
            {
                return grabsDrinkWithLeftArm;
            }
        }

        public void InjectDependencies(SnackPartyService snackPartyService)
        {
            SnackPartyLevelConfiguration = snackPartyService.Level;
        }

        public void SetNewDesire(IConsumableData consumableData)
        {
            CurrentDesire = consumableData;
        }

        /// <summary>
        /// Example: 1.3 becomes 1, and -0.2 becomes 0, which counts as zero, so OutOfPatience
        /// fires.
        /// </summary>
        public void SetPatience(float patience)
        {
            CurrentPatience = Mathf.Clamp01(patience);
            CurrentHangryness = SnackPartyLevelConfiguration.GetHangryness(CurrentPatience);
            // Approximately tolerates float error. The event fires on every call that lands at
            // zero, not only the first.
            if(Mathf.Approximately(CurrentPatience, 0))
            {
                OutOfPatience?.Invoke();
            }
        }

        /// <summary>
        /// Logs an error and returns null when no phrases are set. Otherwise each entry is equally
        /// likely, because the upper bound of the int Range is exclusive.
        /// </summary>
        public TurtlePhrase GetRandomPhrase()
        {
            if(turtlePhrases == null || turtlePhrases.Length == 0)
            {
                Debug.LogError("There are no phrases set up. returning null.");
                return null;
            }
            return turtlePhrases[UnityEngine.Random.Range(0, turtlePhrases.Length)];
        }
    }
}
