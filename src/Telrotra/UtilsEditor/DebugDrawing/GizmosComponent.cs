using UnityEngine;

using Telrotra.Utils.Attributes;

namespace Telrotra.UtilsEditor.DebugDrawing {
    /// <summary>
    /// Component that lets you do custom Gizmos from within code and not
    /// OnDrawGizmos()...
    /// </summary>
    public abstract class GizmosComponent : MonoBehaviour {
        [SerializeField] protected Color color = Color.white;
        [SerializeField] protected float scale = 1f;
        [SerializeField] protected bool lockGizmos = false;



        /// <summary>
        /// Gather/update function so you may perform gizmos...
        /// </summary>
        protected abstract void DrawGizmos();

        /// <summary>
        /// When unlocked, gizmos draw only while the object is selected.
        /// </summary>
        protected void OnDrawGizmosSelected() {
            if (!this.lockGizmos)
                DoGizmos();
        }

        /// <summary>
        /// When locked, gizmos draw at all times.
        /// </summary>
        protected void OnDrawGizmos() {
            if (this.lockGizmos)
                DoGizmos();
        }

        // Do gizmos and restore previous color
        private void DoGizmos() {
            Color orig = Gizmos.color;
            // Multiplies with the current colour rather than replacing it. White (1,1,1,1) times
            // red gives red.
            Gizmos.color *= this.color;
            
            DrawGizmos();

            // Restores the colour so later gizmo drawing is not tinted.
            Gizmos.color = orig;
        }
    }
}
