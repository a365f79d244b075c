/*
 * Unity hosts for a state machine and its LayerActivator. The MonoBehaviour variant checks links
 * every frame in Update and deactivates the layer immediately when destroyed. The ScriptableObject
 * variant only exposes the machine and the activator; subclasses assign Activator.
 */
using System;
using UnityEngine;
using Telrotra.Utils.Data;

namespace Telrotra.Utils.NodeRuntime
{
    public abstract class StateMachineMonoBehaviour : MonoBehaviour, IStateMachineContainer
    {
        public UnityEngine.Object SerializationObject { get { return gameObject; } }

        public LayerActivator Activator { get; protected set; }

        public abstract StateMachine StateMachine { get; }
        
        private bool applicationQuitting;

        protected virtual void Update()
        {
            if (Activator != null)
                Activator.UpdateLinks();
        }

        
        protected virtual void OnDestroy()
        {
            // OnApplicationQuit sets the flag first, so objects destroyed while the application
            // quits leave their layer as it is.
            if (Activator != null && !applicationQuitting)
                Activator.Deactivate(true);
        }

        protected void OnApplicationQuit()
        {
            applicationQuitting = true;
            
        }
    }

    public abstract class StateMachineScriptableObject : ScriptableObject, IStateMachineContainer
    {
        public UnityEngine.Object SerializationObject { get { return this;  }}

        public LayerActivator Activator { get; protected set; }

        public abstract StateMachine StateMachine { get; }
    }
}
