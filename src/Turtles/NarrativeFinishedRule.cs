/*
 * Valid when the narrative service reports the chosen narrative finished: IsIntroFinished for
 * Intro and IsOutroFinished for Outro. Any other narrative type logs an error and counts as not
 * finished. DisplayName includes the checked type.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Rule to check whether or not a narrative is finished
    /// Used for intro and outro. 
    /// </summary>
    public class NarrativeFinishedRule : Rule
    {
        [SerializeField]
        private NarrativeService.NarrativeType narrativeType;

        private NarrativeService narrativeService;

        public override string DisplayName => $"Current level narrative {narrativeType} is finished";

        public override bool Valid
        {
            get
            {
                switch (narrativeType)
                {
                    case NarrativeService.NarrativeType.Intro:
                        return narrativeService.IsIntroFinished;
                    case NarrativeService.NarrativeType.Outro:
                        return narrativeService.IsOutroFinished;
                    default:
                        Debug.LogError("Cannot check either intro or outro");
                        return false;
                }
            }
        }

        public void InjectDependencies(NarrativeService narrativeService)
        {
            this.narrativeService = narrativeService;
        }
    }
}
