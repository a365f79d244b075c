using UnityEngine;

namespace Telrotra.Utils.Attributes
{
    /// <summary>
    /// Marks an int field that holds a NavMesh agent type ID, so it is drawn as a list of the
    /// agent types.
    /// </summary>
    public class NavMeshAgentTypeDropdownAttribute : PropertyAttribute
    {
    }
}
