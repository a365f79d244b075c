/*
 * Builds a tube mesh around a polyline. SetPoints stores the points with a short extension at each
 * end and marks the mesh as changed. LateUpdate then rebuilds the mesh once, placing a ring of
 * edges vertices around each point and joining neighbouring rings with quads. The renderer is
 * hidden while fewer than two points are stored. Start must run before LateUpdate or SetColor,
 * because it caches the renderer and mesh filter and applies the serialized material.
 */
using UnityEngine;

namespace Telrotra.Utils.VR
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]

    public class TubeRenderer : MonoBehaviour
    {
        [SerializeField] 
        private Vector3[] vertices;
        [SerializeField] 
        private Material material;
        [SerializeField] 
        private int edges = 8;
        [SerializeField] 
        private float tubeRadius = 0.05f;
        [SerializeField]
        private Color tubeColor = Color.red;
        private Renderer rend;
        private MeshFilter meshFilter;
        private bool changed = true;


        void Start() //since they are private and serialized they will get set in the inspector
        {
            GetComponent<MeshRenderer>().material = material;
            rend = GetComponent<Renderer>();
            meshFilter = GetComponent<MeshFilter>();
        }

        void LateUpdate()
        {
            if (vertices == null || vertices.Length <= 1)
            {
                rend.enabled = false;
                return;
            }
            rend.enabled = true;

            // changed starts true, so serialized vertices are built on the first frame. After
            // that, only SetPoints triggers a rebuild.
            if (changed)
            {
                Vector3[] newVertices = new Vector3[vertices.Length * edges];
                Vector2[] newUVs = new Vector2[vertices.Length * edges];
                Color[] newColors = new Color[vertices.Length * edges];
                // Six indices per vertex leave room for two triangles per ring edge. The slots for
                // ring 0 are never written and stay 0, so they draw nothing.
                int[] newTriangles = new int[vertices.Length * edges * 6];

                int[] previousRingIndices = new int[edges];
                int[] currentRingIndices = new int[edges];

                for (int i = 0; i < vertices.Length; i++)
                {
                    // Adding the incoming and outgoing segments tilts an interior ring halfway
                    // between them. An end ring follows its single segment.
                    Vector3 segmentDir = Vector3.zero;
                    if (i < vertices.Length - 1)
                    {
                        segmentDir += vertices[i + 1] - vertices[i];
                    }
                    if (i > 0)
                    {
                        segmentDir += vertices[i] - vertices[i - 1];
                    }

                    segmentDir.Normalize();

                    Vector3 baseRingDir = new Vector3(0, 0, 0);
                    Vector3 baseRingNormal = segmentDir;
                    // The ring's start direction is perpendicular to the tube. When the tube runs
                    // along world up the cross product vanishes, so world right is used instead.
                    Vector3 perpNormal = Vector3.Cross(baseRingNormal, Vector3.up);
                    if (perpNormal.magnitude < Vector3.kEpsilon)
                    {
                        perpNormal = Vector3.Cross(baseRingNormal, Vector3.right);
                    }

                    baseRingDir = perpNormal.normalized;

                    for (int j = 0; j < edges; j++)
                    {
                        int index = i * edges + j;
                        // Vertex j sits at j/edges*360 degrees around the segment direction; with
                        // 8 edges that is one vertex every 45 degrees.
                        Vector3 currentBaseDir = Quaternion.AngleAxis(((float)j) / edges * 360.0f, baseRingNormal) * baseRingDir;
                        // The points are in world space, and InverseTransformPoint converts each
                        // ring vertex into the object's local space for the mesh.
                        newVertices[index] = transform.InverseTransformPoint(vertices[i] + currentBaseDir.normalized * tubeRadius);
                        newUVs[index] = new Vector2((1.0f - j) / (edges), (1.0f - i) / vertices.Length);
                        newColors[index] = tubeColor;
                        // Shifting the current indices into previousRingIndices keeps the last
                        // ring available for stitching to this one.
                        previousRingIndices[j] = currentRingIndices[j];
                        currentRingIndices[j] = i * edges + j;
                    }

                    if (i > 0)
                    {
                        for (int j = 0; j < edges; j++)
                        {
                            // Ring i fills the triangle slots of its own vertices. Each quad joins
                            // vertices j and j+1 of the previous ring to the same pair on this
                            // ring, and the modulo wraps the last edge back to 0 to close the
                            // tube.
                            int idx = (i * edges + j) * 6;
                            newTriangles[idx] = previousRingIndices[j];
                            newTriangles[idx + 1] = previousRingIndices[(j + 1) % edges];
                            newTriangles[idx + 2] = currentRingIndices[j];
                            newTriangles[idx + 3] = newTriangles[idx + 2];
                            newTriangles[idx + 4] = newTriangles[idx + 1];
                            newTriangles[idx + 5] = currentRingIndices[(j + 1) % edges];
                        }
                    }
                }

                Mesh mesh = meshFilter.mesh;
                if (!mesh)
                {
                    mesh = new Mesh();
                }
                else if (mesh.vertexCount != newVertices.Length)
                {
                    // Clearing first when the vertex count changes stops the old triangles from
                    // referring to vertices that no longer exist while the new arrays are
                    // assigned.
                    mesh.Clear();
                }
                mesh.vertices = newVertices;
                mesh.triangles = newTriangles;
                mesh.RecalculateNormals();
                mesh.uv = newUVs;
                changed = false;
            }
        }

        /// <summary>
        /// The material is applied only in Start, so this has an effect only if it is called before
        /// Start runs.
        /// </summary>
        public void Initialize(Material material)
        {
            this.material = material;
        }

        public void SetPoints(Vector3[] points)
        {
            // Fewer than two points empty the array, so LateUpdate hides the renderer.
            if (points.Length < 2)
            {
                //Otherwise it throws an error when we lower it to 1
                vertices = new Vector3[0];
                return;
            }
            vertices = new Vector3[points.Length + 2];
            // Each end gets one extra point, 1% of the end segment's length beyond it, in the
            // segment's direction. Example: points (0,0,0) and (1,0,0) are stored as (-0.01,0,0),
            // (0,0,0), (1,0,0) and (1.01,0,0).
            Vector3 first = (points[0] - points[1]) * 0.01f; //idea is for LookAtConstraint to work on this mesh
            vertices[0] = first + points[0];
            Vector3 last = (points[points.Length - 1] - points[points.Length - 2]) * 0.01f;
            vertices[vertices.Length - 1] = last + points[points.Length - 1];
            for (int i = 0; i < points.Length; i++)
            {
                vertices[i + 1] = points[i];
            }
            changed = true;
        }

        public void SetColor(string nameID, Color col)
        {
            // In Unity, reading rend.material gives this renderer its own material instance, so
            // other objects using the material are unaffected.
            rend.material.SetColor(nameID, col);
        }
    }
}
