using UnityEngine;

namespace Telrotra.Utils.InputHandling {

	/// <summary>
	/// Represents a fully tracked controller in 3d environment, such as DK1+, Vive or Oculus
	/// </summary>
	public interface ITrackedController : IController {

		/// <summary>
		/// Position and rotation are local, relative to the tracking space, not world coordinates.
		/// </summary>
		Vector3 LocalPosition { get; }
		Quaternion LocalRotation { get; }
		Vector3 AngularAcceleration { get; }
		Vector3 Acceleration { get; }
		Vector3 LocalSpaceAcceleration { get; }
		Vector3 AngularVelocity { get; }
		Vector3 Velocity { get; }

		bool IsTracked { get; }
		/// <summary>
		/// Out of range and not tracked are reported separately.
		/// </summary>
		bool IsOutOfRange { get; }
	}
}
