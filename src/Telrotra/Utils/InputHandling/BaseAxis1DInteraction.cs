/*
 * Exposes one float axis chosen from several controllers' IAxis1D interactables. Each processing
 * pass hands them to an Axis1DInteractionModule, which picks an active pair and updates its stored
 * value and delta; that pair goes to the base's completion callback. axisInputChanged holds
 * whether that pass changed anything, and ProcessNewState reads it to decide whether to raise
 * AxisChangedEvent.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public abstract class BaseAxis1DInteraction<T> : BaseInputInteraction<T>, IAxis1DInteraction
        where T : IAxis1D
    {
        #region IAxis1D Implementation
        public event Axis1DChangedHandler AxisChangedEvent;

        public float Axis { get { return axis1DModule.Axis; } }

        public float AxisDelta { get { return axis1DModule.AxisDelta; } }
        #endregion

        #region Fields
        private Axis1DInteractionModule<T> axis1DModule = new Axis1DInteractionModule<T>();
        private bool axisInputChanged;
        #endregion

        #region Constructor
        public BaseAxis1DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings)
            : base(interactionId, inputService, callbackService, mappings)
        {
        }
        #endregion

        #region BaseInputInteraction Overrides
        protected override void ProcessControllerInteractables(Dictionary<IController, T> interactablesToCheck, Action<KeyValuePair<IController, T>?> processCompletedCallback)
        {
            // Passing null as the active pair makes the module choose again on every pass;
            // lastActiveControllerInteractable is kept only while it still has a delta or a
            // nonzero value.
            processCompletedCallback(axis1DModule.UpdateAxis(interactablesToCheck, null, lastActiveControllerInteractable, out axisInputChanged));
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
