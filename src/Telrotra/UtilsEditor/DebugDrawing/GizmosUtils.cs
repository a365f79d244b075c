using UnityEngine;

namespace Telrotra.UtilsEditor.DebugDrawing {
    /// <summary>
    /// Gizmo drawing shortcuts for GizmosComponents, in the current Gizmos.color and
    /// Gizmos.matrix.
    /// </summary>
    public static class GizmosUtils {
        /// <summary>
        /// The twelve edges of the box, in world space.
        /// </summary>
        public static void DrawBounds(Bounds bounds) {
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }
    }
}
