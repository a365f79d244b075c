/*
 * Draws the tangent frame of every vertex of each mesh under this object as three coloured rays:
 * red bitangent, green normal and blue tangent, each scaled by the inherited scale value.
 */
using UnityEngine;

namespace Telrotra.UtilsEditor.DebugDrawing
{
    public class MeshGizmos : GizmosComponent
    {
        protected override void DrawGizmos()
        {
            foreach (MeshFilter meshFilter in GetComponentsInChildren<MeshFilter>())
            {
                var mesh = meshFilter.sharedMesh;

                if (mesh == null)
                {
                    continue;
                }

                // The mesh arrays are fetched once per mesh because each of these property reads
                // returns a new copy.
                Vector3[] vertices = mesh.vertices;
                Vector3[] normals = mesh.normals;
                Vector4[] tangents = mesh.tangents;

                Transform transform = meshFilter.transform;

                for(var i =0; i < mesh.vertexCount; i++)
                {
                    Vector3 pos = transform.TransformPoint(vertices[i]);
                    Vector3 normal = normals[i];
                    // Converting to Vector3 drops w, and multiplying by its sign flips the tangent
                    // when w is negative; a w of zero counts as positive because Mathf.Sign
                    // returns 1 for zero.
                    Vector3 tangent = tangents[i] * Mathf.Sign(tangents[i].w);
                    Vector3 bitangent = Vector3.Cross(tangent, normal).normalized;

                    Gizmos.color = Color.red;
                    Gizmos.DrawRay(pos, transform.TransformDirection(bitangent) * scale);

                    Gizmos.color = Color.green;
                    Gizmos.DrawRay(pos, transform.TransformDirection(normal) * scale);

                    Gizmos.color = Color.blue;
                    Gizmos.DrawRay(pos, transform.TransformDirection(tangent) * scale);
                }
            }
        }
    }
}
