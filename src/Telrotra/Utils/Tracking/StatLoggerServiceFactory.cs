/*
 * Builds a StatLoggerService by getting LocalDataManager from the injector. It gives the service
 * the data packet stored under "loggedStats", together with the manager itself.
 */
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Tracking
{
    public class StatLoggerServiceFactory : Services.IServiceFactory<StatLoggerService>
    {
        public StatLoggerService Construct(Injection.IDependencyInjector serviceLocator)
        {
            var localDataManager = serviceLocator.Get<LocalDataManager>();
            return new StatLoggerService(localDataManager.GetDataPacket("loggedStats"), localDataManager);
        }
    }
}
