/*
 * Exposes a string-keyed TrackedObjectSet as a service, with no added members.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Flow
{
    public class ScopedGameObjectManager : TrackedObjectSet<string>, IService
    {
    }
}
