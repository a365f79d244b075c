using System;
namespace Turtles
{
    /// <summary>
    /// Used for defining borders in normalized space. (sometimes called uv-space)
    /// </summary>
    [Serializable]
    public class NormalizedBorders
    {
        /// <summary>
        /// Positive is inwards, negative is outwards
        /// </summary>
        [UnityEngine.SerializeField, UnityEngine.Tooltip("Positive is inwards, negative is outwards")]
        private float leftBorder = 0;

        /// <summary>
        /// Positive is inwards, negative is outwards
        /// </summary>
        [UnityEngine.SerializeField, UnityEngine.Tooltip("Positive is inwards, negative is outwards")]
        private float rightBorder = 0;

        /// <summary>
        /// Positive is inwards, negative is outwards
        /// </summary>
        [UnityEngine.SerializeField, UnityEngine.Tooltip("Positive is inwards, negative is outwards")]
        private float bottomBorder = 0;

        /// <summary>
        /// Positive is inwards, negative is outwards
        /// </summary>
        [UnityEngine.SerializeField, UnityEngine.Tooltip("Positive is inwards, negative is outwards")]
        private float topBorder = 0;

        public float LeftBorder => leftBorder;
        public float RightBorder => rightBorder;
        public float BottomBorder => bottomBorder;
        public float TopBorder => topBorder;

        public float MinX => LeftBorder;

        public float MaxX => 1.0f - RightBorder;

        public float MinY => BottomBorder;

        public float MaxY => 1.0f - TopBorder;

        /// <summary>
        /// Constructor
        /// </summary>
        public NormalizedBorders(float leftBorder = 0.0f, float rightBorder = 0.0f, float bottomBorder = 0.0f, float topBorder = 0.0f)
        {
            this.leftBorder = leftBorder;
            this.rightBorder = rightBorder;
            this.topBorder = topBorder;
            this.bottomBorder = bottomBorder;
        }

        public NormalizedBorders(float x, float y)
        {
            this.leftBorder = x;
            this.rightBorder = 1.0f - x;
            this.topBorder = 1.0f - y;
            this.bottomBorder = y;
        }
    }
}
