/*
 * Adds a spot origin and radius to the pointer contract.
 */
using UnityEngine;

namespace Telrotra.Utils.Pointer {

	public interface IPointerSpot : IPointer {
		
		Vector3 Origin { get; }
		float Radius { get; }
	}
}
