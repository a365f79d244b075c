/*
 * Starts a state machine the way FlowLayerStack does, but without a loading screen and without
 * republishing state changes on GlobalEvents. Initialize runs once from Start. It builds a child
 * injector over the global locator, binds a fresh dispatcher for this layer, and only then creates
 * and activates the machine.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Telrotra.Utils;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class LayerStarter : StateMachineMonoBehaviour
    {
        [SerializeField]
        protected StateMachine stateMachine;
        protected GlobalServiceLocator globalServiceLocator;
        private bool initialized;
        [SerializeField]
        bool dontDestroyOnLoad;
        
        public override StateMachine StateMachine { get { return stateMachine; } }

        protected virtual void Awake()
        {
            globalServiceLocator = GlobalServiceLocator.Instance;
            // Kept across scene loads only when asked for and only as a root object, since Unity
            // keeps only root objects.
            if (dontDestroyOnLoad && (transform.parent == null))
            {
                DontDestroyOnLoad(gameObject);
            }
            
        }

        protected virtual void Start()
        {
            Initialize();
        }

        public void Initialize(string entryPoint = null, System.Action<IDependencyInjector> customInjectionDelegate = null)
        {
            // Runs at most once, but can be retried while StateMachineData is null. Calling it
            // before Start with an entry point turns the call from Start into a no-op.
            if (!initialized && stateMachine.StateMachineData != null)
            {
                initialized = true;
                DependencyInjector localScopedInjector = new DependencyInjector("InjectDependencies", "InjectDependencies");
                localScopedInjector.Aggregate(globalServiceLocator);
                IEventDispatcher eventDispatcher = new EventDispatcher("FlowLayerStack: " + stateMachine.StateMachineData.Name);
                localScopedInjector.Bind<IEventDispatcher>().ToInstance(eventDispatcher);
                        
                if (customInjectionDelegate != null)
                {
                    // Custom bindings go in after the dispatcher binding and before Create.
                    customInjectionDelegate(localScopedInjector);
                }
                
                Activator = stateMachine.Create(GlobalServiceLocator.Instance, injector: localScopedInjector);
                Activator.Activate(entryPoint);
            }
        }
    }
}
