/*
 * Declares an event that carries the layer activator that raised it.
 */
using System;

namespace Telrotra.Utils.NodeRuntime
{
    public interface ILayerEvent
    {
        ILayerActivator Activator { get; }
    }
}
