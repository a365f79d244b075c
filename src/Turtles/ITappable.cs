/*
 * Receives a tap with the tapped world point and its collider.
 */
using UnityEngine;

namespace Turtles {
    public interface ITappable {
        void Tap(Vector3 tappedPoint, Collider collider);
    }
}
