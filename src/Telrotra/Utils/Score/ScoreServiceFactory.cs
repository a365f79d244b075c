/*
 * Builds the ScoreService from services in the locator: the "scoreData" packet comes from
 * LocalDataManager, and its "localScores" container is handed over together with the packet and
 * the manager, so ScoreService can change the container and then save the whole packet.
 */
using Telrotra.Utils.Logging;
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;
using Telrotra.Utils.Users;

namespace Telrotra.Utils.Score
{
    public class ScoreServiceFactory : IServiceFactory<ScoreService>
    {
        public ScoreService Construct(IDependencyInjector  serviceLocator)
        {
            // Retrieve dependencies.
            var localDataManager = serviceLocator.Get<LocalDataManager> ();
            DataPacket scoreData = localDataManager.GetDataPacket("scoreData", true);
            IDataContainer localScores = scoreData.GetDataContainer("localScores", new DataContainer (), true);
            IScoreServer scoreServer = serviceLocator.Get<IScoreServer> ();
            LeaderboardConfigurationService leaderboardConfigData = serviceLocator.Get<LeaderboardConfigurationService> ();

            return new ScoreService (scoreServer, scoreData, localScores, localDataManager, leaderboardConfigData);
        }
    }
}
