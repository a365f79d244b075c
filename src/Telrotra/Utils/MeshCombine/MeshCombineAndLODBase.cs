/*
 * Start runs Combine once. Combine walks every active MeshFilter below this object, itself
 * included, and groups the drawable ones by shared material in first-seen order. For each group,
 * Merge builds one mesh from the group's vertices and triangles, and the group's renderers are
 * then hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.MeshCombine
{
    /// <summary>
    /// On Start, merges the meshes rendered under this object into one mesh per material, shown
    /// by a new child "Combined (material)", and switches the source renderers off. Vertices are
    /// brought into this object's space, so the merged meshes sit where the sources were.
    /// </summary>
    public abstract class MeshCombineAndLODBase : MonoBehaviour
    {
        private const string COMBINED_PREFIX = "Combined";

        protected void Start()
        {
            Combine();
        }

        private void Combine()
        {
            Dictionary<Material, List<MeshFilter>> byMaterial = new Dictionary<Material, List<MeshFilter>>();
            List<Material> order = new List<Material>();

            foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
            {
                MeshRenderer meshRenderer = filter.GetComponent<MeshRenderer>();
                if (filter.sharedMesh == null || meshRenderer == null || !meshRenderer.enabled)
                {
                    continue;
                }

                Material material = meshRenderer.sharedMaterial;
                // A Dictionary key can't be null, so renderers without a material share a
                // placeholder key, which becomes no material again when the child's renderer is
                // set up.
                Material key = material != null ? material : NoMaterial;
                if (!byMaterial.TryGetValue(key, out List<MeshFilter> filters))
                {
                    byMaterial.Add(key, filters = new List<MeshFilter>());
                    // Keeps the order in which groups were first met, since the dictionary's
                    // enumeration order isn't guaranteed.
                    order.Add(key);
                }
                filters.Add(filter);
            }

            foreach (Material material in order)
            {
                List<MeshFilter> filters = byMaterial[material];
                GameObject combined = new GameObject(COMBINED_PREFIX + " (" + material.name + ")");
                // Passing false leaves the child at identity relative to this object, so vertices
                // in this object's space land where the sources were.
                combined.transform.SetParent(transform, false);
                combined.AddComponent<MeshFilter>().sharedMesh = Merge(filters);
                combined.AddComponent<MeshRenderer>().sharedMaterial = material == NoMaterial ? null : material;

                foreach (MeshFilter filter in filters)
                {
                    filter.GetComponent<MeshRenderer>().enabled = false;
                }
            }
        }

        private Mesh Merge(List<MeshFilter> filters)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();

            foreach (MeshFilter filter in filters)
            {
                // Shifts each source's indices past the vertices already added. If the first mesh
                // has 4 vertices, the second mesh's index 0 becomes 4.
                int offset = vertices.Count;
                foreach (Vector3 vertex in filter.sharedMesh.vertices)
                {
                    vertices.Add(transform.InverseTransformPoint(filter.transform.TransformPoint(vertex)));
                }
                foreach (int index in filter.sharedMesh.triangles)
                {
                    triangles.Add(index + offset);
                }
            }

            Mesh mesh = new Mesh { name = COMBINED_PREFIX };
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            // Normals are recomputed from the merged triangles, not copied from the sources.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Groups the renderers that have no material.
        /// </summary>
        private static Material noMaterial;
        /// <summary>
        /// Made on first use and shared by every instance. Its name gives the child "Combined
        /// (None)".
        /// </summary>
        private static Material NoMaterial => noMaterial != null ? noMaterial : (noMaterial = new Material((Shader)null) { name = "None" });
    }
}
