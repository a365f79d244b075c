/*
 * Serializable helper that writes a prefixed number into a text field, either silently or with a
 * sound event sent through the global events and an animator trigger. Initialize must be called
 * before Display, because Display uses the stored events object.
 */
using UnityEngine;
using TMPro;
using Telrotra.Utils.Events;
using Telrotra.Utils.Attributes;

namespace Turtles.ResultScreen
{
    [System.Serializable]
    internal class CurrencyLabel
    {
        private static readonly int ANIM_NEWVALUE = Animator.StringToHash("NewValue");

        [SerializeField]
        private Animator Animator = null;
        [SerializeField]
        private TMP_Text Text = null;
        [SerializeField]
        private string Prefix = "+";
        [SerializeField,ConstantTag(typeof(string), typeof(AudioActions))]
        private string audioOnChange = AudioActions.NONE;

        private GlobalEvents globalEvents;

        public Transform Transform => Animator.transform;

        public void Initialize(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
        }

        public void Display(int coins)
        {
            DisplaySilent(coins);
            globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, audioOnChange));
            Animator.SetTrigger(ANIM_NEWVALUE);
        }

        public void DisplaySilent(int coins)
        {
            // With the default prefix, 12 shows as "+12".
            Text.text = Prefix + coins.ToString();
        }
    }
}
