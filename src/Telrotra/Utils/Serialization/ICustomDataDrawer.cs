using System.Collections.Generic;

namespace Telrotra.Utils.Serialization
{
    /// <summary>
    /// Interface for drawers used by the DataBrowserWindow.
    /// </summary>
    public interface ICustomDataDrawer {

        /// <summary>
        /// Tags choose which data entries this drawer handles.
        /// </summary>
        IEnumerable<string> Tags { get; }

        /// <summary>
        /// True means the drawer drew the entry.
        /// </summary>
        bool Draw( DataEntry entry );
    }
}
