using UnityEngine;

namespace Telrotra.Utils.Attributes
{
    /// <summary>
    /// Marks an int field that holds a NavMesh area mask, so it is drawn as a mask of the
    /// NavMesh areas.
    /// </summary>
    public class NavMeshAgentAreaMaskDropdownAttribute : PropertyAttribute
    {
    }
}
