/*
 * Service factory that loads the asset named "CommoditySpriteLibrary" from a Resources folder and
 * throws when no asset of that type exists, so a missing asset fails when the service is built
 * instead of at first lookup.
 */
using System;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommoditySpriteLibraryServiceFactory : IServiceFactory<CommoditySpriteLibrary>
    {
        public CommoditySpriteLibrary Construct(IDependencyInjector serviceLocator)
        {
            CommoditySpriteLibrary spriteLibrary = Resources.Load("CommoditySpriteLibrary", typeof(CommoditySpriteLibrary)) as CommoditySpriteLibrary;

            if (spriteLibrary == null)
            {
                throw new Exception("Cant find a 'CommoditySpriteLibrary' in a resources folder");
            }
            
            return spriteLibrary;
        }
    }
}
