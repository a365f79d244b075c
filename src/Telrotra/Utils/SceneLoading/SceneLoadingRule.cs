/*
 * A rule that reports whether a scene load, or with unloading set a scene unload, is in progress,
 * either for one named scene or for any scene when the name is blank. invert negates the answer,
 * and DisplayName builds matching text from the same three settings. The SceneLoadService comes
 * from InjectDependencies and must be set before Valid is read.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.SceneLoading
{
    public class SceneLoadingRule : Rule
    {
        [Scene]
        [SerializeField] private string sceneName;

        [SerializeField] private bool unloading = false;

        [SerializeField] private bool invert = false;

        private SceneLoadService sceneLoadService;

        public override bool Valid
        {
            get
            {
                // Four cases come from unloading and anyScene; each calls the matching
                // IsSceneLoading or IsSceneUnloading overload, and invert only flips its result.
                if(!unloading)
                {
                    if(anyScene)
                    {
                        if(invert)
                            return !sceneLoadService.IsSceneLoading();
                        return sceneLoadService.IsSceneLoading();
                    }
                    else
                    {
                        if(invert)
                            return !sceneLoadService.IsSceneLoading(sceneName);
                        return sceneLoadService.IsSceneLoading(sceneName);
                    }
                    
                }
                else
                {
                    if(anyScene)
                    {
                        if(invert)
                            return !sceneLoadService.IsSceneUnloading();
                        return sceneLoadService.IsSceneUnloading();
                    }
                    else
                    {
                        if(invert)
                            return !sceneLoadService.IsSceneUnloading(sceneName);
                        return sceneLoadService.IsSceneUnloading(sceneName);
                    }
                }                
            }
        }

        public override string DisplayName
        {
            get
            {
                // Mirrors the branches of Valid; with a name set the text is the name plus a
                // suffix, so scene Menu with invert on reads "Menu not loading".
                if(!unloading)
                {
                    if(anyScene)
                    {
                        return invert ? "No scene loading" : "Any scene loading";
                    }
                    else
                        return sceneName + (invert ? " not loading" : " loading");
                }
                else
                {
                    if(anyScene)
                    {
                        return  invert ? "No scene unloading" : "Any scene unloading";
                    }
                    else
                        return sceneName + (invert ? " not unloading" : " unloading");
                }
            }
        }
        
        public void InjectDependencies(SceneLoadService sceneLoadService)
        {
            this.sceneLoadService = sceneLoadService;
        }

        /// <summary>
        /// Null and empty names both count as any scene, so clearing the field switches Valid to
        /// the parameterless service queries.
        /// </summary>
        private bool anyScene { get { return string.IsNullOrEmpty(sceneName); } }
    }
}
