using System;
using NUnit.Framework;
using Telrotra.Utils.Config;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests
{
    /// <summary>
    /// An engine fixture in play mode whose config, rules and ping settings point at a local server
    /// of the test's own that answers nothing, so the services run offline on the bundled files.
    /// </summary>
    internal abstract class ServiceFixture : EngineFixture
    {
        private LocalHttpServer server;

        /// <summary>
        /// Answers 404 to everything until a test serves a path.
        /// </summary>
        protected LocalHttpServer Server => server;

        [SetUp]
        public void SetUpServices()
        {
            server = new LocalHttpServer();
            PointSettingsAtLocalServer();
        }

        [TearDown]
        public void TearDownServices()
        {
            server.Dispose();
        }

        /// <summary>
        /// As a new start of the app: new services, which read what the old ones saved.
        /// </summary>
        protected void Restart()
        {
            DisposeLocator();
            PointSettingsAtLocalServer();
        }

        protected static void StepUntil(Func<bool> condition)
        {
            LocalHttpServer.StepUntil(condition);
        }

        private void PointSettingsAtLocalServer()
        {
            var configuration = GlobalServiceLocator.Instance.Get<Configuration>();
            JsonUtility.FromJsonOverwrite("{ \"jsonURL\": \"" + server.Url + "config/\", \"rulesURL\": \"" + server.Url + "rules\" }",
                configuration.GetConfigurationData<ConfigDataJSON>());
            JsonUtility.FromJsonOverwrite("{ \"pingURL\": \"" + server.Url + "ping\" }",
                configuration.GetConfigurationData<ConfigDataPingServer>());
        }
    }
}
