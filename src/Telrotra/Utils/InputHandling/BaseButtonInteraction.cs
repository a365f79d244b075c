/*
 * Tracks one shared pressed/released state across every connected controller's button and raises
 * down and up events on the frames it changes. Each frame, Update clears the one-frame flags, and
 * then the base Update calls ProcessControllerInteractables. That method picks an entry with
 * FindCurrentButtonStates, updates the press state and timestamp, and passes the entry on to
 * ProcessNewState. ProcessNewState records the last active controller first and only then
 * dispatches the events, so handlers see up-to-date state.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Telrotra.Utils.InputHandling
{
	public abstract class BaseButtonInteraction<T> : BaseInputInteraction<T>, IButtonInteraction where T : IButton
	{
		public event ButtonHandler ButtonDownEvent;
		public event ButtonHandler ButtonUpEvent;

		/// <summary>
		/// Zero while released; for example, pressed at Time.time 3.0 and read at 4.5 gives 1.5.
		/// </summary>
		public float ButtonDownDurationSeconds { get { return (IsButtonDown) ? Time.time - ButtonDownStartTimestamp : 0;} }
		public float ButtonDownStartTimestamp { get; protected set; }
		public bool IsButtonDown { get; protected set; }
		public bool IsButtonUp { get { return !IsButtonDown; } }

		public bool ButtonDownThisFrame { get; protected set; }
		public bool ButtonUpThisFrame { get; protected set; }
		
		protected BaseButtonInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void Update()
		{
			// Cleared before base.Update so each flag is true for one frame only; when paused,
			// base.Update returns early and both flags stay false.
			ButtonDownThisFrame = false;
			ButtonUpThisFrame = false;
			base.Update();
		}

		protected override void ProcessControllerInteractables(Dictionary<IController, T> interactablesToCheck, Action<KeyValuePair<IController, T>?> processCompletedCallback)
		{
			// Find who is interacting ...
			KeyValuePair<IController, T>? isPressedDownController = null;
			KeyValuePair<IController, T>? pressedDownThisFrameController = null;
			KeyValuePair<IController, T>? releasedThisFrameController = null;

			FindCurrentButtonStates(interactablesToCheck, ref isPressedDownController, ref pressedDownThisFrameController, ref releasedThisFrameController);
			
			// Set our states and other information based on who did what
			if (isPressedDownController.HasValue)
			{
				// Only the first held frame sets the flags and timestamp; later frames of the same
				// hold leave the timestamp alone.
				if (IsButtonDown == false)
				{
					IsButtonDown = true;
					ButtonDownThisFrame = true;
					ButtonDownStartTimestamp = Time.time;
				}

				processCompletedCallback(isPressedDownController);
			}
			else if (releasedThisFrameController.HasValue && IsButtonDown == true)
			{
				// Reached only when no controller holds its button, so a release by one controller
				// while another still holds is ignored.
				IsButtonDown = false;
				ButtonUpThisFrame = true;
				ButtonDownStartTimestamp = 0;

				processCompletedCallback(releasedThisFrameController);
			}
			else
			{
				// Passing null leaves LastActiveController unchanged, because the base ignores a
				// null entry.
				processCompletedCallback(null);
			}
		}

		protected override void ProcessNewState(KeyValuePair<IController, T>? activeControllerInteractable) 
		{
			// Runs first so LastActiveController is already current when the button handlers run.
			base.ProcessNewState(activeControllerInteractable);
			if (ButtonDownThisFrame) DispatchButtonDownEvent();
			if (ButtonUpThisFrame) DispatchButtonUpEvent();
		}

		protected void FindCurrentButtonStates(Dictionary<IController, T> interactablesToCheck, ref KeyValuePair<IController, T>? isPressedDownController, ref KeyValuePair<IController, T>? pressedDownThisFrameController, ref KeyValuePair<IController, T>? releasedThisFrameController)
		{
			foreach (KeyValuePair<IController, T> entry in interactablesToCheck)
			{
				IController controller = entry.Key;
				T button = entry.Value;

				// The first match wins unless a later entry belongs to LastActiveController, which
				// overrides it; for example, if A and B are both held and B was last active, B is
				// chosen whatever the dictionary order.
				if (isPressedDownController == null || controller == LastActiveController)
				{
					if (button.IsButtonDown) isPressedDownController = entry;
				}
				if (pressedDownThisFrameController == null || controller == LastActiveController)
				{
					if (button.OnButtonDown) pressedDownThisFrameController = entry;
				}
				if (releasedThisFrameController == null || controller == LastActiveController)
				{
					if (button.OnButtonUp) releasedThisFrameController = entry;
				}
			}
		}

		protected void DispatchButtonUpEvent()
		{
			ButtonUpEvent?.Invoke(this);
		}

		protected void DispatchButtonDownEvent()
		{
			// If something wants to use what has been pressed in this Hand...
			ButtonDownEvent?.Invoke(this);
		}
	}
}
