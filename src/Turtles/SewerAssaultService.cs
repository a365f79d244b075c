/*
 * Defines the level manager for the sewer assault level, configured only through base-class
 * overrides. It sets an empty player actor type, a fixed 60-second duration and a narrative
 * wrapper property with a plain setter. The constructor passes its services straight through to
 * BaseLevelManager.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;

namespace Turtles
{
    public class SewerAssaultService : BaseLevelManager
	{
        public override string PlayerActorType
        {
            get
            {
                return "";
            }
        }
        protected override float LevelDuration { get { return 60f; } }

        protected override NarrativeWrapper NarrativeWrapper { get; set; }

        public SewerAssaultService
        (
            UnityCallbackService unityCallbackService,
            PlayerService playerService,
            LevelManagerProviderService levelManagerProviderService,
            NarrativeService narrativeService,
            GlobalEvents globalEvents
        ) : base(unityCallbackService, playerService, levelManagerProviderService, narrativeService, globalEvents)
        { 
        }
    }
}
