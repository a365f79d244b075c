using UnityEngine;

namespace Telrotra.Utils.Pointer {

	/// <summary>
	/// What a pointer points at: the object it hits, where, and how far from the pointer.
	/// </summary>
	public class PointerHit {

		public GameObject GameObject { get; }
		public Vector3 Point { get; }
		public float Distance { get; }

		public PointerHit(GameObject gameObject, Vector3 point, float distance) {
			GameObject = gameObject;
			Point = point;
			Distance = distance;
		}
	}
}
