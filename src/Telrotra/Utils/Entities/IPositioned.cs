using UnityEngine;

namespace Telrotra.Utils.Entities
{
    /// <summary>
    /// Anything with a position in the world.
    /// </summary>
    public interface IPositioned
    {
        Vector3 Position { get; }
    }
}
