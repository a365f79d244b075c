/*
 * Keeps a controller's list of input interactables, each identified by a byte ID, and answers
 * lookups by ID. Subclasses describe their interactables through RegisteredInputInteractables,
 * fetch each configuration with GetConfigurationForID, build the interactable from it and add it
 * with RegisterInteractable. BaseInputModule then calls UpdateInteractables on connected
 * controllers, which updates each registered interactable in list order.
 */
using System.Collections.Generic;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.InputHandling
{
    public abstract class BaseController : IController
    {
        protected readonly List<IInputInteractable> interactables;
        
        public abstract IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables { get; }
        
        public abstract bool IsConnected { get; }

        public IEnumerable<IInputInteractable> Interactables
        {
            get { return interactables; }
        }

        protected BaseController()
        {
            interactables = new List<IInputInteractable>();
        }

        protected void RegisterInteractable(IInputInteractable interactable)
        {
            // The lookup uses the base interface type, so an ID already used by any interactable,
            // whatever its concrete type, is rejected. The first registration wins and the later
            // one is logged and dropped.
            if (GetInteractable<IInputInteractable>(interactable.Configuration.ID) != null)
            {
                LogUtil.Error("[Input]", this, "Already registered interactable with id " + interactable.Configuration.ID + " and name " + interactable.Configuration.Name, null);
                return;
            }
            
            interactables.Add(interactable);
        }
        
        /// <param name="id">The interactable id to find</param>
        /// <typeparam name="T">The interactable type to search for</typeparam>
        /// <returns>The found interactable or null</returns>
        public T GetInteractable<T>(byte id) where T : IInputInteractable
        {
            foreach (IInputInteractable interactable in interactables)
            {
                // Both the type and the ID must match, so asking for the wrong type under a valid
                // ID yields default(T), which is null for reference types.
                if (interactable is T && interactable.Configuration.ID == id)
                {
                    return (T) interactable;
                }
            }
            
            return default(T);
        }
        
        public virtual void UpdateInteractables()
        {
            foreach (IInputInteractable interactable in interactables)
            {
                interactable.Update();
            }
        }
        
        public IInputInteractableConfiguration GetConfigurationForID(byte id)
        {
            foreach (IInputInteractableConfiguration configuration in RegisteredInputInteractables)
            {
                if (configuration.ID == id)
                {
                    return configuration;
                }
            }
            return null;
        }
    }
}
