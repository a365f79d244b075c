/*
 * Describes one tween preset serialized from the inspector: its lookup tag, its duration, its
 * height offset, and its curves for motion, height and scale. CurveTags holds string constants for
 * these tags.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    [System.Serializable]
    public class TweenCurveInformation
    {
        public string tag { get { return Tag; } }

        /// <summary>
        /// Duration is in seconds; TweenJob rejects a zero or negative value on its first update.
        /// </summary>
        public float Duration { get { return duration; } }
        public float HeightModifier { get { return heightModifier; } }
        public AnimationCurve HeightCurve { get { return heightCurve; } }
        public AnimationCurve MotionCurve { get { return motionCurves; } }
        public AnimationCurve ScaleCurve { get { return scaleCurve; } }

        [SerializeField]
        [ConstantTag(typeof(string), typeof(CurveTags))]
        private string Tag;
        [SerializeField] private float duration;
        [SerializeField] private float heightModifier;
        [SerializeField] private AnimationCurve heightCurve;
        [SerializeField] private AnimationCurve motionCurves;
        [SerializeField] private AnimationCurve scaleCurve;
    }

    public class CurveTags
    {
        public const string DRINKSFRIDGE_TO_TABLE = "DRINKSFRIDGE_TO_TABLE";
        /// <summary>
        /// Lookups compare the string value, so this constant resolves the preset tagged
        /// TABLE_TO_INVENTORY whatever the constant's name.
        /// </summary>
        public const string GENERIC_TO_INVENTORY = "TABLE_TO_INVENTORY";
        public const string INVENTORY_TO_TRASH = "INVENTORY_TO_TRASH";
        public const string INVENTORY_TO_TURTLE = "INVENTORY_TO_TURTLE";
        public const string TACO_STUFFING = "TACO_STUFFING";
        public const string TACO_TO_PLANK = "TACO_TO_PLANK";
    }
}
