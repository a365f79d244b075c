using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// One audio track per context identifier (the music of a screen, an ambience): playing an
    /// asset on a context replaces what that context was playing. Every AudioTrackControls made
    /// with the same identifier drives the same track.
    /// </summary>
    public class AudioTrackControls
    {
        /// <summary>
        /// Two channels per track, so the old sound can fade out while the new one fades in.
        /// </summary>
        private const int CHANNELS_PER_TRACK = 2;

        private static readonly Dictionary<string, ChanneledAudio> tracks = new Dictionary<string, ChanneledAudio>();
        private static readonly Dictionary<string, AudioPlayer> playing = new Dictionary<string, AudioPlayer>();

        private readonly string contextIdentifier;

        public AudioTrackControls(string contextIdentifier)
        {
            this.contextIdentifier = contextIdentifier ?? "";
        }

        /// <summary>
        /// The player of the track's current sound, or null when the track is silent.
        /// </summary>
        public AudioPlayer Current
        {
            get
            {
                if (playing.TryGetValue(contextIdentifier, out AudioPlayer player) && player != null && !player.IsFree)
                {
                    return player;
                }
                return null;
            }
        }

        /// <summary>
        /// Cross-fades from the track's current sound to the asset over fadeDuration seconds; a
        /// null asset fades the track out. With waitForQuantization the current sound first plays
        /// to the end of its loop, and the new one fades in from there, keeping the beat.
        /// </summary>
        public void Play(AudioAsset asset, float fadeDuration, bool waitForQuantization)
        {
            AudioPlayer current = Current;

            if (asset == null)
            {
                current?.Stop(fadeDuration);
                playing.Remove(contextIdentifier);
                return;
            }

            float delay = 0f;
            if (current != null)
            {
                if (waitForQuantization)
                {
                    delay = current.RemainingInLoop;
                    current.FinishLoop();
                }
                else
                {
                    current.Stop(fadeDuration);
                }
            }

            PlayCommand command = new PlayCommand(asset);
            DAHDSR shape = command.VolumeEnvelope;
            command.VolumeEnvelope = new DAHDSR(delay, fadeDuration, 0f, 0f, 1f, Mathf.Max(fadeDuration, shape.Release));

            AudioPlayer player = GetTrack().TryPlay(command, true);
            playing[contextIdentifier] = player;
        }

        private ChanneledAudio GetTrack()
        {
            if (tracks.TryGetValue(contextIdentifier, out ChanneledAudio track) && track != null)
            {
                return track;
            }

            track = ChanneledAudio.CreatePersistent("[AudioTrack] " + contextIdentifier, CHANNELS_PER_TRACK);
            tracks[contextIdentifier] = track;
            return track;
        }
    }
}
