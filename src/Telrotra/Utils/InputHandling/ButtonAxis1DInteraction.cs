/*
 * Adds a one-dimensional axis to button press tracking. The button base picks an entry, and the
 * wrapped callback passes that entry to Axis1DInteractionModule.UpdateAxis. Whatever entry
 * UpdateAxis returns then goes on to ProcessNewState, and UpdateAxis also sets axisInputChanged,
 * which decides whether AxisChangedEvent fires after the button events.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public class ButtonAxis1DInteraction : BaseButtonInteraction<IButtonAxis1D>, IButtonAxis1DInteraction
	{
		private bool axisInputChanged;
		public event Axis1DChangedHandler AxisChangedEvent;

		public float Axis { get { return axis1DModule.Axis; } }
		public float AxisDelta { get { return axis1DModule.AxisDelta; } }
		
		private Axis1DInteractionModule<IButtonAxis1D> axis1DModule = new Axis1DInteractionModule<IButtonAxis1D>();

		public ButtonAxis1DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void ProcessControllerInteractables(Dictionary<IController, IButtonAxis1D> interactablesToCheck, Action<KeyValuePair<IController, IButtonAxis1D>?> processCompletedCallback)
		{
			// The wrapped callback runs inside the base processing, before ProcessNewState.
			Action<KeyValuePair<IController, IButtonAxis1D>?> wrapped = kvp =>
			{
				// lastActiveControllerInteractable still holds the previous frame's entry here,
				// because ProcessNewState has not yet run.
				processCompletedCallback(axis1DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
			};

			base.ProcessControllerInteractables(interactablesToCheck, wrapped);
		}
		protected override void ProcessNewState(KeyValuePair<IController, IButtonAxis1D>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			// Raised after the base's last-active and button events, so axis handlers see this
			// frame's button state.
			if (axisInputChanged) 
			{
				AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
			}
		}
	}
}
