/*
 * Valid when the progression service's HasChallengeTimer equals !invert: by default while a
 * challenge timer exists, and with invert set only while none exists.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class HasChallengeTimer : Rule
    {
        [SerializeField]
        private bool invert = false;

        private PlayerProgressionService playerProgressionService;

        public override bool Valid => playerProgressionService.HasChallengeTimer == !invert;

        public void InjectDependencies(PlayerProgressionService playerProgressionService)
        {
            this.playerProgressionService = playerProgressionService;
        }
    }
}
