/*
 * Shows a score number on a TextMeshPro text and, when an animator is assigned, plays either a
 * change or a completion sound with a matching animator trigger. Change sounds are throttled by a
 * timer so that rapid updates do not stack the sound.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.TimeKeeping;
using TMPro;
using UnityEngine;

namespace Turtles.ResultScreen
{
    /*
     * A label that automatically display a Score if required
     */
    [Serializable]
    internal class ScoreLabel
    {
        private static readonly int ANIM_NEWVALUE = Animator.StringToHash("NewValue");
        private static readonly int ANIM_ISDONE = Animator.StringToHash("IsDone");

        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))] private string audioOnChange = "NONE";

        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))] private string audioOnCompleted = "NONE";

        [SerializeField]
        private Animator Animator;

        [SerializeField]
        private TMP_Text Text;

        private GlobalEvents globalEvents;
        /// <summary>
        /// Replaced after each change sound; a new change sound plays only once the current timer
        /// has expired.
        /// </summary>
        private Timer? timer;

        public void Initialize(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
            timer = new Timer(0); //Immediately expired timer
        }

        //Will animate and display the score
        public void Display(int score, bool done = false)
        {
            // The text updates even when no animator is assigned; only the sound and the triggers
            // are skipped then.
            DisplaySilent(score);
            if (Animator) //Legacy where a Score label would not have any animator
            {
                if (done)
                {
                    // The completion sound is not throttled and does not reset the timer.
                    PlayCompleteAudio();
                    Animator.SetTrigger(ANIM_ISDONE);
                }
                else
                {
                    PlayeChangeAudio();
                    Animator.SetTrigger(ANIM_NEWVALUE);
                }
            }
        }

        //Will just display the number without any infos
        public void DisplaySilent(int score)
        {
            Text.text = score.ToString();
        }

        private void PlayeChangeAudio()
        {
            if (!timer.HasValue || timer.Value.expired)
            {
                globalEvents.Invoke(new AudioEvent("PLAY", audioOnChange));
                // Starts a 0.03 timer, so change calls that arrive before it expires update the
                // text and trigger the animator without another sound.
                timer = new Timer(0.03f);
            }
        }

        private void PlayCompleteAudio()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", audioOnCompleted));
        }
    }
}
