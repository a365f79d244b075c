/*
 * Caps the speed of a non-kinematic Rigidbody on every physics step, counting only the selected
 * axes, measured in world space or in the object's own space.
 */
using UnityEngine;

namespace Telrotra.Utils.Misc
{
	public class RigidbodySpeedLimiter : MonoBehaviour
	{
		public bool clampX = true;
		public bool clampY = true;
		public bool clampZ = true;
		public float maxSpeed;
		public Space space;

		protected void FixedUpdate()
		{
			Rigidbody rigidbody = GetComponent<Rigidbody>();
			if (rigidbody != null && !rigidbody.isKinematic)
			{
				Vector3 localVelocity = rigidbody.velocity;
				Vector3 clampedVelocity = Vector3.zero;
				if (space == Space.Self)
				{
					localVelocity = transform.InverseTransformDirection(localVelocity);
				}
				if (clampX)
				{
					clampedVelocity.x = localVelocity.x;
				}
				if (clampY)
				{
					clampedVelocity.y = localVelocity.y;
				}
				if (clampZ)
				{
					clampedVelocity.z = localVelocity.z;
				}
				// Only the flagged axes count toward the limit, and unflagged ones are restored
				// unchanged afterwards. With maxSpeed 5 and velocity (6,8,10), clamping X and Y
				// only, (6,8,0) of length 10 is scaled to (3,4,0), then Z returns: (3,4,10).
				clampedVelocity = Vector3.ClampMagnitude(clampedVelocity, maxSpeed);
				if (!clampX)
				{
					clampedVelocity.x = localVelocity.x;
				}
				if (!clampY)
				{
					clampedVelocity.y = localVelocity.y;
				}
				if (!clampZ)
				{
					clampedVelocity.z = localVelocity.z;
				}
				if (space == Space.Self)
				{
					clampedVelocity = transform.TransformDirection(clampedVelocity);
				}
				rigidbody.velocity = clampedVelocity;
			}
		}
	}
}
