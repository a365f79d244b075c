/*
 * Plays, moves, pauses and stops the sounds that a GenericAudioImpl describes, through a
 * ChanneledAudio. Play does no lookup itself: callers pass an AudioSet, for example from
 * GetAudioSet, and each started player is recorded with its action, context and follow object. The
 * record table is static, so all wrapper instances share it, and Stop, Pause or Unpause from any
 * instance reaches players started by another. UpdateAudioplayerPositions reads the same table to
 * keep players on their followed objects.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Audio;
using UnityEngine;

namespace Turtles
{
    public class GenericAudioImplWrapper
    {
        private readonly ChanneledAudio channeledAudio;
        private readonly GenericAudioImpl audioImpl;
        /// <summary>
        /// Keyed by player: storing a player that already has an entry replaces its action, context
        /// and follow object.
        /// </summary>
        private static readonly Dictionary<AudioPlayer, PlayActionContext> blasts = new Dictionary<AudioPlayer, PlayActionContext>();

        private class PlayActionContext
        {
            public object Context { get; set; }
            public GameObject FollowObject { get; set; }
            public string AudioAction { get; set; }
        }
        public GenericAudioImplWrapper(GenericAudioImpl audioImpl, ChanneledAudio channeledAudio)
        {
            this.audioImpl = audioImpl;
            this.channeledAudio = channeledAudio;
        }

        public void UpdateAudioplayerPositions()
        {
            foreach (var blast in blasts)
            {
                // Unity's null check also skips players or followed objects that have been
                // destroyed, so a player whose target is gone stays where it was last moved.
                if (blast.Key.transform != null && blast.Value.FollowObject != null)
                {
                    var t = blast.Value.FollowObject.transform;
                    blast.Key.transform.position = t.position;
                    blast.Key.SetFallbackPosition(t.position, t.rotation);
                }
            }
        }

        public bool Play(GenericAudioImpl.AudioSet audioSet, object context, GameObject PairedGameObject, float amplification, Action<AudioPlayerInformation> audioInfoCallback)
        {
            var playCommand = CreatePlayCommand(audioSet,PairedGameObject, amplification);
            var player = channeledAudio.TryPlay(playCommand, false);

            if (player != null)
            {
                if (PairedGameObject == null)
                {
                    player.SetFallbackPosition(Vector2.zero, Quaternion.identity);
                }
                else
                {
                    player.SetFallbackPosition(PairedGameObject.transform.position, PairedGameObject.transform.rotation);
                }

                // Written only when TryPlay returns a player, so the callback also fires only in
                // that case.
                blasts[player] = new PlayActionContext
                {
                    Context = context,
                    FollowObject = PairedGameObject,
                    AudioAction = audioSet.AudioAction
                };

                audioInfoCallback?.Invoke(new AudioPlayerInformation(player));
            }

            return true;
        }

        public void Stop(GenericAudioImpl.AudioSet audioSet, object context)
        {
            foreach (var blast in blasts)
            {
                // Context is typed object, so == here compares references: a different but equal
                // object does not match.
                if (blast.Value.AudioAction == audioSet.AudioAction && blast.Value.Context == context && blast.Key.IsPlaying )
                {
                    blast.Key.Stop();
                }
            }
        }

        public void StopAllBlasts()
        {
            foreach (var blast in blasts)
            {
                var player = blast.Key;
                if (player.IsPlaying)
                {
                    player.Stop();
                }
            }
        }

        public void Pause(GenericAudioImpl.AudioSet audioSet, object context)
        {
            foreach (var blast in blasts)
            {
                if (blast.Value.AudioAction == audioSet.AudioAction && blast.Value.Context == context && blast.Key.IsPlaying)
                {
                    blast.Key.Pause();
                }
            }
        }

        public void Unpause(GenericAudioImpl.AudioSet audioSet, object context)
        {
            foreach (var blast in blasts)
            {
                // Unlike Stop and Pause, there is no IsPlaying test, so every matching player gets
                // Unpause.
                if (blast.Value.AudioAction == audioSet.AudioAction && blast.Value.Context == context)
                {
                    blast.Key.Unpause();
                }
            }
        }

        public GenericAudioImpl.AudioSet GetAudioSet(string audioAction)
        {
            GenericAudioImpl.AudioSet set = null;
            audioImpl.TryGetAudioSet(audioAction, out set);
            return set;
        }

        private PlayCommand CreatePlayCommand(GenericAudioImpl.AudioSet audioSet, GameObject pairedObject, float amplification)
        {
            var pc = new PlayCommand(audioSet.AudioAsset);
            // Scales whatever volume the new command starts with: e.g. 0.8 with an amplification
            // of 0.5 gives 0.4, and the default of 1 leaves it unchanged.
            pc.Volume *= amplification;
            // Every command uses the asset's default mixer group, because AudioSet has no mixer
            // group of its own.
            pc.AudioMixerGroup = this.audioImpl.DefaultAudioMixerGroup;
            if (pairedObject != null)
            {
                pc.FollowTransform = pairedObject.transform;
            }
            return pc;
        }
    }
}
