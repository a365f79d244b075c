/*
 * Interaction contract for a two-dimensional axis, offering a Vector2 value and delta, four
 * direction flags and an Axis2DChangedHandler event.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IAxis2DInteraction : IInputInteraction {
		event Axis2DChangedHandler AxisChangedEvent;
		
		Vector2 Axis      { get; }
		Vector2 AxisDelta { get; }

		bool AxisUp    { get; }
		bool AxisLeft  { get; }
		bool AxisDown  { get; }
		bool AxisRight { get; }
	}
}
