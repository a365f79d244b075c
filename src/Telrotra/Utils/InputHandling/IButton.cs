/*
 * Interactable contract for a button, exposing down and up states, down and up flags, and press
 * start and duration.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IButton : IInputInteractable {
		float ButtonDownDuration { get; }
		float ButtonDownStart    { get; }

		bool IsButtonDown { get; }
		bool IsButtonUp   { get; }
		bool OnButtonDown { get; }
		bool OnButtonUp   { get; }
	}
}
