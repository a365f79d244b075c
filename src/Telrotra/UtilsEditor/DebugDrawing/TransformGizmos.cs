/*
 * Draws this object's local x, y and z axes as red, green and blue rays of length scale, tinted by
 * the current gizmo colour.
 */
using UnityEngine;

namespace Telrotra.UtilsEditor.DebugDrawing
{
    public class TransformGizmos : GizmosComponent
    {
        protected override void DrawGizmos()
        {
            Color color = Gizmos.color;
            // With this matrix the rays are drawn in local space, so they follow the object's
            // position, rotation and scale.
            Gizmos.matrix = transform.localToWorldMatrix;

            Gizmos.color = color * Color.red;
            Gizmos.DrawRay(Vector3.zero, Vector3.right * scale);

            Gizmos.color = color * Color.green;
            Gizmos.DrawRay(Vector3.zero, Vector3.up * scale);

            Gizmos.color = color * Color.blue;
            Gizmos.DrawRay(Vector3.zero, Vector3.forward * scale);

            Gizmos.color = color;
        }
    }
}
