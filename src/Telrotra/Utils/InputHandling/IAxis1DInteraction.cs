/*
 * Interaction contract exposing one float axis, its delta and an Axis1DChangedHandler event.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IAxis1DInteraction : IInputInteraction {
		event Axis1DChangedHandler AxisChangedEvent;
		
		float      Axis      { get; }
		float      AxisDelta { get; }
	}
}
