/*
 * Interactable contract exposing a single float axis value and its delta.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IAxis1D : IInputInteractable {
		float Axis      { get; }
		float AxisDelta { get; }
	}
}
