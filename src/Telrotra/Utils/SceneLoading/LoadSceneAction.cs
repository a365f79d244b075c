/*
 * Starts loading one configured scene when its state starts, either added beside the open scenes
 * or in place of them, through an injected SceneLoadService, so InjectDependencies must run before
 * the state starts.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.SceneLoading
{
    public class LoadSceneAction : StateAction
    {
        [SerializeField] private bool loadAdditive = true;
        [Scene]
        [SerializeField] private string sceneToLoad = null;
        
        private SceneLoadService sceneLoadService;
        
        public void InjectDependencies(SceneLoadService sceneLoadService)
        {
            this.sceneLoadService = sceneLoadService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            
            // Both modes pass this action to the service as the requester.
            if(loadAdditive)
                sceneLoadService.LoadSceneAdditive(sceneToLoad, this);
            else
                sceneLoadService.LoadScene(sceneToLoad, this);
        }
    }    
}
