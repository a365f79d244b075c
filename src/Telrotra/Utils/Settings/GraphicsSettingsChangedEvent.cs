/*
 * Event payload with a graphics mode, that mode's enum value as the integer Quality, and a global
 * maximum level of detail, all fixed at construction.
 */
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Settings
{
    //graphics
    public class GraphicsSettingsChangedEvent : IEvent
    {
        public readonly GraphicsMode Mode;
        public readonly int Quality;
        public readonly int GlobalMaximumLOD;

        public GraphicsSettingsChangedEvent(GraphicsMode mode, int globalMaximumLOD)
        {
            Mode = mode;
            Quality = ((int)mode);
            GlobalMaximumLOD = globalMaximumLOD;
        }
    }
}
