using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Raised when the axis changed; axisDelta is the change since the previous frame.
	/// </summary>
	public delegate void Axis2DChangedHandler(IAxis2DInteraction interaction, Vector2 axis, Vector2 axisDelta);
}
