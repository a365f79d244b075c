/*
 * State action that, on state start, plays an AudioAsset chosen by GUID on the audio track of a
 * named context, optionally fading and waiting for quantization, then runs the base start.
 */
using System;
using UnityEngine;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Audio
{
    public class PlayAudioTrackAction : StateAction
    {
        [SerializeField] private string contextIdentifier = default;
        [GuidResource(typeof(AudioAsset))]
        [SerializeField] private string audioAsset = default;
        [SerializeField] private float fadeDuration = default;
        [SerializeField] private bool waitForQuantization = default;

        private AudioTrackControls audioTrackControls = default;
        
        protected override void OnStateStarting(Action onCompleteCallback)
        {
            // A fresh controls object is created on every state start for the configured context.
            audioTrackControls = new AudioTrackControls(contextIdentifier);
            AudioAsset asset = audioAsset.LoadGUIDIfAvailable<AudioAsset>();
            audioTrackControls.Play(asset, fadeDuration, waitForQuantization);
            base.OnStateStarting(onCompleteCallback);
        }
    }
}
