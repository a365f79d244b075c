using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Flow
{
    public class PopupServiceFactory : IServiceFactory<PopupService>
    {
        /// <summary>
        /// Entries keep library load order, which decides which entry ShowDialog picks first when
        /// several match.
        /// </summary>
        public PopupService Construct(IDependencyInjector serviceLocator)
        {
            var configurations = new List<IPopupConfiguration>();

            foreach (var type in Reflect.AllTypesFrom<IPopupConfigurationLibrary>())
            {
                // Legacy support; the type is sometimes specified the interface type (unloadable) or base type (multiple) instead of the concrete type (1 / editor configuration).
                ScriptableObject[] libraries = Resources.LoadAll<ScriptableObject>(type.Name);

                // The foreach cast throws if a loaded asset does not implement
                // IPopupConfigurationLibrary.
                foreach (IPopupConfigurationLibrary library in libraries)
                {
                    configurations.AddRange(library.Configuration);
                }
            }

            return new PopupService(configurations.ToArray(), serviceLocator.Get<FlowLayerService>());
        }
    }
}
