/*
 * Inspector-editable waits, in seconds, exposed read-only for the result screen's step-by-step
 * sequence; each defaults to zero, which means no wait.
 */
using UnityEngine;

namespace Turtles.ResultScreen
{
    [System.Serializable]
    public class Delays
    {
        [SerializeField]
        private float beforeScoreRoll = 0f;
        [SerializeField]
        private float beforeHighscore = 0f;
        [SerializeField]
        private float beforeLabelAppear = 0f;
        [SerializeField]
        private float beforeCoinRoll = 0f;
        [SerializeField]
        private float beforeKeyRoll = 0f;

        public float BeforeScoreRoll => beforeScoreRoll;
        public float BeforeHighscore => beforeHighscore;
        public float BeforeLabelAppear => beforeLabelAppear;
        public float BeforeCoinRoll => beforeCoinRoll;
        public float BeforeKeyRoll => beforeKeyRoll;
    }
}
