using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Turtles
{
    /// <summary>
    /// A state action that will load/unload async a scene, depending on if it's active or not, and will send a CSFlow event when done to update the loading (if any).
    /// </summary>
    public class ScopedSceneAction : StateAction, ILoadingScreenInteractor
    {
        /// <summary>
        /// Lets the loading screen be skipped when the scenes are optional or already loaded.
        /// </summary>
        public bool CanSkipLoadingScreen
        {
            get
            {
                // If it's not a hard requirement, we can skip anyway no matter what
                if (!hardRequirement)
                {
                    return true;
                }

                // If the required scene is already loaded, we can skip
                return highLevelSceneManagerService.HasAllTheRequiredScenes(sceneWithLighting, additionalScenes);
            }
        }

        [SerializeField]
        private bool hardRequirement = true;

        [SerializeField, Scene]
        private string sceneWithLighting;

        [SerializeField, Scene]
        private string[] additionalScenes;

        private HighLevelSceneManagerService highLevelSceneManagerService;
        private Action onLoadingComplete = null;

        public void InjectDependencies(HighLevelSceneManagerService highLevelSceneManagerService)
        {
            this.highLevelSceneManagerService = highLevelSceneManagerService;
        }

        /// <summary>
        /// Scenes are loaded again here and the callback is run by OnLoadingDone once loading ends.
        /// </summary>
        public void OnLoadingScreenActivated(Action onLoadingComplete)
        {
            this.onLoadingComplete = onLoadingComplete;
            highLevelSceneManagerService.LoadScenesOfAction(sceneWithLighting, additionalScenes);
            // The handler is added after the load call, and removed only when the state stops.
            highLevelSceneManagerService.OnDoneLoading += OnLoadingDone;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            // Copies the array so adding the lighting scene does not change the serialized field.
            var scenes = new List<string> (additionalScenes);
            scenes.Add(sceneWithLighting);

            // Always include the maingame scene, this will load a random plot ground. This is by design, don't remove.
            highLevelSceneManagerService.LoadScenesOfAction(SceneManager.GetActiveScene().name, scenes.ToArray());
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            highLevelSceneManagerService.OnDoneLoading -= OnLoadingDone;
        }

        private void OnLoadingDone()
        {
            // Null when no loading screen was activated; then nothing is run.
            onLoadingComplete?.Invoke();
        }
    }
}
