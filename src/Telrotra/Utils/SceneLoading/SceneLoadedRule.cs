/*
 * A rule that holds when every listed scene is loaded or, with invert set, when every listed scene
 * is unloaded, asking the injected SceneLoadService about each name in turn.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.SceneLoading
{
    public class SceneLoadedRule : Rule
    {
        [SerializeField] private bool invert = false;

        [Scene]
        [SerializeField] private string[] sceneNames = new string[1];

        private SceneLoadService sceneLoadService;

        public override bool Valid
        {
            get
            {
                // Stops at the first scene that fails its check; an empty list fails nothing, so
                // Valid is true.
                foreach(string s in sceneNames)
                {
                    if (invert)
                    {
                        // Inverted mode asks IsSceneUnloaded instead of negating IsSceneLoaded, so
                        // it is a separate query to the service.
                        if (!sceneLoadService.IsSceneUnloaded(s))
                            return false;
                    }
                    else
                    {
                        if(!sceneLoadService.IsSceneLoaded(s))
                            return false;
                    }
                }
                return true;
            }
        }

        public override string DisplayName
        {
            get {
                // For example, scenes A and B with invert off read "Loaded A, B".
                return (invert ? "Unloaded " : "Loaded ") + string.Join(", ", sceneNames);
            }
        }

        public void InjectDependencies(SceneLoadService sceneLoadService)
        {
            this.sceneLoadService = sceneLoadService;
        }
    }
}
