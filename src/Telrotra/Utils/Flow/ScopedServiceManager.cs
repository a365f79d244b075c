/*
 * Exposes a TrackedObjectSet of scoped services as a service, with no added members.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Flow
{
    public class ScopedServiceManager : TrackedObjectSet<IScopedService>, IService
    {
    }
}
