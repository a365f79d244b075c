/*
 * Service factory that loads the asset named "CommodityDescriptionLibrary" from a Resources folder
 * and throws when no asset of that type is found, so a missing asset fails when the service is
 * built rather than at first lookup.
 */
using System;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityDescriptionServiceFactory : IServiceFactory<CommodityDescriptionLibrary>
    {
        public CommodityDescriptionLibrary Construct(IDependencyInjector serviceLocator)
        {
            CommodityDescriptionLibrary descriptionLibrary = Resources.Load("CommodityDescriptionLibrary", typeof(CommodityDescriptionLibrary)) as CommodityDescriptionLibrary;

            if (descriptionLibrary == null)
            {
                throw new Exception("Cant find a 'CommodityDescriptionLibrary' in a resources folder");
            }
            
            return descriptionLibrary;
        }
    }
}
