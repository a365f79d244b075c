/*
 * Tracks whether any controller's touch sensor reports touching, keeping start and end times and
 * raising TouchChangedEvent on the frames it starts or ends. Update clears the one-frame flags
 * before the base runs ProcessControllerInteractables, and ProcessNewState raises the event after
 * the last active controller is updated.
 */
using Telrotra.Utils.Services;

using System.Collections.Generic;
using UnityEngine;
using System;

namespace Telrotra.Utils.InputHandling
{
	public abstract class BaseTouchInteraction<T> : BaseInputInteraction<T>, ITouchInteraction where T : ITouch
	{
		public event TouchChangedHandler TouchChangedEvent;

		public float TouchStartTime { get; private set; }
		public float TouchEndTime { get; private set; }
		/// <summary>
		/// Zero when not touching; for example, a touch started at 2.0 and read at 2.25 gives 0.25.
		/// </summary>
		public float TouchDuration { get { return (IsTouching) ? Time.time - TouchStartTime: 0; } }

		public bool IsTouching { get; private set; }
		public bool TouchStartedThisFrame { get; private set; }
		public bool TouchEndedThisFrame { get; private set; }

		protected BaseTouchInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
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
			bool newIsTouching = false;
			// The first touching entry in dictionary order wins, with no preference for the last
			// active controller.
			KeyValuePair<IController, T> interactingController = new KeyValuePair<IController, T>();
			foreach (KeyValuePair<IController, T> entry in interactablesToCheck)
			{
				IController controller = entry.Key;
				T touch = entry.Value;

				if (touch.IsTouching)
				{
					interactingController = entry;
					newIsTouching = true;
					break;
				}
			}

			// Set our states based on who did what
			if (newIsTouching == true && IsTouching == false)
			{
				IsTouching = true;
				TouchStartedThisFrame = true;
				TouchStartTime = Time.time;

				// A controller is reported only on the start frame, so the last active controller
				// can change only when a touch starts.
				processCompletedCallback(interactingController);
			}
			else if (newIsTouching == false && IsTouching == true)
			{
				IsTouching = false;
				TouchEndedThisFrame = true;
				TouchEndTime = Time.time;

				// On release the previous entry is passed back, which keeps the last active
				// controller unchanged.
				processCompletedCallback(lastActiveControllerInteractable);
			}
			else
			{
				// Steady frames, whether touching or idle, report null.
				processCompletedCallback(null);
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
	}
}
