/*
 * An editable asset that drives world bending from three animation curves. The horizontal and
 * vertical curves, sampled at the same time, give the offset's x and y, and the third curve gives
 * the distance; times outside the keys follow each curve's wrap mode.
 */
using UnityEngine;

namespace Telrotra.Utils.WorldBending
{
    public class WorldBendingAnimation : ScriptableObject, IWorldBendingAnimation
    {
        [SerializeField]
        private AnimationCurve horizontalOffsetCurve;
        [SerializeField]
        private AnimationCurve verticalOffsetCurve;
        [SerializeField]
        private AnimationCurve offsetDistanceCurve;

        public Vector2 GetOffset(float time)
        {
            float x = horizontalOffsetCurve.Evaluate(time);
            float y = verticalOffsetCurve.Evaluate(time);

            return new Vector2(x, y);
        }

        public float GetDistance(float time)
        {
            return offsetDistanceCurve.Evaluate(time);
        }
    }
}
