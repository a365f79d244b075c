/*
 * Turns several kinds of box description into Debug.DrawLine segments: a 2D center, half-size and
 * angle; a 3D center, half-size and rotation; a BoxCollider2D; a BoxCollider; or eight explicit
 * corners. Each collider overload works out a world-space center and size from its transform and
 * passes half of that size to the matching center-based overload. The 3D center-based overload
 * computes the eight corners and hands them to the corner overload, which draws the twelve edges.
 * Nothing is cached, and every line lasts for the given duration in seconds.
 */
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.DebugDrawing
{
	/// <summary>
	/// Draws box shapes for debugging
	/// </summary>
	public static class DrawBox
	{
		/// <summary>
		/// Draws a 2d box
		/// </summary>
		public static void Draw(Vector2 center, Vector2 halfSize, float angle, Color color, float duration)
		{
			// The box lies in the XY plane, so it turns about the z axis by angle degrees. For
			// example, angle 90 with halfSize (2,1) maps the local corner (-2,-1) to (1,-2).
			var q = Quaternion.AngleAxis(angle, Vector3.forward);

			// Each corner is rotated about the origin before center is added, so the box turns
			// around its own center. The z produced by the rotation is dropped when the result is
			// stored back into a Vector2.
			Vector2 bottomLeft = q * new Vector2(-halfSize.x, -halfSize.y);
			bottomLeft += center;
			Vector2 bottomRight = q * new Vector2(halfSize.x, -halfSize.y);
			bottomRight += center;
			Vector2 topRight = q * new Vector2(halfSize.x, halfSize.y);
			topRight += center;
			Vector2 topLeft = q * new Vector2(-halfSize.x, halfSize.y);
			topLeft += center;

			// Four edges are drawn in perimeter order, each corner joining the next, which closes
			// the outline.
			Debug.DrawLine(bottomLeft, bottomRight, color, duration);
			Debug.DrawLine(bottomRight, topRight, color, duration);
			Debug.DrawLine(topRight, topLeft, color, duration);
			Debug.DrawLine(topLeft, bottomLeft, color, duration);
		}

		/// <summary>
		/// Draws a box
		/// </summary>
		public static void Draw(Vector3 center, Vector3 halfSize, Quaternion rotation, Color color, float duration)
		{
			// Each corner is one sign combination of the half extents. It is rotated in local
			// space and then offset by center, so rotation pivots on the box center.
			var bottomLeftBackCorner = center + rotation * new Vector3(-halfSize.x, -halfSize.y, -halfSize.z);
			var bottomRightBackCorner = center + rotation * new Vector3(+halfSize.x, -halfSize.y, -halfSize.z);
			var bottomLeftFrontCorner = center + rotation * new Vector3(-halfSize.x, -halfSize.y, +halfSize.z);
			var bottomRightFrontCorner = center + rotation * new Vector3(+halfSize.x, -halfSize.y, +halfSize.z);
			var topRightFrontCorner = center + rotation * new Vector3(+halfSize.x, +halfSize.y, +halfSize.z);
			var topRightBackCorner = center + rotation * new Vector3(+halfSize.x, +halfSize.y, -halfSize.z);
			var topLeftFrontCorner = center + rotation * new Vector3(-halfSize.x, +halfSize.y, +halfSize.z);
			var topLeftBackCorner = center + rotation * new Vector3(-halfSize.x, +halfSize.y, -halfSize.z);

			// Corners are passed in the corner overload's parameter order, and that overload draws
			// the edges from them.
			Draw(bottomLeftBackCorner, bottomRightBackCorner,
				bottomLeftFrontCorner, bottomRightFrontCorner,
				topRightFrontCorner, topRightBackCorner,
				topLeftFrontCorner, topLeftBackCorner,
				color, duration);
			
		}

		/// <summary>
		/// Draws a box
		/// </summary>
		public static void Draw(BoxCollider2D collider, Color color, float duration)
		{
			// The offset is scaled by the object's localScale, rotated by the transform, and then
			// added to its position. Only the object's own localScale is applied, so scale
			// inherited from parents is not included.
			Vector2 center = collider.transform.rotation * Vector3.Scale (collider.offset, collider.transform.localScale.ToVector2()) + collider.transform.position;
			// Only x and y of localScale matter here, because the result is a Vector2.
			Vector2 size = Vector2.Scale(collider.size, collider.transform.localScale);

			// Only the z Euler angle is passed on, so the 2D box follows the object's rotation
			// about z and ignores rotation about other axes.
			DrawBox.Draw(center, size * 0.5f, collider.transform.rotation.eulerAngles.z, color, duration);
		}

		/// <summary>
		/// Draws a box
		/// </summary>
		public static void Draw(BoxCollider collider, Color color, float duration)
		{
			// This does the same as the 2D collider case but uses collider.center and all three
			// scale components.
			var center = collider.transform.rotation * Vector3.Scale (collider.center, collider.transform.localScale) + collider.transform.position;
			Vector3 size = Vector3.Scale(collider.size, collider.transform.localScale);

			// The full rotation quaternion is passed, so the drawn box matches the transform's
			// orientation on every axis.
			DrawBox.Draw(center, size * 0.5f, collider.transform.rotation, color, duration);
		}

		/// <summary>
		/// Draws a box given the 8 corners of the box
		/// </summary>
		public static void Draw(
			Vector3 bottomLeftBackCorner, Vector3 bottomRightBackCorner,
			Vector3 bottomLeftFrontCorner, Vector3 bottomRightFrontCorner,
			Vector3 topRightFrontCorner, Vector3 topRightBackCorner,
			Vector3 topLeftFrontCorner, Vector3 topLeftBackCorner,
			Color color, float duration)
		{
			// back square
			Debug.DrawLine(bottomLeftBackCorner, bottomRightBackCorner, color, duration);
			// These finish the back face, the square that joins every corner with negative local
			// z.
			Debug.DrawLine(bottomRightBackCorner, topRightBackCorner, color, duration);
			Debug.DrawLine(topRightBackCorner, topLeftBackCorner, color, duration);
			Debug.DrawLine(topLeftBackCorner, bottomLeftBackCorner, color, duration);

			//Front to back lines
			Debug.DrawLine(bottomRightBackCorner, bottomRightFrontCorner, color, duration);
			// Together with the neighbouring calls, these draw the four front-face edges and the
			// four edges joining back to front. That makes twelve edges in total, and each is
			// drawn once.
			Debug.DrawLine(bottomRightFrontCorner, topRightFrontCorner, color, duration);
			Debug.DrawLine(topRightFrontCorner, topRightBackCorner, color, duration);
			Debug.DrawLine(topRightFrontCorner, topLeftFrontCorner, color, duration);
			Debug.DrawLine(topLeftFrontCorner, bottomLeftFrontCorner, color, duration);
			Debug.DrawLine(bottomLeftFrontCorner, bottomRightFrontCorner, color, duration);
			Debug.DrawLine(bottomLeftBackCorner, bottomLeftFrontCorner, color, duration);
			Debug.DrawLine(topLeftFrontCorner, topLeftBackCorner, color, duration);
		}
	}
}
