/*
 * Turns named animation events into global audio events sent for the actor's root object. Each
 * animation event that matches a mapping plays that mapping's audio. Looped sounds also store a
 * stop action under the state named in the mapping, and those actions run when that state exits,
 * when level time runs out, or on Dispose. Pause and unpause events are passed on to every mapping
 * marked pausable. InjectDependencies creates the state and subscribes the handlers, and Dispose
 * must follow it to unsubscribe them.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    public class AudioExecutor : Executor, IDisposable
    {
        /// <summary>
        /// One inspector row linking an animation event name to an audio action, with its pause and
        /// loop options.
        /// </summary>
        [Serializable]
        private class MappedAudioEvents
        {
            [SerializeField] private string animationEventName;

            [SerializeField]
            [ConstantTag(typeof(string), typeof(AudioActions))]
            private string audio;

            [SerializeField] private bool pausable;
            [SerializeField] private bool looped;

            /// <summary>
            /// Name of the biomechanic state whose exit stops this sound when it is looped.
            /// </summary>
            [SerializeField]
            [ConstantTag(typeof(string), typeof(BiomechanicState))]
            private string stopLoopOnExitingState;

            public string AnimationEventName
            {
                get {  return animationEventName; }
            }

            public string Audio
            {
                get { return audio; }
            }

            public bool Pausable
            {
                get { return pausable; }
            }

            public bool Looped
            {
                get { return looped; }
            }

            public string StopLoopOnExitingState
            {
                get { return stopLoopOnExitingState; }
            }
        }

        [SerializeField] private List<MappedAudioEvents> animationEventsToAudio;
        List<string> pausableAudioCollection;
        /// <summary>
        /// Maps a state name to the stop actions for looped sounds started under it; starting the
        /// same loop three times adds three stop actions.
        /// </summary>
        Dictionary<string, List<Action>> stopLoopedAudioCollection;
        GameObject root;
        GlobalEvents globalEvents;
        BiomechanicStateInfo biomechanicStateInfo;
        IEventDispatcher eventDispatcher;

        public void InjectDependencies(IEventDispatcher eventDispatcher, GlobalEvents globalEvents, BiomechanicStateInfo biomechanicStateInfo, [InjectionIdentifier("ROOT_GAMEOBJECT")] GameObject root)
        {
            this.root = root;
            this.globalEvents = globalEvents;
            this.biomechanicStateInfo = biomechanicStateInfo;
            this.eventDispatcher = eventDispatcher;

            // The dictionary is created here, so Dispose and every handler depend on
            // InjectDependencies having run first.
            stopLoopedAudioCollection = new Dictionary<string, List<Action>>();

            eventDispatcher.Subscribe<AnimationEventWrapper>(OnAnimationEvent);
            biomechanicStateInfo.OnStateExited += OnStateExitedEvent;
            globalEvents.Subscribe<LevelTimeUpEvent>(OnLevelTimeUpEvent);
            globalEvents.Subscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Subscribe<NotPausedEvent>(OnUnpausedEvent);
        }

        public void Dispose()
        {
            // Pausable audio is unpaused before the loops are stopped, so no paused sound is left
            // behind once the handlers are removed.
            UnpauseAllAudio();
            DisposeAllLoopedAudio();
            eventDispatcher.Unsubscribe<AnimationEventWrapper>(OnAnimationEvent);
            biomechanicStateInfo.OnStateExited -= OnStateExitedEvent;
            globalEvents.Unsubscribe<LevelTimeUpEvent>(OnLevelTimeUpEvent);
            globalEvents.Unsubscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Unsubscribe<NotPausedEvent>(OnUnpausedEvent);
        }

        /// <summary>
        /// Runs every stored stop action across all states, then empties the dictionary so none of
        /// them run again.
        /// </summary>
        void DisposeAllLoopedAudio()
        {
            foreach (List<Action> Value in stopLoopedAudioCollection.Values)
            {
                foreach (Action value in Value)
                {
                    value();
                }
            }
            stopLoopedAudioCollection.Clear();
        }

        /// <summary>
        /// Sends PAUSE for every pausable mapping whether or not that sound is playing;
        /// UnpauseAllAudio mirrors this with UNPAUSE.
        /// </summary>
        void PauseAllAudio()
        {
            foreach (MappedAudioEvents map in animationEventsToAudio)
            {
                if(map.Pausable)
                    globalEvents.Invoke(new AudioEvent("PAUSE", map.Audio, root));
            }
        }

        void UnpauseAllAudio()
        {
            foreach (MappedAudioEvents map in animationEventsToAudio)
            {
                if (map.Pausable)
                    globalEvents.Invoke(new AudioEvent("UNPAUSE", map.Audio, root));
            }
        }

        private void OnLevelTimeUpEvent(LevelTimeUpEvent levelTimeUpEvent)
        {
            DisposeAllLoopedAudio();
        }

        private void OnPausedEvent(PausedEvent pausedEvent)
        {
            PauseAllAudio();
        }

        private void OnUnpausedEvent(NotPausedEvent notPausedEvent)
        {
            UnpauseAllAudio();
        }

        void OnStateExitedEvent(string state)
        {
            List<Action> stopLooped;
            if (stopLoopedAudioCollection.TryGetValue(state, out stopLooped))
            {
                foreach (Action value in stopLooped)
                {
                    value();
                }
                // The entry is removed after its actions run, so a later exit of the same state
                // sends no duplicate STOP events.
                stopLoopedAudioCollection.Remove(state);
            }
        }

        void OnAnimationEvent(AnimationEventWrapper eventWrapper)
        {
            foreach (MappedAudioEvents mappedAudioEvent in animationEventsToAudio)
            {
                // The names are compared without regard to case, so an event "Step" matches a
                // mapping "step"; every matching row plays, not only the first.
                if (mappedAudioEvent.AnimationEventName.ToLower() == eventWrapper.stringParameter.ToLower())
                {
                    globalEvents.Invoke(new AudioEvent("PLAY", mappedAudioEvent.Audio, root));

                    if (mappedAudioEvent.Looped)
                    {
                        // The closure holds this mapping's audio name and root, so the STOP event
                        // it sends later targets the same sound.
                        Action stopPlaying = new Action(() =>
                        {
                            globalEvents.Invoke(new AudioEvent("STOP", mappedAudioEvent.Audio, root));
                        });

                        List<Action> stopAdded;
                        // New stop actions are appended to the state's list when one exists, and a
                        // list is created for the first one.
                        if (stopLoopedAudioCollection.TryGetValue(mappedAudioEvent.StopLoopOnExitingState, out stopAdded))
                        {
                            stopLoopedAudioCollection[mappedAudioEvent.StopLoopOnExitingState].Add(stopPlaying);
                        }
                        else
                        {
                            stopAdded = new List<Action>();
                            stopAdded.Add(stopPlaying);
                            stopLoopedAudioCollection[mappedAudioEvent.StopLoopOnExitingState] = stopAdded;
                        }
                    }
                }
            }
        }
    }
}
