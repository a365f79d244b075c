using UnityEngine;

namespace Telrotra.Utils.Curves
{
    /// <summary>
    /// Data structure representing information about the closest point on a 3D curve.
    /// </summary>
	public struct CurveSearchDataset
	{
		//time on the global curve
		public float curveTime;
		public Vector3 curvePosition;
		//!! this is the square distance. Take care who uses which
		public float squareDistance;

		/// <summary>
		/// squareDistance must be passed in already squared. Compare it with squared thresholds, or
		/// take the root first.
		/// </summary>
		public CurveSearchDataset(float curveTime, Vector3 curvePosition, float squareDistance)
		{
			this.curveTime = curveTime;
			this.curvePosition = curvePosition;
			this.squareDistance = squareDistance;
		}
	}
}
