/*
 * Adds a two-dimensional axis, read from ITouchButtonAxis2D interactables, to the shared
 * touch-button interaction. The completion callback handed to the base lets the axis module update
 * the axis and record whether it changed. ProcessNewState reads that flag to decide whether to
 * raise AxisChangedEvent. The axis properties forward to the module.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
    public class TouchButtonAxis2DInteraction : BaseTouchButtonInteraction<ITouchButtonAxis2D>, IAxis2DInteraction
    {
        public event Axis2DChangedHandler AxisChangedEvent;
        /// <summary>
        /// Set through UpdateAxis's out parameter inside the completion callback and read by
        /// ProcessNewState. It keeps its last value until the next update.
        /// </summary>
        private bool axisInputChanged = false;
        private Axis2DInteractionModule<ITouchButtonAxis2D> axis2DModule = new Axis2DInteractionModule<ITouchButtonAxis2D>();

        public UnityEngine.Vector2 Axis { get { return axis2DModule.Axis; } }
        public UnityEngine.Vector2 AxisDelta { get { return axis2DModule.AxisDelta; } }
        public bool AxisUp { get { return axis2DModule.AxisUp; } }
        public bool AxisLeft { get { return axis2DModule.AxisLeft; } }
        public bool AxisDown { get { return axis2DModule.AxisDown; } }
        public bool AxisRight { get { return axis2DModule.AxisRight; } }

        public TouchButtonAxis2DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings) : base(interactionId, inputService, callbackService, mappings)
        {
        }

        protected override void ProcessControllerInteractables(Dictionary<IController, ITouchButtonAxis2D> interactablesToCheck, Action<KeyValuePair<IController, ITouchButtonAxis2D>?> processCompletedCallback)
        {
            Action<KeyValuePair<IController, ITouchButtonAxis2D>?> axisProcessCompleted = (kvp) =>
            {
                // Whatever the module returns, not kvp itself, is what the caller's callback
                // receives. lastActiveControllerInteractable comes from the base class.
                processCompletedCallback(axis2DModule.UpdateAxis(interactablesToCheck, kvp, lastActiveControllerInteractable, out axisInputChanged));
            };

            base.ProcessControllerInteractables(interactablesToCheck, axisProcessCompleted);
        }

        protected override void ProcessNewState(KeyValuePair<IController, ITouchButtonAxis2D>? activeControllerInteractable)
        {
            // Base handling runs before the event, which then reports the module's current Axis
            // and AxisDelta.
            base.ProcessNewState(activeControllerInteractable);

            if (axisInputChanged)
            {
                AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
            }
        }
    }
}
