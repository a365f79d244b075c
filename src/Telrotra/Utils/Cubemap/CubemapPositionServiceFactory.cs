/*
 * Creates the cubemap position service from the CubemapPositionData asset, loaded by its type name
 * from a Resources folder; Resources.Load returns null when no such asset exists.
 */
using Telrotra.Utils.Services;
using Telrotra.Utils.Injection;
using UnityEngine;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Cubemap
{
    public class CubemapPositionServiceFactory : IServiceFactory<CubemapPositionService>
    {
        public CubemapPositionService Construct(IDependencyInjector serviceLocator)
        {
            return new CubemapPositionService(Resources.Load<CubemapPositionData>(nameof(CubemapPositionData)));
        }
    }
}
