/*
 * Keeps the settings of one timeline clip and, each time the clip starts in play mode, passes them
 * to an AudioTrackControls for its context, which drives the track shared by that identifier.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Switches an audio track to its asset each time its timeline clip starts.
    /// </summary>
    [Serializable]
    public class PlayAudioTrackPlayableBehaviour : PlayableBehaviour
    {
        private string contextIdentifier;
        private AudioAsset asset;
        private float fadeDuration;
        private bool waitForQuantization;

        public void Initialize(string contextIdentifier, AudioAsset asset, float fadeDuration, bool waitForQuantization)
        {
            this.contextIdentifier = contextIdentifier;
            this.asset = asset;
            this.fadeDuration = fadeDuration;
            this.waitForQuantization = waitForQuantization;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // In edit mode, such as previewing the timeline, the clip leaves the track untouched.
            if (!Application.isPlaying)
            {
                return;
            }

            // A fresh AudioTrackControls is enough, because tracks and their current players live
            // in static dictionaries keyed by the identifier; a null asset fades that track out.
            new AudioTrackControls(contextIdentifier).Play(asset, fadeDuration, waitForQuantization);
        }
    }
}
