/*
 * Builds the configuration manager service from the ConfigDataJSON settings held by the
 * Configuration service, the persisted "configuration" data packet, the coroutine service and the
 * ping server. The build timestamp string is parsed to a double, so the default "-1" becomes -1.
 * Server sync is passed as enabled whatever the editor setting holds, because the flag is
 * overwritten before construction.
 */
using Telrotra.Utils.Services;
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;
using System;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.Config
{
    public class ConfigDataManagerServiceFactory : IServiceFactory<ConfigDataManagerService>
    {
        public ConfigDataManagerService Construct(IDependencyInjector serviceLocator)
        {
            Configuration config = serviceLocator.Get<Configuration>();

            JSONConfigSetting[] configuredJSONs = config.GetConfigurationData<ConfigDataJSON>().JSONConfig;
            double binaryConfigTimestamp = Double.Parse(config.GetConfigurationData<ConfigDataJSON>().ConfigTimestamp);
            var baseURL = config.GetConfigurationData<ConfigDataJSON>().JSONUrl;
            var branch = config.GetConfigurationData<ConfigDataJSON>().JSONBranch;
            var syncJSONWithServer = config.GetConfigurationData<ConfigDataJSON>().SyncJSONWithServerInEditor;

            syncJSONWithServer = true;

            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            // The service compares the branch and timestamps saved in this packet with the
            // build's, so the key must stay the same between runs.
            DataPacket localData = localDataManager.GetDataPacket("configuration");

            CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();
            IPingServer pingServer = serviceLocator.Get<IPingServer>();

            return new ConfigDataManagerService(configuredJSONs, binaryConfigTimestamp, localData, localDataManager, coroutineService, pingServer, baseURL, branch, syncJSONWithServer);
        }
    }
}
