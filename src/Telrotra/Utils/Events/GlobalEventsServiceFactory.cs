/*
 * Builds the GlobalEvents service without using the injector, always naming the dispatcher
 * "GlobalEvents".
 */
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Events
{
    public class GlobalEventsServiceFactory : IServiceFactory<GlobalEvents>
    {
        public GlobalEvents Construct(IDependencyInjector serviceLocator)
        {
            // Each call creates a new dispatcher with its own random Identifier.
            return new GlobalEvents("GlobalEvents");
        }
    }
}
