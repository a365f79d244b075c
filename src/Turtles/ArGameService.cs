/*
 * Subclass of BaseLevelManager that fixes the level duration at 60, reports an empty player actor
 * type and keeps the narrative wrapper as a plain settable property. The constructor passes all
 * five services straight to the base class.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles {
    public class ArGameService : BaseLevelManager {
        public override string PlayerActorType {
            get {
                return string.Empty;
            }
        }

        protected override float LevelDuration {
            get {
                return 60f;
            }
        }

        protected override NarrativeWrapper NarrativeWrapper { get; set; }

        public ArGameService(UnityCallbackService unityCallbackService, PlayerService playerService, LevelManagerProviderService levelManagerProviderService, NarrativeService narrativeService, GlobalEvents globalEvents)
            : base(unityCallbackService, playerService, levelManagerProviderService, narrativeService, globalEvents) {
        }
    }
}
