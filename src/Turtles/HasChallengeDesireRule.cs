/*
 * Valid when a desired level manager is set; with invert on, valid only when none is set. The null
 * test is compared with invert, so false requires non-null and true requires null.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class HasChallengeDesireRule : Rule
    {
        [SerializeField]
        private bool invert = false;

        private LevelManagerProviderService levelManagerProviderService;

        public override bool Valid => (levelManagerProviderService.DesiredLevelManager == null) == invert;

        public void InjectDependencies(LevelManagerProviderService levelManagerProviderService)
        {
            this.levelManagerProviderService = levelManagerProviderService;
        }
    }
}
