/*
 * Plays one music track at a time through global audio events, and on a change can first play the
 * outgoing asset's stinger. current is the asset now sounding and next is the one queued. A
 * transition stops current's music; if current has a stinger, it plays that and waits in a
 * coroutine until the stinger ends, then moves next into current and starts its music. While that
 * wait runs, further transitions only update next, so the latest request wins when the stinger
 * ends.
 */
using System.Collections;
using Turtles;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class MusicService : IService
    {
        private MusicAssetLibrary musicAssetLibrary { get; }
        private GlobalEvents globalEvents { get; }
        private CoroutineService coroutineService { get; }

        /// <summary>
        /// Repeated Play calls with the same identifier are ignored until Stop or
        /// StopAndPlayStingerOf clears this value.
        /// </summary>
        private string previousIdentifier;

        private MusicAsset current;
        private MusicAsset next;

        private Coroutine TransitionRoutine;

        public MusicService(MusicAssetLibrary musicAssetLibrary, GlobalEvents globalEvents, CoroutineService coroutineService)
        {
            this.musicAssetLibrary = musicAssetLibrary;
            this.globalEvents = globalEvents;
            this.coroutineService = coroutineService;
        }

        public void Play(string identifier)
        {
            if (previousIdentifier == identifier)
            {
                return;
            }

            // Resolve throws for an unknown identifier, so this null check only covers a mapping
            // that has no asset.
            MusicAsset music = musicAssetLibrary.Resolve(identifier);
            if (music == null)
            {
                return;
            }

            next = music;

            StartTransitionToNext();

            previousIdentifier = identifier;
        }

        public void StopAndPlayStingerOf(string identifier)
        {
            // Stops current's music and plays the given asset's stinger at once, leaving next
            // queued. When the stinger ends, the wait routine moves whatever next holds into
            // current.
            previousIdentifier = "";
            StopMusic();
            current = musicAssetLibrary.Resolve(identifier);

            if (current != null)
            {
                StartStinger();
            }
        }

        public void Stop()
        {
            previousIdentifier = string.Empty;

            // next is normally null here, so the transition ends with current set to null and no
            // music starting, after the old stinger plays if there is one.
            StartTransitionToNext();
        }

        private void StartTransitionToNext()
        {
            // A stinger wait is in progress; next has already been updated and will be picked up
            // when the wait finishes.
            if (TransitionRoutine != null)
            {
                return;
            }

            StopMusic();

            if (current != null && current.HasStinger)
            {
                StopMusic();
                StartStinger();
                return;
            }

            MoveNext();

            if (current != null && current.HasMusic)
            {
                StartMusic();
            }
        }

        private void MoveNext()
        {
            current = next;
            next = null;
        }

        private void StartMusic()
        {
            globalEvents.Invoke(new AudioEvent("PLAY", current.Music, null, this));
        }

        private void StartStinger()
        {
            // The player information arrives through this callback, which starts the wait for the
            // stinger to end.
            globalEvents.Invoke(new AudioEvent("PLAY", current.Stinger, null, this, audioInfoCallback: StartWaitForStinger));
        }

        private void StartWaitForStinger(AudioPlayerInformation obj)
        {
            TransitionRoutine = coroutineService.StartCoroutine(WaitForStingerRoutine(obj), this, "WaitForMusicStinger");
        }

        private void StopMusic()
        {
            if (current == null)
            {
                return;
            }

            globalEvents.Invoke(new AudioEvent("STOP", current.Music, null, this));
        }

        private IEnumerator WaitForStingerRoutine(AudioPlayerInformation audioPlayer)
        {
            // Checks every frame until the stinger's player stops.
            yield return new WaitUntil(() => !audioPlayer.IsPlaying);

            // Cleared before moving on, so transitions requested from this point proceed instead
            // of being deferred.
            TransitionRoutine = null;

            MoveNext();

            if (current != null && current.HasMusic)
            {
                StartMusic();
            }
        }
    }
}
