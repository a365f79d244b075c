using UnityEngine;

namespace Telrotra.Utils.Attributes
{
    /// <summary>
    /// Marks a string or string[] field that holds scene names, so it is drawn as a scene picker.
    /// </summary>
    public class SceneAttribute : PropertyAttribute
    {
    }
}
