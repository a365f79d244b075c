/*
 * A world bending animation that ignores time and returns the offset and distance given to its
 * constructor; built with (5, -5) and 10, it returns those at every time.
 */
using UnityEngine;

namespace Telrotra.Utils.WorldBending
{
    public class StaticWorldBending : IWorldBendingAnimation
    {
        private Vector2 offset = Vector2.zero;
        private float distance = 0.0f;

        public StaticWorldBending(Vector2 offset, float distance)
        {
            this.offset = offset;
            this.distance = distance;
        }

        public Vector2 GetOffset(float time)
        {
            return offset;
        }

        public float GetDistance(float time)
        {
            return distance;
        }
    }
}
