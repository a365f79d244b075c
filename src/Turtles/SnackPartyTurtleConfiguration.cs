/*
 * Serializable per-turtle settings: an enabled flag, the weighted consumables asset, and
 * AnimationCurves for minimum and maximum chill time before wanting a consumable and for maximum
 * patience in seconds. Each default curve runs from key time 0 to 1. Minimum chill time, for
 * example, falls from 25 at 0 to 10 at 1, and the default minimum stays below the maximum at both
 * keys.
 */
using UnityEngine;

namespace Turtles
{
    [System.Serializable]
    public class SnackPartyTurtleConfiguration
    {
        [SerializeField]
        private bool enabled = true;

        [SerializeField, Tooltip("Min random chill time before desiring consumables.")]
        private AnimationCurve minChillTime = new AnimationCurve(new Keyframe(0.0f, 25.0f), new Keyframe(1.0f, 10.0f));

        [SerializeField, Tooltip("Max random chill time before desiring consumable.")]
        private AnimationCurve maxChilltime = new AnimationCurve(new Keyframe(0.0f, 30.0f), new Keyframe(1.0f, 20.0f));

        [SerializeField, Tooltip("Max patience in seconds before getting hangry.")]
        private AnimationCurve maxPatience = new AnimationCurve(new Keyframe(0.0f, 30.0f), new Keyframe(1.0f, 25.0f));

        [SerializeField]
        private TurtleWeighedConsumablesConfiguration consumablesConfiguration = null;

        public bool Enabled => enabled;
        public TurtleWeighedConsumablesConfiguration ConsumablesConfiguration => consumablesConfiguration;
        public AnimationCurve MaxPatience => maxPatience;
        public AnimationCurve MinChillTime => minChillTime;
        public AnimationCurve MaxChillTime => maxChilltime;
    }
}
