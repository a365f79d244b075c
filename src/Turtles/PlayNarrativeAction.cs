/*
 * When its state starts, asks the narrative service to load and play the intro or the outro,
 * chosen by the serialized narrativeType. Any other type only logs an error. NarrativeFinishedRule
 * checks completion of the same two types.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Play this action to play a narrative (e.g: intro, outro, idle?)
    /// </summary>
    public class PlayNarrativeAction : StateAction
    {
        [SerializeField]
        private NarrativeService.NarrativeType narrativeType;

        private NarrativeService narrativeService;

        public void InjectDependencies(NarrativeService narrativeService)
        {
            this.narrativeService = narrativeService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            switch (narrativeType)
            {
                case NarrativeService.NarrativeType.Intro:
                    narrativeService.LoadAndPlayIntro();
                    break;
                case NarrativeService.NarrativeType.Outro:
                    narrativeService.LoadAndPlayOutro();
                    break;
                default:
                    Debug.LogError($"Something horrible went wrong with {nameof(PlayNarrativeAction)}");
                    break;
            }
        }
    }
}
