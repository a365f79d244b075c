/*
 * Holds one star's score threshold and whether it was already earned, and drives its animator on
 * the result screen. Initialize puts the earned state on the animator. Achieve then plays either a
 * highlight for an earned star or an appear animation for a new one, each with its own sound.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using UnityEngine;
using UnityEngine.Assertions;

namespace Turtles.ResultScreen
{
    [Serializable]
    internal class StarValues
    {
        private static readonly int ANIM_ACHIEVED = Animator.StringToHash("AlreadyAchieved");
        private static readonly int ANIM_APPEAR = Animator.StringToHash("Appear");
        private static readonly int ANIM_HIGHLIGHT = Animator.StringToHash("Highlight");

        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))] public string audioOnAchieve = "NONE";

        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))] public string audioOnHighlight = "NONE";

        [SerializeField]
        private Animator animator;

        private bool alreadyGained;

        private GlobalEvents globalEvents;

        private int scoreRequired;

        public int ScoreRequired => scoreRequired;
        public bool AlreadyGained => alreadyGained;

        /// <summary>
        /// Must be called before Achieve, which needs the events and the earned flag set here.
        /// </summary>
        public void Initialize(int scoreRequired, bool alreadyGained, GlobalEvents globalEvents)
        {
            this.scoreRequired = scoreRequired;
            this.alreadyGained = alreadyGained;
            this.globalEvents = globalEvents;

            animator.SetBool(ANIM_ACHIEVED, alreadyGained);
        }

        /// <summary>
        /// The flag is not changed here, so calling Achieve twice on an unearned star plays the
        /// appear animation and its sound twice.
        /// </summary>
        public void Achieve()
        {
            if (AlreadyGained)
            {
                globalEvents.Invoke(new AudioEvent("PLAY", audioOnHighlight));
                animator.SetTrigger(ANIM_HIGHLIGHT);
            }
            else
            {
                globalEvents.Invoke(new AudioEvent("PLAY", audioOnAchieve));
                animator.SetTrigger(ANIM_APPEAR);
            }
        }
    }
}
