/*
 * Narrows the shared touch-button interaction to plain ITouchButton interactables and adds
 * nothing. Its protected constructor means only subclasses can create instances.
 */
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
    public class TouchButtonInteraction : BaseTouchButtonInteraction<ITouchButton>
    {
        protected TouchButtonInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<System.Type, byte>> mappings) : base(interactionId, inputService, callbackService, mappings)
        {
        }
    }
}
