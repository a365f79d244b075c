/*
 * PushStateMachineOnStateAction swaps in a layered state machine whenever the actor enters a
 * listed biomechanic state. It subscribes to state entries while its state runs and unsubscribes
 * when the state stops. On each entry it takes the first link naming that state, loads its state
 * machine by GUID, deactivates the machine it pushed before, and pushes the new one through the
 * injected activator. InjectDependencies must run before the state starts, or the subscription
 * fails on a null field.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    public class PushStateMachineOnStateAction : StateAction
    {
        /// <summary>
        /// Each link maps one or more state names to one state machine GUID.
        /// </summary>
        [SerializeField] List<StateMachineLink> links;

        [Serializable]
        class StateMachineLink {
            [SerializeField, ConstantTag(typeof(string), typeof(BiomechanicState))]
            List<string> biomechanicState;

            public List<string> BiomechanicState
            {
                get { return biomechanicState; }
            }

            [SerializeField, GuidResource(typeof(StateMachineData))]
            string stateMachine;

            public string StateMachine
            {
                get { return stateMachine; }
            }
        }

        ILayerActivator activator;

        /// <summary>
        /// Holds the handle returned by the last push, so the next switch can deactivate it.
        /// </summary>
        ILayerActivator startedActivator;
        StateMachineData currentStateMachine;
        BiomechanicStateInfo biomechanics;

        protected override void OnStateStarting(Action onCompleteCallback)
        {
            biomechanics.OnStateEntered += OnStateEntered;
            base.OnStateStarting(onCompleteCallback);
        }

        protected override void OnStateStopped() {
            base.OnStateStopped();
            biomechanics.OnStateEntered -= OnStateEntered;
        }

        public void InjectDependencies(BiomechanicStateInfo biomechanics, ILayerActivator activator)
        {
            this.biomechanics = biomechanics;
            this.activator = activator;
        }

        void OnStateEntered(string state) {
            for (int i = 0; i < links.Count; i++) {
                if (links[i].BiomechanicState.Contains(state)) {
                    StateMachineData stateMachine = links[i].StateMachine.LoadGUIDIfAvailable<StateMachineData>();

                    // Entering another state that maps to the machine already running does
                    // nothing, so the machine is not restarted.
                    if (stateMachine == currentStateMachine) {
                        return;
                    }

                    if (startedActivator != null) {
                        startedActivator.Deactivate(true);
                    }

                    currentStateMachine = stateMachine;

                    // If the GUID does not load, the old machine is already deactivated and
                    // current becomes null. The loop then goes on to later links that list the
                    // same state.
                    if (stateMachine != null) {
                        startedActivator = activator.PushStateMachine(stateMachine, false, true);
                        return;
                    }
                }
            }
        }
    }
}
