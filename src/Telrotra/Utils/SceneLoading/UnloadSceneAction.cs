/*
 * Asks the injected SceneLoadService to unload one configured scene when its state starts, passing
 * itself as the requester; the result of TryUnloadScene is not checked.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.SceneLoading
{
    public class UnloadSceneAction : StateAction
    {
        [Scene]
        [SerializeField] private string sceneToUnload = null;

        private SceneLoadService sceneLoadService;
        
        public void InjectDependencies(SceneLoadService sceneLoadService)
        {
            this.sceneLoadService = sceneLoadService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            sceneLoadService.TryUnloadScene(sceneToUnload, this);
        }
    }    
}
