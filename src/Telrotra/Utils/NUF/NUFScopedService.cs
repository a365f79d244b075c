/*
 * Finds every concrete INUFState type by reflection, creates each through an injector that also
 * supplies this service, and orders them by Priority. It keeps a list of running states. Each pass
 * of StartStartableNUFStates starts and subscribes to every state that is not completed, can start
 * and is not running. When a state completes or cancels, it is removed and another pass runs. In
 * play mode the first pass waits one frame, then Update ticks running states and runs a pass each
 * frame; in edit mode the first pass runs in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.NUF
{  
    public class NUFScopedService : IBootstrapService
    {
        public IEnumerable<INUFState> RunningStates
        {
            get { return runningStates; }
        }

        public IEnumerable<INUFState> NUFStates
        {
            get { return nufStates; }
        }

        /// <summary>
        /// The states of nufStates that are currently running, in the order they started.
        /// </summary>
        private List<INUFState> runningStates = new List<INUFState>();
        private List<INUFState> nufStates = new List<INUFState>();
        
        UnityCallbackService unityCallbackService;
        
        public NUFScopedService(IDependencyInjector serviceLocator)
        {
            nufStates = GetNUFStates(serviceLocator);
            // Lower Priority starts first within a pass. States left at NUFStatePriorities.NONE
            // (int.MaxValue) come last. List.Sort is not stable, so equal priorities have no fixed
            // order.
            nufStates.Sort((A,B) => A.Priority.CompareTo(B.Priority));
            unityCallbackService = serviceLocator.Get<UnityCallbackService>();
            
            if(UnityEngine.Application.isPlaying)
            {
                // Subscribed only in play mode; Dispose removes it under the same check.
                unityCallbackService.UpdateEvent += Update;
            }
            
            if (UnityEngine.Application.isPlaying)
            {
                serviceLocator.Get<CoroutineService>().StartCoroutine(DelayedStart());
            }
            else
            {
                StartStartableNUFStates();
            }
        }

        System.Collections.IEnumerator DelayedStart()
        {
            // In play mode starting waits one frame, so no state starts inside the constructor.
            yield return null;
            
            StartStartableNUFStates();
        }
        
        public void Dispose()
        {
            if(UnityEngine.Application.isPlaying)
            {
                unityCallbackService.UpdateEvent -= Update;
            }
        }

        public bool IsRunningAnyState()
        {
            return runningStates.Count > 0;
        }

        /// <summary>
        /// Matches on the StateType string, for example "COUPON_STATE"; an unregistered name just
        /// gives false, with no log.
        /// </summary>
        public bool IsRunningState(string stateType)
        {
            foreach(INUFState state in runningStates)
            {
                if(state.StateType == stateType)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// An unknown name logs an error and counts as not completed.
        /// </summary>
        public bool HasNUFStateBeenCompleted(string stateType)
        {
            INUFState state = GetState(stateType);
            if (state != null)
            {
                return state.HasBeenCompleted;
            }
            
            LogUtil.Error("[Game]",this,"Could not find NUF state with type " + stateType);
            return false;
        }
        
        /// <summary>
        /// An unknown name gives false.
        /// </summary>
        public bool CanStartNUFState(string stateType)
        {
            INUFState state = GetState(stateType);
            return (state != null && state.CanStart);
        }
        
        /// <summary>
        /// Returns the first state in priority order with that StateType; if none matches, it logs
        /// an error and returns null.
        /// </summary>
        public INUFState GetState(string stateType)
        {
            foreach (INUFState state in nufStates)
            {
                if (state.StateType == stateType)
                {
                    return state;
                }
            }
            
            LogUtil.Error("[Game]",this,"Could not find NUF state with type " + stateType);
            return null;
        }
        
        public void Update()
        {
            // Iterates over a copy because a state's Update may complete or cancel states, which
            // edits runningStates. The Contains check skips states removed earlier in this loop.
            foreach (INUFState state in new List<INUFState>(runningStates))
            {
                if (runningStates.Contains(state))
                {
                    state.Update();
                }
            }

            // Rerun every frame because CanStart can turn true without any completion or cancel
            // event.
            StartStartableNUFStates();
        }

        private void StartStartableNUFStates()
        {
            
            // The list is fixed before any Start, so states that only become startable during this
            // loop wait for a nested pass or the next one.
            foreach (INUFState state in FindStartableNUFStates())
            {
                // A state that completed in its Start may have started this one in a nested pass.
                if (runningStates.Contains(state)) continue;
                // Added and subscribed before Start, so a state that completes inside Start is
                // found and removed by OnStateCompletedEvent.
                runningStates.Add(state);
                state.StateCompletedEvent += OnStateCompletedEvent;
                state.StateCancelledEvent += OnStateCancelledEvent;
                state.Start();
            }
        }

        private List<INUFState> FindStartableNUFStates()
        {
            List<INUFState> startableStates = new List<INUFState>();
            foreach(INUFState state in nufStates)
            {
                // A saved completion rules a state out even if its CanStart returns true.
                if(HasNUFStateBeenCompleted(state.StateType) == false)
                {
                    if(state.CanStart && !runningStates.Contains(state))
                    {
                        startableStates.Add(state);
                    }
                }
            }
            return startableStates;
        }

        private void OnStateCompletedEvent(INUFState state)
        {
            RemoveRunningState(state);
            StartStartableNUFStates();
        }

        private void OnStateCancelledEvent(INUFState state)
        {
            RemoveRunningState(state);
            StartStartableNUFStates();
        }

        private void RemoveRunningState(INUFState state)
        {
            // Unsubscribing means a later restart of the same state doesn't handle its events
            // twice.
            runningStates.Remove(state);
            state.StateCompletedEvent -= OnStateCompletedEvent;
            state.StateCancelledEvent -= OnStateCancelledEvent;
        }

        
        private List<INUFState> GetNUFStates(IDependencyInjector serviceLocator)
        {
            List<INUFState> states = new List<INUFState>();
            
            List<Type> allTypes = new List<Type>(Reflect.AllTypesFrom<INUFState>());

            DependencyInjector injector = new DependencyInjector();
            injector.Aggregate(serviceLocator);
            // Lets state constructors take this service, as NUFState does. They run before
            // nufStates is assigned, so a constructor that queries the service sees an empty list.
            injector.Bind<NUFScopedService>().ToInstance(this);
            
            foreach (Type type in allTypes)
            {
                    
                if(type.IsAbstract)
                {
                    continue;
                }

                // Constructor arguments come from the aggregated services plus this instance.
                var obj = (INUFState)injector.Instantiate(type);
                states.Add(obj);

            }
            return states;
        }
    }
}
