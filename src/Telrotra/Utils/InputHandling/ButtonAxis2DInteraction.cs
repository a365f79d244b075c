/*
 * Adds a two-dimensional axis and four direction flags to button press tracking. The entry chosen
 * by the button base goes through Axis2DInteractionModule.UpdateAxis, which returns the entry that
 * is reported and sets axisInputChanged. After the button events, ProcessNewState raises
 * AxisChangedEvent when that flag is set. Axis, delta and the direction flags are all read from
 * the module's state.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public class ButtonAxis2DInteraction : BaseButtonInteraction<IButtonAxis2D>, IButtonAxis2DInteraction
	{
		private bool axisInputChanged;
		public event Axis2DChangedHandler AxisChangedEvent;

		public Vector2 Axis { get { return axis2DModule.Axis; } }
		public Vector2 AxisDelta { get { return axis2DModule.AxisDelta; } }
		
		/// <summary>
		/// All four direction flags are taken from the module as it stood at its last update.
		/// </summary>
		public bool AxisUp { get { return axis2DModule.AxisUp; } }
		public bool AxisLeft { get { return axis2DModule.AxisLeft; } }
		public bool AxisDown { get { return axis2DModule.AxisDown; } }
		public bool AxisRight { get { return axis2DModule.AxisRight; } }
		
		private Axis2DInteractionModule<IButtonAxis2D> axis2DModule = new Axis2DInteractionModule<IButtonAxis2D>();

		public ButtonAxis2DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void ProcessControllerInteractables(Dictionary<IController, IButtonAxis2D> interactablesToCheck, Action<KeyValuePair<IController, IButtonAxis2D>?> processCompletedCallback)
		{
			// The wrapped callback runs before ProcessNewState, so the module sees the button's
			// choice first.
			Action<KeyValuePair<IController, IButtonAxis2D>?> wrapped = kvp =>
			{
				// lastActiveControllerInteractable is still the previous frame's value at this
				// point.
				processCompletedCallback(axis2DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
			};

			base.ProcessControllerInteractables(interactablesToCheck, wrapped);
		}
		protected override void ProcessNewState(KeyValuePair<IController, IButtonAxis2D>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			// Checked after the base ran, so button down and up events come before the axis event
			// within a frame.
			if (axisInputChanged) 
			{
				AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
			}
		}
	}
}
