using Telrotra.Utils.Services;

using System.Collections.Generic;

using Telrotra.Utils.Logging;
using System;

namespace Telrotra.Utils.InputHandling
{
	/// <summary>
	/// Adds touch tracking on top of button state, for buttons that can report touch as well as
	/// press.
	/// </summary>
	public abstract class BaseTouchButtonInteraction<T> : BaseButtonInteraction<T>, ITouchButtonInteraction where T : ITouchButton
	{
		public event TouchChangedHandler TouchChangedEvent;

		public float TouchStartTime { get; private set; }
		public float TouchEndTime { get; private set; }
		public float TouchDuration { get { return (IsTouching) ? UnityEngine.Time.time - TouchStartTime: 0; } }

		public bool IsTouching { get; private set; }
		public bool TouchStartedThisFrame { get; private set; }
		public bool TouchEndedThisFrame { get; private set; }
		
		/// <summary>
		/// This field is never read or written in the code shown.
		/// </summary>
		private int lastUpdatedFrame = 0;

		protected BaseTouchButtonInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<System.Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void Update()
		{
			TouchStartedThisFrame = false;
			TouchEndedThisFrame = false;
			base.Update();
		}

		protected override void ProcessControllerInteractables(Dictionary<IController, T> interactablesToCheck, Action<KeyValuePair<IController, T>?> processCompletedCallback)
		{
			// Find who is interacting...
			KeyValuePair<IController, T>? isPressedDownController = null;
			KeyValuePair<IController, T>? pressedDownThisFrameController = null;
			KeyValuePair<IController, T>? releasedThisFrameController = null;
			
			FindCurrentButtonStates(interactablesToCheck, ref isPressedDownController, ref pressedDownThisFrameController, ref releasedThisFrameController);

			// Note if we were touching before we check our touch start and end
			bool oldIsTouching = IsTouching;
			
			// Set our states and other information based on who did what
			if (isPressedDownController.HasValue)
			{
				// A pressed button is treated as touching, even when the interactable does not
				// report IsTouching.
				IsTouching = true;

				if (IsButtonDown == false)
				{
					IsButtonDown = true;
					ButtonDownThisFrame = true;
					ButtonDownStartTimestamp = UnityEngine.Time.time;
				}

				if (oldIsTouching == false)
				{
					TouchStartedThisFrame = true;
					TouchStartTime = UnityEngine.Time.time;
				}
				processCompletedCallback(isPressedDownController);
			}
			else if (releasedThisFrameController.HasValue && IsButtonDown == true)
			{
				IsButtonDown = false;
				ButtonUpThisFrame = true;
				ButtonDownStartTimestamp = 0;

				// We want to pass the closest we can find now that we are no longer interacting.  This is due to us still displaying interactions past when this button was released...
				// i.e. Button pressed down, still pressing it we see it is colliding with a highlightable, we release the button, we want to continue to display the highlight state of the highlightable.

				// First, see if any buttons are touching right now.  If so that was probably the thing that was being interacted with.
				KeyValuePair<IController, T>? nearestTouchingController = FindTouchedButton(interactablesToCheck);
				// Touch after a release is taken from the first touching entry in dictionary
				// order. This ignores LastActiveController.
				IsTouching = nearestTouchingController.HasValue;

				if (oldIsTouching == true && IsTouching == false)
				{
					TouchEndedThisFrame = true;
					TouchEndTime = UnityEngine.Time.time;
				}

				// Someone has released but they might still be touching!
				processCompletedCallback(nearestTouchingController != null ? nearestTouchingController : releasedThisFrameController);
			}
			else
			{
				// Last option is to see if we are touching anything...
				KeyValuePair<IController, T>? touchedController = FindTouchedButton(interactablesToCheck);
				IsTouching = touchedController.HasValue;

				if (oldIsTouching == false && IsTouching == true)
				{
					TouchStartedThisFrame = true;
					TouchStartTime = UnityEngine.Time.time;
				}
				if (oldIsTouching == true && IsTouching == false)
				{
					TouchEndedThisFrame = true;
					TouchEndTime = UnityEngine.Time.time;
				}
				
				processCompletedCallback(touchedController);
			}
		}

		protected override void ProcessNewState(KeyValuePair<IController, T>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			
			if (TouchStartedThisFrame || TouchEndedThisFrame)
			{
				TouchChangedEvent?.Invoke(this, IsTouching, TouchStartedThisFrame, TouchEndedThisFrame);
			}
		}

		/// <summary>
		/// Returns the first entry whose button reports IsTouching, or null if none does.
		/// </summary>
		private KeyValuePair<IController, T>? FindTouchedButton(Dictionary<IController, T> interactablesToCheck)
		{
			KeyValuePair<IController, T>? touchedController = null;
			foreach (KeyValuePair<IController, T> entry in interactablesToCheck)
			{
				IController controller = entry.Key;
				T button = entry.Value;
				
				if (button.IsTouching)
				{
					touchedController = entry;
					break;
				}
			}
			
			return touchedController;
		}
	}
}
