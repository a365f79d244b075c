/*
 * Adds a two-dimensional axis and four direction flags to touch tracking. The touch base reports
 * an entry on the frames a touch starts or ends and null otherwise. That entry goes through
 * Axis2DInteractionModule.UpdateAxis, which returns the entry passed on and sets axisInputChanged.
 * ProcessNewState raises AxisChangedEvent after the touch event, and every axis property is read
 * from the module.
 */
using Telrotra.Utils.Services;
using System.Collections.Generic;
using System;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	public class TouchAxis2DInteraction : BaseTouchInteraction<ITouchAxis2D>, ITouchAxis2DInteraction
	{
		private bool axisInputChanged;
		public event Axis2DChangedHandler AxisChangedEvent;

		public Vector2 Axis { get { return axis2DModule.Axis; } }
		public Vector2 AxisDelta { get { return axis2DModule.AxisDelta; } }
		
		/// <summary>
		/// The direction flags come from the module's last update.
		/// </summary>
		public bool AxisUp { get { return axis2DModule.AxisUp; } }
		public bool AxisLeft { get { return axis2DModule.AxisLeft; } }
		public bool AxisDown { get { return axis2DModule.AxisDown; } }
		public bool AxisRight { get { return axis2DModule.AxisRight; } }
		
		private Axis2DInteractionModule<ITouchAxis2D> axis2DModule = new Axis2DInteractionModule<ITouchAxis2D>();

		public TouchAxis2DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
			: base(interactionId, inputService, callbackService, mappings) { }

		protected override void ProcessControllerInteractables(Dictionary<IController, ITouchAxis2D> interactablesToCheck, Action<KeyValuePair<IController, ITouchAxis2D>?> processCompletedCallback)
		{
			// The wrapped callback runs inside the touch base before ProcessNewState.
			Action<KeyValuePair<IController, ITouchAxis2D>?> wrapped = kvp =>
			{
				// lastActiveControllerInteractable still holds the previous frame's entry here;
				// kvp is null except on touch start or end frames.
				processCompletedCallback(axis2DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
			};

			base.ProcessControllerInteractables(interactablesToCheck, wrapped);
		}
		protected override void ProcessNewState(KeyValuePair<IController, ITouchAxis2D>? activeControllerInteractable)
		{
			base.ProcessNewState(activeControllerInteractable);
			// Checked after the base, so the touch start and end event fires before the axis
			// event.
			if (axisInputChanged) 
			{
				AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
			}
		}
	}
}
