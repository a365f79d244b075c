/*
 * Holds a single FlowLayerStack. The constructor adopts a stack already in the scene; otherwise
 * TryStartMainFlow instantiates a prefab, initializes its state machine at an optional entry point
 * and raises OnFlowLayerStackInitializedEvent. Once a stack exists, further start attempts do
 * nothing and return false.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Services
{
    public class FlowLayerService : IService
    {
        public FlowLayerStack Stack { get; private set; }
        /// <summary>
        /// The empty default handler lets the event be raised without a null check.
        /// </summary>
        public event Action<FlowLayerStack> OnFlowLayerStackInitializedEvent = a => { };
         
        public FlowLayerService()
        {
            Stack = UnityEngine.Object.FindObjectOfType<FlowLayerStack>();
            if (Stack != null) OnFlowLayerStackInitializedEvent(Stack);
        }

        public bool TryStartMainFlow(GameObject mainFlowLayerStackPrefab, string entryPoint = null)
        {
            if (Stack == null)
            {
                Stack = CreateStack(mainFlowLayerStackPrefab, entryPoint);
                OnFlowLayerStackInitializedEvent(Stack);
                return true;
            }

            return false;
        }

        private static FlowLayerStack CreateStack(GameObject prefab, string entryPoint)
        {
            var instPrefab = UnityEngine.Object.Instantiate(prefab);
            // The prefab's root must carry a FlowLayerStack, since its StateMachine is read
            // immediately.
            var ilsb = instPrefab.GetComponent<FlowLayerStack>();
            var stateMachineData = ilsb.StateMachine.StateMachineData;
            // Without state machine data, the instance is returned without calling Initialize.
            if (stateMachineData == null) return ilsb;

            var entryPoints = stateMachineData.FindUsedEntryPoints();
            string foundEntryPoint = null;

            // The match ignores case but passes on the stored spelling: requesting "menu" against
            // used points ["Intro", "Menu"] gives "Menu". A null, empty or unmatched request
            // leaves foundEntryPoint null.
            if (!string.IsNullOrEmpty(entryPoint))
            {
                for (var i = 0; i < entryPoints.Count; i++)
                {
                    if (!entryPoint.ToLower().Equals(entryPoints[i].ToLower())) continue;
                    foundEntryPoint = entryPoints[i];
                    break;
                }
            }

            ilsb.Initialize(foundEntryPoint, null);
            return ilsb;
        }
    }
}
