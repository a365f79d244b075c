using System;
using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// Draws one colour over everything the cameras render, for full-screen fades. Dispose stops
	/// the drawing for good.
	/// </summary>
	public interface ICameraColorRenderer : IDisposable
	{
		/// <summary>
		/// Starts drawing the colour, or changes the colour being drawn.
		/// </summary>
		void SetColor(Color color);

		/// <summary>
		/// Stops drawing until the next SetColor.
		/// </summary>
		void Clear();
	}
}
