/*
 * Supplies the Configuration service by loading the asset named "Configuration" from a Resources
 * folder, and throws if no asset of that type is found, since every other configuration lookup
 * goes through it.
 */
using System;

using UnityEngine;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Parsing;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Config
{
    public class ConfigurationServiceFactory : IServiceFactory<Configuration>
    {
        public Configuration Construct(IDependencyInjector serviceLocator)
        {
            var config = Resources.Load("Configuration", typeof(Configuration)) as Configuration;

            if (config == null)
            {
                throw new Exception("Cant find a 'Configuration' in a resources folder");
            }

            return config;
        }
    } 
}
