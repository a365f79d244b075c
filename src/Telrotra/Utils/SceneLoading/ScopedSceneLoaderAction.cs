/*
 * Loads a scene additively while its state runs and unloads it when the state stops, sharing one
 * list of requested scene names among all instances through an anchored context keyed by this
 * type. Each instance adds its scene before the state starts and removes one entry when stopping,
 * so a scene requested by several active instances stays loaded until the last of them stops.
 * InjectDependencies must run first, and OnStateWillStart must precede any stop, since Unload uses
 * the context it sets.
 */
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.ObjectContext;
using UnityEngine;

namespace Telrotra.Utils.SceneLoading
{
    public class ScopedSceneLoaderAction : StateAction
    {
        [Scene]
        [SerializeField] private string sceneToLoad = null;
        [SerializeField] private bool ignoreSceneLoadContexts = false;

        private AnchoredContextManager anchoredContextManager;
        private AnchoredValueContext<List<string>> anchoredValueContext;
        private SceneLoadService sceneLoadService;

        public string Name { get { return GetType().Name; } }

        public void InjectDependencies(AnchoredContextManager anchoredContextManager, SceneLoadService sceneLoadService)
        {
            this.anchoredContextManager = anchoredContextManager;
            this.sceneLoadService = sceneLoadService;
        }

        protected override void OnStateWillStart()
        {
            base.OnStateWillStart();
            
            // Every instance passes this type as the key, which is how they all reach one context
            // and its list.
            anchoredValueContext = anchoredContextManager.GetOrCreateUniqueAnchoredValueContext(typeof(ScopedSceneLoaderAction), new List<string>());
            anchoredValueContext.AddAnchor(this);
            anchoredValueContext.Value.Add(sceneToLoad);
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            sceneLoadService.LoadSceneAdditive(sceneToLoad, this);
        }

        protected override void OnStateStopping(System.Action onCompleteCallback)
        {
            Unload(onCompleteCallback);
        }

        protected override void OnStateStoppingImmediately()
        {
            base.OnStateStoppingImmediately();
            Unload();
        }

        private void Unload(System.Action onCompleteCallback = null)
        {
            // List.Remove drops only one matching entry: with two active instances for scene A the
            // list goes from [A, A] to [A], so this one skips the unload and completes at once,
            // and the later one empties the list and unloads.
            anchoredValueContext.Value.Remove(sceneToLoad);
            //Only unload if we aren't being told to ignore and we're the last remaining SceneLoadContext for the given scene
            if(ignoreSceneLoadContexts || !anchoredValueContext.Value.Contains(sceneToLoad))
            {
                if(!sceneLoadService.TryUnloadScene(sceneToLoad, this, true,
                        () =>
                        {
                            anchoredValueContext.RemoveAnchor(this);
                            if(onCompleteCallback != null)
                                onCompleteCallback();
                        }))
                {
                    // When TryUnloadScene returns false, the anchor is released and the callback
                    // run here, so the stop still completes.
                    anchoredValueContext.RemoveAnchor(this);
                    if(onCompleteCallback != null)
                        onCompleteCallback();
                }
            }
            else
            {
                if(onCompleteCallback != null)
                    onCompleteCallback();
            }
        }
    }    
}
