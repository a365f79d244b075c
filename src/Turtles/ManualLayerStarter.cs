/*
 * Starts a state machine from code: Initialize stores the machine, builds an injector that
 * aggregates the global service locator and binds an event dispatcher named after the machine,
 * creates the activator, and activates it at an optional entry point.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ManualLayerStarter : StateMachineMonoBehaviour
    {
        [SerializeField] protected StateMachine stateMachine;
        
        public override StateMachine StateMachine
        {
            get { return stateMachine; }
        }

        protected GlobalServiceLocator globalServiceLocator;

        bool initialized;

        public void Initialize(StateMachine stateMachine, bool dontDestroyOnLoad, string entryPoint = null)
        {
            // Runs once, but the flag is set only after a machine with StateMachineData arrives,
            // so a call with a machine that has no data can be repeated.
            if (initialized)
            {
                return;
            }

            globalServiceLocator = GlobalServiceLocator.Instance;

            // DontDestroyOnLoad only applies to root GameObjects, so a child object skips it.
            if (dontDestroyOnLoad && transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }

            this.stateMachine = stateMachine;
            if (this.stateMachine.StateMachineData == null)
            {
                return;
            }

            initialized = true;
            
            var injector = new DependencyInjector();
            injector.Aggregate(globalServiceLocator);
            
            var dispatcher = new EventDispatcher("FlowLayerStack: " + stateMachine.StateMachineData.Name);
            injector.Bind<IEventDispatcher>().ToInstance(dispatcher);
            
            Activator = stateMachine.Create(GlobalServiceLocator.Instance, true, injector);
            Activator.Activate(entryPoint);
        }
    }
}
