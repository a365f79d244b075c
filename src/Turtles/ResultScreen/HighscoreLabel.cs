/*
 * Shows a localized highscore line on a TextMeshPro text, either silently or together with a sound
 * event and an animator trigger.
 */
using System;
using I2.Loc;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using TMPro;
using UnityEngine;

namespace Turtles.ResultScreen
{
    /*
     * A label that automatically display a Highscore if required
     */
    [Serializable]
    internal class HighscoreLabel
    {
        private static readonly int ANIM_NEWVALUE = Animator.StringToHash("NewValue");

        [SerializeField]
        [ConstantTag(typeof(string), typeof(AudioActions))] private string audioOnChange = "NONE";

        [SerializeField]
        private Animator HighScoreAnimator;

        [SerializeField]
        private TMP_Text HighScoreText;

        private GlobalEvents globalEvents;

        private const string Term = "Results/Result_Screen_Highscore";
        private static readonly string SCORE_FORMAT = "{0}: {1}";

        /// <summary>
        /// Must run before DisplayHighscore, which sends its audio event through these events;
        /// DisplaySilent does not need it.
        /// </summary>
        public void Initialize(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
        }

        //Will animate and display the highscore
        public void DisplayHighscore(int newScore)
        {
            DisplaySilent(newScore);

            globalEvents.Invoke(new AudioEvent("PLAY", audioOnChange));
            HighScoreAnimator.SetTrigger(ANIM_NEWVALUE);
        }

        //Will just display the number without any infos
        public void DisplaySilent(int newScore)
        {
            HighScoreText.text = GetLocalizedFormattedString(newScore);
        }

        private string GetLocalizedFormattedString(int score)
        {
            // Produces the translated term, a colon, a space and the score, so 1200 ends in ":
            // 1200". The translation is looked up on every call, so a language change shows on the
            // next display.
            return string.Format(SCORE_FORMAT, LocalizationManager.GetTranslation(Term), score.ToString());
        }
    }
}
