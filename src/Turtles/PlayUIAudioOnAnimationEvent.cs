/*
 * Plays UI sounds named by animation events. Awake fetches GlobalEvents from the service locator
 * and subscribes PlayAudio to the MecanimAnimationEvents, and OnDestroy unsubscribes. Each event's
 * string parameter is matched against the identifiers in audioCollection to send PLAY AudioEvents
 * paired with this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Telrotra.Utils.Events;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;

namespace Turtles
{
    /// <summary>
    /// Attach this (or a similar) script to a Game Object that has an Animator and a MecanimAnimationEvents sister script. 
    /// Ensure the refrence to a MecanimAnimationEvents object is setup in the editor, and a GlobalEvents reference is created in Awake (currently Awake)
    /// </summary>
    public class PlayUIAudioOnAnimationEvent : MonoBehaviour
    {
        [SerializeField] private MecanimAnimationEvents mecanimAnimationEvents;
        [SerializeField] private List<MappedAudio> audioCollection;
        GlobalEvents globalEvents;

        public void Awake()
        {
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            if (mecanimAnimationEvents != null)
            {
                // Skipped when no reference is set; then only direct calls to PlayAudio(string)
                // produce sound.
                mecanimAnimationEvents.AnimationEvent += PlayAudio;
            }
        }

        public void OnDestroy()
        {
            if (mecanimAnimationEvents != null)
            {
                mecanimAnimationEvents.AnimationEvent -= PlayAudio;
            }
        }

        public void PlayAudio(AnimationEvent e, Animator anim)
        {
            PlayAudio(e.stringParameter);
        }

        public void PlayAudio(string customIdentifier)
        {
            // Every entry with a matching identifier plays, not just the first: two entries with
            // the same tag send two sounds, and no match sends nothing.
            for (int i = 0; i < audioCollection.Count; i++)
            {
                if (audioCollection[i].CustomIdentifier == customIdentifier)
                {
                    globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, audioCollection[i].AudioOnAddedInInventory, this.gameObject));
                }
            }
        }

        [System.Serializable]
        private class MappedAudio
        {
            [SerializeField]
            [ConstantTag(typeof(string), typeof(AudioActions))]
            public string audioOnAddedInInventory = Turtles.AudioActions.ANIMATION_SWIPE;
            [SerializeField] private string customIdentifier;
            public string CustomIdentifier
            {
                get { return customIdentifier; }
            }
            public string AudioOnAddedInInventory
            {
                get { return audioOnAddedInInventory; }
            }
        }
    }
}
