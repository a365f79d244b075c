/*
 * Describes an interactable by byte ID, name and System.Type, which allows at most 256 distinct
 * IDs.
 */
using System;

namespace Telrotra.Utils.InputHandling {
	public interface IInputInteractableConfiguration {
		byte ID { get; }
		string Name { get; }
		Type Type { get; }
	}
}
