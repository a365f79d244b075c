using UnityEngine;

namespace Telrotra.Utils.DebugDrawing
{
	/// <summary>
	/// draws a cross symbol (+) for debugging
	/// </summary>
	public static class DrawPoint
	{
		/// <summary>
		/// draws a point in the scene
		/// </summary>
		/// <param name="point">point in world coordinates to draw</param>
		/// <param name="size">distance from center of cross to its edges</param>
		/// <param name="color">color of cross symbol</param>
		/// <param name="duration">time to display when looking in Scene tab</param>
		public static void Draw(Vector3 point, float size, Color color, float duration, bool depthTest = true)
		{
			// The cross uses world axes only, giving three segments each 2·size long whatever the
			// caller's orientation.
			var points = new Vector3[]
			{
				point + (Vector3.up * size),
				point + (Vector3.down * size),
				point + (Vector3.left * size),
				point + (Vector3.right * size),
				point + (Vector3.forward * size),
				point + (Vector3.back * size),
			};

			// With depthTest false, the lines stay visible through scene geometry.
			Debug.DrawLine(points[0], points[1], color, duration, depthTest); //vert
			Debug.DrawLine(points[2], points[3], color, duration, depthTest); //horizontal
			Debug.DrawLine(points[4], points[5], color, duration, depthTest); //z axis
		}
	}
}
