using UnityEngine;

namespace Telrotra.Utils.DebugDrawing
{
	/// <summary>
	/// Draws a plane shape for debugging
	/// </summary>
	public static class DrawPlane
	{

		/// <summary>
		/// Draws a plane shape for debugging
		/// </summary>
		/// <param name="plane">plane to draw</param>
		/// <param name="size">distance from center-line of plane to its edges</param>
		/// <param name="worldPosition">world position of plane</param>
		/// <param name="color">color of plane lines</param>
		/// <param name="normalColor">color of normal line</param>
		/// <param name="duration">time to render plane</param>
		public static void Draw(Plane plane, float size, Vector3 worldPosition, Color color, Color normalColor, float duration)
		{
			// Crossing the normal with a parallel axis would give a zero vector. So when the
			// normal lies along forward or back, up is used as the reference instead.
			Vector3 perpindicularOffset = 
				(plane.normal.normalized == Vector3.forward || plane.normal.normalized == Vector3.back)
				? Vector3.Cross(plane.normal, Vector3.up).normalized * size
				: Vector3.Cross(plane.normal, Vector3.forward).normalized * size;

			// The square is turned 45° about the normal. A, B and C, D are opposite corners, size
			// away from worldPosition.
			perpindicularOffset = Quaternion.AngleAxis(45F, plane.normal) * perpindicularOffset;

			Vector3 pointA = worldPosition + perpindicularOffset; //left
			Vector3 pointB = worldPosition - perpindicularOffset; //right
			perpindicularOffset = Quaternion.AngleAxis(90F, plane.normal) * perpindicularOffset;

			Vector3 pointC = worldPosition + perpindicularOffset; //top
			Vector3 pointD = worldPosition - perpindicularOffset; //bottom


			//draw lines draw x and y plane slices
			Debug.DrawLine(pointA, pointB, color, duration);
			Debug.DrawLine(pointC, pointD, color, duration);
			Debug.DrawLine(pointA, pointC, color, duration);
			Debug.DrawLine(pointC, pointB, color, duration);
			Debug.DrawLine(pointB, pointD, color, duration);
			Debug.DrawLine(pointD, pointA, color, duration);

			// The ray's length is the normal's own length, since it is not normalized here.
			Debug.DrawRay(worldPosition, plane.normal, normalColor, duration);
		}
	}
}
