/*
 * Adds a one-dimensional axis to touch tracking. The touch base reports an entry only on the frame
 * a touch starts or ends and null otherwise. That entry goes through
 * Axis1DInteractionModule.UpdateAxis, which returns the entry passed on and sets axisInputChanged.
 * ProcessNewState then raises AxisChangedEvent after the touch event.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public class TouchAxis1DInteraction : BaseTouchInteraction<ITouchAxis1D>, ITouchAxis1DInteraction
	{
		private bool axisInputChanged;
		public event Axis1DChangedHandler AxisChangedEvent;

		public float Axis { get { return axis1DModule.Axis; } }
		public float AxisDelta { get { return axis1DModule.AxisDelta; } }
		
		private Axis1DInteractionModule<ITouchAxis1D> axis1DModule = new Axis1DInteractionModule<ITouchAxis1D>();

		public TouchAxis1DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void ProcessControllerInteractables(Dictionary<IController, ITouchAxis1D> interactablesToCheck, Action<KeyValuePair<IController, ITouchAxis1D>?> processCompletedCallback)
		{
			// Runs inside the base processing, before ProcessNewState updates the last active
			// entry.
			Action<KeyValuePair<IController, ITouchAxis1D>?> wrapped = kvp =>
			{
				// On most frames the base passes null here, so the module gets null while a touch
				// is held steady.
				processCompletedCallback(axis1DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
			};

			base.ProcessControllerInteractables(interactablesToCheck, wrapped);
		}
		protected override void ProcessNewState(KeyValuePair<IController, ITouchAxis1D>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			// Raised after TouchChangedEvent, so axis handlers see this frame's touch state.
			if (axisInputChanged) 
			{
				AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
			}
		}
	}
}
