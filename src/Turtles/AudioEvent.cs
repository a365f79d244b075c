/*
 * Carries one audio request through GlobalEvents: a command, an action path, a volume factor, an
 * optional paired object and an optional callback.
 */
using System;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class AudioEvent : IEvent
    {
        public string AudioCommand { get; }
        public string AudioAction { get; }
        public float Amplification { get; }
        public GameObject PairedGameObject { get; }
        public object Context { get; }
        public Action<AudioPlayerInformation> AudioInfoCallback;

        public AudioEvent(string audioCommand, string audioAction, GameObject PairedObject = null, object context = null, float amplification = 1, Action<AudioPlayerInformation> audioInfoCallback = null)
        {
            AudioCommand = audioCommand;
            AudioAction = audioAction;
            Amplification = amplification;
            PairedGameObject = PairedObject;
            AudioInfoCallback = audioInfoCallback;

            Context = context;
            // Context falls back to the paired object, so senders that pass only a GameObject
            // still get a context, which GenericAudioImplWrapper's Stop, Pause and Unpause compare
            // by reference.
            if (Context == null && PairedObject != null)
            {
                Context = PairedObject;
            }
        }
    }
}
