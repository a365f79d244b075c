/*
 * Declares a callback signature that takes a resolved flag and a layer activator.
 */
using Telrotra.Utils.NodeRuntime;

namespace Telrotra.Utils.ErrorHandling
{
    public delegate void ErrorPopupClosedHandler(bool resolved, ILayerActivator layer);
}
