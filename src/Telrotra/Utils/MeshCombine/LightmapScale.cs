/*
 * Component holding one lightmap scale factor, defaulting to 1.
 */
using UnityEngine;

namespace Telrotra.Utils.MeshCombine
{
    public class LightmapScale : MonoBehaviour
    {
        public float lightmapScale = 1f;

        public LightmapScale()
        {
        }
    }
}
