/*
 * Draws a wire outline of the world-space bounds of the Collider on this GameObject, using the
 * base component's gizmo colour handling.
 */
using UnityEngine;

using Telrotra.Utils.Attributes;

namespace Telrotra.UtilsEditor.DebugDrawing {
    public class BoundsGizmos : GizmosComponent {
        // NOTE...          https://forum.unity.com/threads/how-to-draw-wire-cube-around-collider-bounds.694291/#post-4755774
        protected override void DrawGizmos() {
            GizmosUtils.DrawBounds(GetComponent<Collider>().bounds);
        }
    }
}
