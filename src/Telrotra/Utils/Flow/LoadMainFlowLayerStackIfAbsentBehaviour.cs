using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// You can use this mono behaviour to pull the main flow layer stack into the scene if a FlowLayerStack is not in
    /// the scene scopedServices. This is useful when testing specific scenes as you don't have to setup the stack yourself.
    /// However, this should only be used in tester scenes and not part of any build. Therefore, it's recommended
    /// to add this mono behaviour in the hierarchy of your Tester scene instead of DebugScene as this is
    /// the scene you most likely load when testing a specific scene.
    /// </summary>
    public class LoadMainFlowLayerStackIfAbsentBehaviour : StateMachineMonoBehaviour
    {
        [SerializeField, FormerlySerializedAs("mainFlowLayerStackPrefab")]
        private GameObject flowLayerStackPrefab = default;

        [SerializeField]
        private string entryPoint = default;

        /// <summary>
        /// Taken from the prefab's FlowLayerStack; null when the prefab or the component is absent.
        /// </summary>
        public override StateMachine StateMachine => flowLayerStackPrefab?.GetComponent<FlowLayerStack>()?.StateMachine;

        /// <summary>
        /// Hands the prefab and entry point to TryStartMainFlow, which decides whether a stack is
        /// needed, then destroys this object so the request is made once.
        /// </summary>
        protected void Awake()
        {
            var flowLayerService = GlobalServiceLocator.Instance.Get<FlowLayerService>();
            flowLayerService.TryStartMainFlow(flowLayerStackPrefab, entryPoint);
            Destroy(gameObject);
        }
    }
}
