using UnityEngine;
using UnityEngine.EventSystems;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// Event data of a pointer that is not a screen position: a ray (a controller or gaze
	/// pointer) or a spot (a point with a reach, such as a tracked hand). The graphic raycaster of
	/// this namespace hits world-space UI with it.
	/// </summary>
	public class PointerInteractionEventData : PointerEventData
	{
		public enum PointerType
		{
			/// <summary>
			/// Neither a ray nor a spot: only the screen position counts.
			/// </summary>
			Screen,
			Ray,
			Spot
		}

		/// <summary>
		/// The tag of the pointer, which several pointers may share.
		/// </summary>
		public string Tag { get; set; }

		public PointerType Type { get; set; }

		/// <summary>
		/// World-space start of a ray, or centre of a spot.
		/// </summary>
		public Vector3 Origin { get; set; }

		/// <summary>
		/// World-space direction of a ray.
		/// </summary>
		public Vector3 Direction { get; set; }

		/// <summary>
		/// World-space reach of a spot.
		/// </summary>
		public float Radius { get; set; }

		public PointerInteractionEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}
}
