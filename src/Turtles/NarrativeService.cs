/*
 * Plays the intro or outro NarrativeData of the current NarrativeWrapper and tracks whether each
 * part has finished. SetNarrative picks the wrapper and marks a part finished at once when it has
 * no data. The LoadAndPlay methods complete any pending part, stop coroutines started under this
 * service's context, and start PlayNarrative. PlayNarrative builds the screen and waits for every
 * state interactor to start. It then plays until the controller reports finished, waits for the
 * interactors to stop, destroys the screen and runs the completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class NarrativeService : IService
    {
        public enum NarrativeType
        {
            Intro,
            Outro
        }

        private bool isLoading;
        /// <summary>
        /// Completion callback of the part in progress; it is run early when another part starts,
        /// so an interrupted part still reads as finished.
        /// </summary>
        private System.Action pendingComplete;
        private NarrativeWrapper currentNarrative;
        private CoroutineService coroutineService;
        public NarrativeConfiguration Configuration { get; private set; }

        public bool IsIntroFinished { get; private set; }

        public bool IsOutroFinished { get; private set; }

        public NarrativeService(NarrativeConfiguration narrativeConfiguration, CoroutineService coroutineService)
        {
            Configuration = narrativeConfiguration;
            this.coroutineService = coroutineService;
        }

        public void SetNarrative(NarrativeWrapper wrapper)
        {
            currentNarrative = wrapper;
            // Clears the stored callback without running it; a playback already running keeps its
            // own onComplete reference.
            pendingComplete = null;
            IsIntroFinished = (wrapper == null || wrapper.GetIntroNarrative == null);
            IsOutroFinished = (wrapper == null || wrapper.GetOutroNarrative == null);
        }
        
        public void LoadAndPlayIntro()
        {
            if (currentNarrative != null)
            {
                var data = currentNarrative.GetIntroNarrative;
                Debug.Log(currentNarrative.GetIntroNarrative);
                if (data != null)
                {
                    // Completes the interrupted part before its coroutine is stopped, so its
                    // finished flag is set. For example, starting the outro mid-intro sets
                    // IsIntroFinished first.
                    pendingComplete?.Invoke();
                    coroutineService.StopContext(this);
                    Debug.Log("Starting narrative intro");
                    pendingComplete = () => { IsIntroFinished = true; };
                    coroutineService.StartCoroutine(PlayNarrative(data, pendingComplete), this);
                }
            }
        }

        public void LoadAndPlayOutro()
        {
            if (currentNarrative != null)
            {
                var data = currentNarrative.GetOutroNarrative;
                if (data != null)
                {
                    pendingComplete?.Invoke();
                    coroutineService.StopContext(this);
                    Debug.Log("Starting narrative outro");
                    pendingComplete = () => { IsOutroFinished = true; };
                    coroutineService.StartCoroutine(PlayNarrative(data, pendingComplete), this);
                }
            }
        }

        private IEnumerator PlayNarrative(NarrativeData data, System.Action onComplete)
        {
            // A new screen instance is made per playback and destroyed at the end of this routine.
            GameObject instance = GameObject.Instantiate(Configuration.NarrativeEmptyScreen);
            NarrativeController controller = instance.GetComponent<NarrativeController>();

            controller.LoadNarrativeData(data);

            // Runs after LoadNarrativeData, so the spawned prefabs already sit under the instance
            // when it is passed.
            GlobalServiceLocator.Instance.Inject(instance);

            controller.SampleFirstFrame();

            // The true argument includes inactive children, so disabled interactors are also
            // started and awaited.
            var allStateInteractors = instance.GetComponentsInChildren<IStateActionInteractor>(true);
            var finishedInteractors = new List<IStateActionInteractor>();

            for (int i = 0; i < allStateInteractors.Length; i++)
            {
                var interactor = allStateInteractors[i];
                // The loop-local variable gives each callback its own interactor. Each interactor
                // must call back exactly once, because the wait compares counts for equality.
                interactor.StartAction(() => finishedInteractors.Add(interactor));
            }

            while (allStateInteractors.Length != finishedInteractors.Count)
            {
                yield return null;
            }
            
            // Reset so the same list can count the stop callbacks.
            finishedInteractors.Clear();
                
            controller.StartNarrative();
            while (!controller.NarrativeFinished)
            {
                yield return null;
            }

            for (int i = 0; i < allStateInteractors.Length; i++)
            {
                var interactor = allStateInteractors[i];
                interactor.StopAction(() => finishedInteractors.Add(interactor));
            }

            while (allStateInteractors.Length != finishedInteractors.Count)
            {
                yield return null;
            }

            GameObject.Destroy(instance);
            // Cleared before invoking, so a later LoadAndPlay does not run this callback a second
            // time.
            pendingComplete = null;
            onComplete?.Invoke();
        }
    }
}
