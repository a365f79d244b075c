/*
 * Declares a shake interactable that reports a Vector3 delta, float timing values, and flags for a
 * shake starting, in progress and ending.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public interface IShake : IInputInteractable {

		Vector3 ShakeDelta { get; }
		float ShakeDuration { get; }
		float ShakeStart { get; }

		bool IsShaking { get; }
		bool OnShakeStarted { get; }
		bool OnShakeEnded { get; }
	}
}
