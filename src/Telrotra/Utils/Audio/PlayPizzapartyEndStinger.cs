/*
 * A state action that, on entering its state, stops the current music and plays the win or lose
 * stinger for a party level. Any star count above zero is a win: 0 stars picks LoseAsset, and 1 or
 * more picks WinAsset. InjectDependencies must run before the state starts.
 */
using Turtles;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    public class PlayPizzapartyEndStinger : StateAction
    {
        [SerializeField, ConstantTag(typeof(string), typeof(MusicIdentifiers))]
        public string WinAsset;

        [SerializeField, ConstantTag(typeof(string), typeof(MusicIdentifiers))]
        public string LoseAsset;

        private SnackPartyService snackPartyService;
        private MusicService musicService;

        private bool HasWonLevel => snackPartyService.Stars > 0;

        public void InjectDependencies(SnackPartyService snackPartyService, MusicService musicService)
        {
            this.snackPartyService = snackPartyService;
            this.musicService = musicService;
        }

        protected override void OnStateStarted()
        {
            musicService.StopAndPlayStingerOf(HasWonLevel 
                                                  ? WinAsset
                                                  : LoseAsset);
        }
    }
} 
