/*
 * Adds a ray origin and direction to the pointer contract.
 */
using UnityEngine;

namespace Telrotra.Utils.Pointer {

    public interface IPointerRay : IPointer {
        Vector3 Origin { get; }
        Vector3 Direction { get; }
    }
}
