/*
 * Valid when the desired level manager equals the type loaded from the serialized desiredChallenge
 * string, which carries a TypeFilter for ILevelManager. The type is loaded again on each
 * evaluation.
 */
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class HasSpecificChallengeDesireRule : Rule
    {
        [SerializeField, TypeFilter(typeof(ILevelManager))]
        protected string desiredChallenge;

        private LevelManagerProviderService levelManagerProviderService;

        public override bool Valid => levelManagerProviderService.DesiredLevelManager == desiredChallenge.LoadType();

        public void InjectDependencies(LevelManagerProviderService levelManagerProviderService)
        {
            this.levelManagerProviderService = levelManagerProviderService;
        }
    }
}
