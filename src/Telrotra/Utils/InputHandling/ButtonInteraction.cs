/*
 * A plain button interaction: it uses the base press tracking for IButton interactables and adds
 * nothing.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
	public class ButtonInteraction : BaseButtonInteraction<IButton>
	{
		public ButtonInteraction(string interactionId, InputService inputService, UnityCallbackService callbackService, List<KeyValuePair<Type, byte>> mappings) 
			: base(interactionId, inputService, callbackService, mappings) { }
	}
}
