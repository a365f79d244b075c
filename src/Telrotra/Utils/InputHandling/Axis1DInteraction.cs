/*
 * Concrete one-axis interaction over IAxis1D interactables; it adds no behavior to
 * BaseAxis1DInteraction and only passes its constructor arguments through.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class Axis1DInteraction : BaseAxis1DInteraction<IAxis1D>, IAxis1DInteraction
    {
        public Axis1DInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings) : base(interactionId, inputService, callbackService, mappings)
        {
        }
    }
}
