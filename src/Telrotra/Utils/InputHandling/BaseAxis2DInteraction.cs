/*
 * Exposes one Vector2 axis chosen from several controllers' IAxis2D interactables, and delegates
 * selection and value tracking to an Axis2DInteractionModule. Each pass forwards the chosen pair
 * to the base's completion callback. axisInputChanged carries that pass's change result to
 * ProcessNewState, which raises AxisChangedEvent after the base state handling.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public abstract class BaseAxis2DInteraction<T> : BaseInputInteraction<T>, IAxis2DInteraction
        where T : IAxis2D
    {
        #region IAxis2DInteraction Implementation
        public event Axis2DChangedHandler AxisChangedEvent;

        #region IAxis2D Implementation
        public Vector2 Axis { get { return axis2DModule.Axis; } }

        public Vector2 AxisDelta { get { return axis2DModule.AxisDelta; } }

        /// <summary>
        /// The direction flags test the module's stored axis against 0.5 per component; for example
        /// an axis of (0.3, -0.6) makes AxisDown true and the other three false.
        /// </summary>
        public bool AxisUp { get { return axis2DModule.AxisUp; } }

        public bool AxisLeft { get { return axis2DModule.AxisLeft; } }

        public bool AxisDown { get { return axis2DModule.AxisDown; } }

        public bool AxisRight { get { return axis2DModule.AxisRight; } }
        #endregion
        #endregion

        #region Fields
        private Axis2DInteractionModule<T> axis2DModule = new Axis2DInteractionModule<T>();
        private bool axisInputChanged;
        #endregion

        #region Constructor
        public BaseAxis2DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
            : base(interactionId, inputService, callbackService, mappings)
        {
        }
        #endregion

        #region BaseInputInteraction Overrides
        protected override void ProcessControllerInteractables(Dictionary<IController, T> interactablesToCheck, Action<KeyValuePair<IController, T>?> processCompletedCallback)
        {
            // The null active pair forces a fresh choice on each pass; the last active pair is
            // kept only if it still has a delta or a nonzero value.
            processCompletedCallback(axis2DModule.UpdateAxis(interactablesToCheck, null, lastActiveControllerInteractable, out axisInputChanged));
        }

        protected override void ProcessNewState(KeyValuePair<IController, T>? activeControllerInteractable)
        {
            base.ProcessNewState(activeControllerInteractable);
            if (axisInputChanged)
            {
                AxisChangedEvent?.Invoke(this, Axis, AxisDelta);
            }
        }
        #endregion
    }
}
