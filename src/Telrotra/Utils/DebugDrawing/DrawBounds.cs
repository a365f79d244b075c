/*
 * Draws the twelve edges of an axis-aligned bounding box as debug lines, with the same color and
 * duration for every edge.
 */
using UnityEngine;

namespace Telrotra.Utils.DebugDrawing
{
    public static class DrawBounds 
    {
        public static void Draw(Bounds bound, Color color, float duration) 
        {
            // Each corner is center plus or minus extents on each axis; p1 to p4 lie on the bottom
            // face and p5 to p8 on the top face. For center (0,0,0) and extents (1,2,3), p1 is
            // (-1,-2,-3) and p5 is (1,2,3).
            Vector3 p1 = bound.center + new Vector3(-bound.extents.x, -bound.extents.y, -bound.extents.z);
            Vector3 p2 = bound.center + new Vector3( bound.extents.x, -bound.extents.y, -bound.extents.z);
            Vector3 p3 = bound.center + new Vector3(-bound.extents.x, -bound.extents.y,  bound.extents.z);
            Vector3 p4 = bound.center + new Vector3( bound.extents.x, -bound.extents.y,  bound.extents.z);
            Vector3 p5 = bound.center + new Vector3( bound.extents.x,  bound.extents.y,  bound.extents.z);
            Vector3 p6 = bound.center + new Vector3( bound.extents.x,  bound.extents.y, -bound.extents.z);
            Vector3 p7 = bound.center + new Vector3(-bound.extents.x,  bound.extents.y,  bound.extents.z);
            Vector3 p8 = bound.center + new Vector3(-bound.extents.x,  bound.extents.y, -bound.extents.z);

            // The four edges of the negative z face: p1, p2, p6, p8.
            Debug.DrawLine(p1, p2, color, duration);
            Debug.DrawLine(p2, p6, color, duration);
            Debug.DrawLine(p6, p8, color, duration);
            Debug.DrawLine(p8, p1, color, duration);

            // The remaining three edges of the positive x face, whose fourth edge p2 to p6 is
            // already drawn.
            Debug.DrawLine(p2, p4, color, duration);
            Debug.DrawLine(p4, p5, color, duration);
            Debug.DrawLine(p5, p6, color, duration);

            // Three edges of the positive z face, which shares the edge p4 to p5 with the positive
            // x face.
            Debug.DrawLine(p5, p7, color, duration);
            Debug.DrawLine(p7, p3, color, duration);
            Debug.DrawLine(p3, p4, color, duration);

            // The last two edges, along z at negative x, join the two z faces.
            Debug.DrawLine(p1, p3, color, duration);
            Debug.DrawLine(p7, p8, color, duration);
        }
    }
}
