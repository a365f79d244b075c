/*
 * Subclass of MeshCombineAndLODBase that adds no members of its own.
 */
namespace Telrotra.Utils.MeshCombine
{
    public class PrefabMeshCombineAndLOD : MeshCombineAndLODBase
    {
        public PrefabMeshCombineAndLOD()
        {
        }
    }
}
