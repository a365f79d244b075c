/*
 * Builds the world bending service with a fixed bend of offset (5, -5) and distance 10, and passes
 * the injected CoroutineService so the per-frame update runs.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.WorldBending
{
    public class WorldBendingServiceFactory : IServiceFactory<WorldBendingService>
    {
        public WorldBendingService Construct(IDependencyInjector serviceLocator)
        {
            CoroutineService coroutines = serviceLocator.Get<CoroutineService>(null, true);
            return new WorldBendingService(new StaticWorldBending(new Vector2(5.0f, -5.0f), 10.0f), coroutines);
        }
    }
}
