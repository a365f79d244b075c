/*
 * Interactable contract for a two-dimensional axis and its delta, exposed as Vector2 values and
 * per-component floats.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IAxis2D : IInputInteractable {
		Vector2 Axis      { get; }
		Vector2 AxisDelta { get; }

		float AxisX     { get; }
		float AxisY     { get; }
		float AxisDeltaX { get; }
		float AxisDeltaY { get; }

		/// <summary>
		/// Four boolean direction flags sit alongside the continuous values.
		/// </summary>
		bool AxisUp    { get; }
		bool AxisLeft  { get; }
		bool AxisDown  { get; }
		bool AxisRight { get; }
	}
}
