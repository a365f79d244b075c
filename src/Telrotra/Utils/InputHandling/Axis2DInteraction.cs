/*
 * Concrete two-axis interaction over IAxis2D interactables; selection, change tracking and events
 * all come from BaseAxis2DInteraction, and its constructor only passes arguments through.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
    public class Axis2DInteraction : BaseAxis2DInteraction<IAxis2D>, IAxis2DInteraction
    {
        public Axis2DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings) : base(interactionId, inputService, callbackService, mappings)
        {
        }
    }
}
