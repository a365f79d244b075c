/*
 * Component that starts playing its assigned AudioAsset each time it is enabled and stops playback
 * when disabled.
 */
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class SimpleAudioPlayer : AudioPlayer
    {
        [SerializeField] private AudioAsset asset = default;

        protected void OnEnable()
        {
            Play(new PlayCommand(asset));
        }

        protected void OnDisable()
        {
            Stop(0);
        }
    }
}
