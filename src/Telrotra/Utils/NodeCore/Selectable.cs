using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
    /// <summary>
    /// A selectable element of the node diagram, identified by <see cref="Identifier"/>
    /// and placed at <see cref="Position"/>.
    /// </summary>
    public abstract class Selectable
    {
        /// <summary>
        /// Identifier of the underlying data.
        /// </summary>
        public abstract string Identifier { get; }

        /// <summary>
        /// Location on the diagram, not for gameplay.
        /// </summary>
        public abstract Vector2 Position { get; }
    }
}
