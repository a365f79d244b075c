/*
 * Boots a state machine from a scene object and wires it to the global services. Awake caches the
 * global locator and GlobalEvents and gives the loading-screen prefab to LoadingScreenManager.
 * Start then calls Initialize, which builds a child injector with a dispatcher of this layer's
 * own. It then creates and activates the machine and republishes each state start and stop on
 * GlobalEvents.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Telrotra.Utils;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class FlowLayerStack : StateMachineMonoBehaviour
    {
        [SerializeField]
        protected StateMachine stateMachine;
        [SerializeField] private GameObject loadingScreen;
        protected GlobalServiceLocator globalServiceLocator;
        protected GlobalEvents globalEvents;
        private bool initialized;
        
        public override StateMachine StateMachine { get { return stateMachine; } }

        protected virtual void Awake()
        {
            globalServiceLocator = GlobalServiceLocator.Instance;
            globalEvents = globalServiceLocator.Get<GlobalEvents>();
            globalServiceLocator.Get<LoadingScreenManager>().loadingScreenPrefab = loadingScreen;

            // Unity only keeps root objects across scene loads, so a nested stack stays with its
            // scene.
            if (transform.parent == null)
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
            // Runs at most once. While StateMachineData is null the flag stays false, so a later
            // call can still start it. An earlier call with an entry point turns the call from
            // Start into a no-op.
            if (!initialized && stateMachine.StateMachineData != null)
            {
                initialized = true;
                DependencyInjector localScopedInjector = new DependencyInjector("InjectDependencies", "InjectDependencies");
                localScopedInjector.Aggregate(globalServiceLocator);
                IEventDispatcher eventDispatcher = new EventDispatcher("FlowLayerStack: " + stateMachine.StateMachineData.Name);
                // IEventDispatcher requests through this injector get a dispatcher private to this
                // layer, separate from GlobalEvents.
                localScopedInjector.Bind<IEventDispatcher>().ToInstance(eventDispatcher);

                if (customInjectionDelegate != null)
                {
                    // Runs after the default binding, so the caller can add or replace bindings
                    // before the machine is created.
                    customInjectionDelegate(localScopedInjector);
                }
                
                Activator = stateMachine.Create(GlobalServiceLocator.Instance, injector: localScopedInjector);

                // Hooked before Activate so the entry state's start is forwarded too.
                Activator.StateStartedEvent += (arg1, arg2) => globalEvents.Invoke(new OnStateEnteredEvent(arg2));
                Activator.StateStoppedEvent += (arg1, arg2) => globalEvents.Invoke(new OnStateExitedEvent(arg2));
                Activator.Activate(entryPoint);
            }
        }
        
        
    }
}
