/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Telrotra.Utils.MeshCombine
{
    public class CombineRoot : MonoBehaviour
    {
        public CombineRoot()
        {
        }
    }
}
