/*
 * Base for every interaction: keeps a map from each connected controller to its interactable of
 * type T, filled and emptied by the input service's connect and disconnect events according to the
 * type and byte mappings. On each update event, unless paused or disposed, it hands the map to the
 * subclass's ProcessControllerInteractables with ProcessNewState as the callback. ProcessNewState
 * records which controller was last active and raises a change event. Pausing is counted by
 * context objects, so every pausing context must resume before processing restarts.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public abstract class BaseInputInteraction<T> : IInputInteraction, IDisposable where T : IInputInteractable
	{
		#region Events
		public event LastActiveControllerChangedHandler LastActiveControllerChangedEvent;
		#endregion

		#region Properties		
		public IController LastActiveController 
		{ 
			get 
			{
				// Null until a non-null entry has been recorded.
				return (lastActiveControllerInteractable?.Key != null) ? lastActiveControllerInteractable.Value.Key : null;
			} 
		}
		public string InteractionID { get; private set; }
		/// <summary>
		/// The same context added twice needs two resumes, because Remove takes out one occurrence
		/// at a time.
		/// </summary>
		public bool IsInputProcessingPaused { get { return pauseContexts.Count > 0; } }
		#endregion
		
		#region Members
		private List<object> pauseContexts = new List<object>();
		private Dictionary<IController, T> interactablesToCheck = new Dictionary<IController, T>();
		/// <summary>
		/// Kept across frames and replaced only when a different controller becomes active.
		/// </summary>
		protected Nullable<KeyValuePair<IController, T>> lastActiveControllerInteractable;
		/// <summary>
		/// Each pair holds a controller's exact runtime type and the byte passed to GetInteractable
		/// for it.
		/// </summary>
		protected List<KeyValuePair<Type, byte>> mappings;
		private InputService inputService;
		private UnityCallbackService callbackService;
		#endregion
    	
    	#region Abstract Methods
    	protected abstract void ProcessControllerInteractables(Dictionary<IController, T> interactablesToCheck, Action<KeyValuePair<IController, T>?> processCompletedCallback);
    	#endregion
    	
		#region Constructors
		protected BaseInputInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
		{
			this.InteractionID = interactionId;
			this.inputService = inputService;
			this.callbackService = callbackService;
			
			inputService.ControllerConnectedEvent += OnControllerConnectedEvent;
			inputService.ControllerDisconnectedEvent += OnControllerDisconnectedEvent;
			// Update is unsubscribed in Dispose.
			callbackService.UpdateEvent += Update;

			this.mappings = mappings;
		}

		public void Dispose()
		{
			inputService.ControllerConnectedEvent -= OnControllerConnectedEvent;
			inputService.ControllerDisconnectedEvent -= OnControllerDisconnectedEvent;
			callbackService.UpdateEvent -= Update;
			// A null map makes Update return early from now on.
			interactablesToCheck = null;
		}
		#endregion

		#region IInputInteraction API
		public virtual void PauseInputProcessing(object context)
		{
			pauseContexts.Add(context);
		}
		public virtual void ResumeInputProcessing(object context, bool ignoreContexts = false)
		{
			if (ignoreContexts)
			{
				// Drops every context, whichever context was passed.
				pauseContexts.Clear();
			}
			else
			{
				// Removes one occurrence; a context that was never added changes nothing.
				pauseContexts.Remove(context);
			}
		}
		#endregion
		
		#region Update
		protected virtual void Update()
		{
			if (IsInputProcessingPaused || interactablesToCheck == null) return;
			// The subclass must call the callback to get ProcessNewState to run for this frame.
			ProcessControllerInteractables(interactablesToCheck, ProcessNewState);
		}

		protected virtual void ProcessNewState(KeyValuePair<IController, T>? activeControllerInteractable)
		{
			SetLastActiveControllerInteractable(activeControllerInteractable);
		}
		#endregion
    
		#region Callbacks
		private void OnControllerDisconnectedEvent(IInputModule inputModule, IController controller)
		{
			// Removing a controller that was never added returns false without throwing.
			interactablesToCheck.Remove(controller);
		}

		private void OnControllerConnectedEvent(IInputModule inputModule, IController controller)
		{
			foreach (KeyValuePair<Type, byte> kvp in mappings)
			{
				Type controllerType = kvp.Key;
				// Exact type match only; a subclass of the mapped type is skipped.
				if (controller.GetType() != controllerType)
				{
					continue;
				}
				T interactable = controller.GetInteractable<T>(kvp.Value);
				if (interactable != null)
				{
					// Add throws if the controller is already a key, for example when two mappings
					// for the same type both yield a non-null interactable.
					interactablesToCheck.Add(controller, interactable);
				}
			}
		}
		#endregion
		
		#region Private Helpers
		private void SetLastActiveControllerInteractable(KeyValuePair<IController, T>? activeControllerInteractable)
		{
			// A null entry means nobody interacted this frame, so the last active controller is
			// kept.
			if (activeControllerInteractable.HasValue == false) return;
			
			IController oldController = LastActiveController;
			IController newController = (activeControllerInteractable.HasValue) ? activeControllerInteractable.Value.Key : null;
			
			// Interface operands compare by reference, so the event fires only when a different
			// controller object becomes active; the first time, oldController is null.
			if (oldController != newController)
			{
				// We are about to trigger all the interaction action actions for the last active controller
				// so update it before dispatching it. Otherwise, the interaction you check for inside the
				// action callback may be out of date because the controller changed since.
				lastActiveControllerInteractable = activeControllerInteractable;
				LastActiveControllerChangedEvent?.Invoke(oldController, newController);
			}
		}
		#endregion
	}
}
