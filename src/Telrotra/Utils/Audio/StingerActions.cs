/*
 * Two state actions that drive MusicService when their state starts: one asks it to play a
 * configured music track, the other asks it to stop. Both make the request before passing the
 * completion callback to the base class, and both need InjectDependencies called first.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class PlayStingedMusicTrackAction : StateAction
    {
        [SerializeField, ConstantTag(typeof(string), typeof(MusicIdentifiers))]
        private string MusicTrack;

        private MusicService musicService;

        public void InjectDependencies(MusicService musicService)
        {
            this.musicService = musicService;
        }

        protected override void OnStateStarting(System.Action onCompleteCallback)
        {
            // Play ignores a track that was already requested, so re-entering the state does not
            // restart it.
            musicService.Play(MusicTrack);
            
            base.OnStateStarting(onCompleteCallback);
        }
    }

    public class StopStingedMusicTrackAction : StateAction
    {
        private MusicService musicService;

        public void InjectDependencies(MusicService musicService)
        {
            this.musicService = musicService;
        }

        protected override void OnStateStarting(System.Action onCompleteCallback)
        {
            // Stop also clears the remembered identifier, so a later request for the same track is
            // not skipped.
            musicService.Stop();
            
            base.OnStateStarting(onCompleteCallback);
        }
    }
}
