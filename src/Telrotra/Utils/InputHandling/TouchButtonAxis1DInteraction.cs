/*
 * Adds a one-dimensional axis to combined touch and button tracking. While any button is held, the
 * touch-button base reports the held entry. Otherwise it reports a touching entry or the releasing
 * one. That entry goes through Axis1DInteractionModule.UpdateAxis, which sets axisInputChanged,
 * and ProcessNewState raises AxisChangedEvent after the button and touch events.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public class TouchButtonAxis1DInteraction : BaseTouchButtonInteraction<ITouchButtonAxis1D>, ITouchButtonAxis1DInteraction
	{
		private bool axisInputChanged;
		public event Axis1DChangedHandler AxisChangedEvent;

		public float Axis { get { return axis1DModule.Axis; } }
		public float AxisDelta { get { return axis1DModule.AxisDelta; } }
		
		private Axis1DInteractionModule<ITouchButtonAxis1D> axis1DModule = new Axis1DInteractionModule<ITouchButtonAxis1D>();

		public TouchButtonAxis1DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void ProcessControllerInteractables(Dictionary<IController, ITouchButtonAxis1D> interactablesToCheck, Action<KeyValuePair<IController, ITouchButtonAxis1D>?> processCompletedCallback)
		{
			// Runs inside the base processing, before ProcessNewState.
			Action<KeyValuePair<IController, ITouchButtonAxis1D>?> wrapped = kvp =>
			{
				// lastActiveControllerInteractable still reflects the previous frame at this
				// point.
				processCompletedCallback(axis1DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
			};

			base.ProcessControllerInteractables(interactablesToCheck, wrapped);
		}
		protected override void ProcessNewState(KeyValuePair<IController, ITouchButtonAxis1D>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			// Raised last, after the base's button events and touch change event for this frame.
			if (axisInputChanged) 
			{
				AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
			}
		}
	}
}
