/*
 * Shows a loading screen while a set of interactors finish their work.
 * RunLoadingScreenForInteractors keeps only the interactors that can't skip the screen. If any
 * remain, a coroutine shows the screen, waits for its intro transition and tells each interactor
 * to begin. When all have reported done, it lets the caller run a last step, then removes the
 * screen. The prefab must be set before a screen is shown; FlowLayerStack sets it in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using Telrotra.Utils;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class LoadingScreenManager : IService
    {
        /// <summary>
        /// Set from outside before any screen is shown; each screen instance is cloned from it.
        /// </summary>
        public GameObject loadingScreenPrefab { get; set; }

        /// <summary>
        /// Transition component of the current instance, or null when the prefab has none; the
        /// screen then appears and disappears at once.
        /// </summary>
        private AnimatorTransitionable transitionable;
        
        CoroutineService coroutineService;
        GameObject loadingScreenInstance;
            
        public LoadingScreenManager(CoroutineService coroutineService)
        {
            this.coroutineService = coroutineService;
        }

        public void RunLoadingScreenForInteractors(List<ILoadingScreenInteractor> interactors,
            System.Action<System.Action> rightBeforeCompletion)
        {
            List<ILoadingScreenInteractor> uninterruptable = new List<ILoadingScreenInteractor>(); //Interactors that can't skip the loading screen

            foreach (ILoadingScreenInteractor interactor in interactors)
            {
                if (interactor.CanSkipLoadingScreen == false)
                {
                    uninterruptable.Add(interactor);
                }
            }

            if (uninterruptable.Count > 0)
            {
                coroutineService.StartCoroutine(InternalCoreRoutine(uninterruptable, rightBeforeCompletion));
            }
            else
            {
                // With nothing to wait for, the callback runs at once and receives null instead of
                // a done callback, so it must not call that argument.
                if (rightBeforeCompletion != null)
                    rightBeforeCompletion.Invoke(null);
            }

        }

        IEnumerator InternalCoreRoutine(List<ILoadingScreenInteractor> interactors,
            System.Action<System.Action> rightBeforeCompletion)
        {
            bool loadingScreenVisible = false;
            // DisplayLoadingScreen returns false while an earlier screen still exists, so
            // overlapping runs wait here, frame by frame, until it is gone.
            while (!DisplayLoadingScreen(() => loadingScreenVisible = true))
            {
                yield return null;
            }

            // Interactors only begin after the intro transition has finished.
            while (!loadingScreenVisible)
            {
                yield return null;
            }

            List<ILoadingScreenInteractor> finishedInteractors = new List<ILoadingScreenInteractor>();
            foreach (ILoadingScreenInteractor interactor in interactors)
            {
                // Each done callback adds one entry, so the wait below counts calls, not distinct
                // interactors.
                interactor.OnLoadingScreenActivated(() => finishedInteractors.Add(interactor));
            }

            while (finishedInteractors.Count < interactors.Count)
            {
                yield return null;
            }

            // The caller's last step runs while the screen is still shown, and the screen is only
            // removed after it calls the callback it was given.
            bool externalFunctionsDone = false;
            if (rightBeforeCompletion != null)
                rightBeforeCompletion(() => externalFunctionsDone = true);
            else
                externalFunctionsDone = true;

            while (!externalFunctionsDone)
            {
                yield return null;
            }


            RemoveLoadingScreen();

            yield break;
        }

        bool DisplayLoadingScreen(System.Action onTransitionableFinished)
        {
            // Unity treats a destroyed object as equal to null, so after removal the next request
            // makes a fresh instance.
            if (loadingScreenInstance == null)
            {
                loadingScreenInstance = Object.Instantiate(loadingScreenPrefab);
            
                // Kept across scene loads so a scene change during loading doesn't remove the
                // screen.
                Object.DontDestroyOnLoad(loadingScreenInstance.gameObject);

                transitionable = loadingScreenInstance.GetComponentInChildren<AnimatorTransitionable>();
                if (transitionable != null)
                {
                    transitionable.StartAction(() =>
                    {
                        if(onTransitionableFinished != null)
                            onTransitionableFinished();
                    });
                }
                else
                {
                    if(onTransitionableFinished != null)
                        onTransitionableFinished();
                }
                return true;
            }

            return false;
        }

        void RemoveLoadingScreen(System.Action onTransitionableFinished = null)
        {
            if (loadingScreenInstance != null)
            {
                if (transitionable != null)
                {
                    // The instance is destroyed only once the outro transition has ended.
                    transitionable.StopAction(() =>
                    {
                        Object.Destroy(loadingScreenInstance);
                        if(onTransitionableFinished != null)
                            onTransitionableFinished();
                    });
                }
                else
                {
                    Object.Destroy(loadingScreenInstance);
                    if(onTransitionableFinished != null)
                        onTransitionableFinished();
                }
            }
            else
            {
                if(onTransitionableFinished != null)
                    onTransitionableFinished();
                
            }
        }
    }
}
