using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NUnit.Framework;
using Telrotra.Utils.Config;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Config
{
    /// <summary>
    /// The config and rules services fetch from a web server that the settings assets point at;
    /// here a server of the test's own on 127.0.0.1.
    /// </summary>
    public class ServerConfigTests
    {
        private string dataFolder;
        private LocalHttpServer server;

        [SetUp]
        public void SetUp()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "turtles-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("TURTLES_DATA", dataFolder);

            Engine.Reset();
            DisposeExistingLocator();
            Engine.Start();

            server = new LocalHttpServer();
            server.Serve("/ping", "1700000000");
            PointSettingsAt(server.Url);
        }

        [TearDown]
        public void TearDown()
        {
            server.Dispose();
            Engine.Reset();
            DisposeExistingLocator();
            Environment.SetEnvironmentVariable("TURTLES_DATA", null);
            if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
        }

        [Test]
        public void ServerConfig_ReplacesTheBundledFiles_AndIsKeptWhenTheServerIsGone()
        {
            const string store = "{ \"inventory\": [ { \"identifier\": \"FROM_SERVER\" } ] }";
            server.Serve("/config/v1/timestamp.txt", "100");
            server.Serve("/config/v1/StoreCatalog.json", store);
            server.Serve("/config/v1/ItemCatalog.json", "{ \"inventory\": [] }");
            server.Serve("/config/v1/DailyObjectives.json", "{ \"objectives\": [] }");

            var service = GlobalServiceLocator.Instance.Get<ConfigDataManagerService>();
            Assert.That(service.GetJSONStringForFileName("StoreCatalog.json"),
                Is.EqualTo(Resources.Load<TextAsset>("Config/StoreCatalog").text));

            Assert.That(WaitForSync(service), Is.True);
            Assert.That(service.GetJSONStringForFileName("StoreCatalog.json"), Is.EqualTo(store));
            Assert.That(service.GetHashtableForFileName("StoreCatalog.json").ContainsKey("inventory"), Is.True);

            // Next start, offline: the sync fails and the fetched files stay.
            server.Dispose();
            DisposeExistingLocator();
            var next = GlobalServiceLocator.Instance.Get<ConfigDataManagerService>();
            Assert.That(next, Is.Not.SameAs(service));
            Assert.That(WaitForSync(next), Is.False);
            Assert.That(next.GetJSONStringForFileName("StoreCatalog.json"), Is.EqualTo(store));
        }

        [Test]
        public void FetchedRules_ReachTheirCallers()
        {
            server.Serve("/rules", "{ \"data\": [ { \"key\": \"COIN_PACK\", \"type\": \"integer\", \"value\": 3, \"tags\": [\"transaction\"] } ] }");

            var rules = GlobalServiceLocator.Instance.Get<RulesService>();
            Assert.That(rules.GetRulesWithAnyTags(RuleTags.TRANSACTION), Is.Empty);

            bool? fetched = null;
            rules.FetchRulesFromServer(success => fetched = success);
            LocalHttpServer.StepUntil(() => fetched.HasValue);

            Assert.That(fetched, Is.True);
            Rule rule = rules.GetRulesWithAnyTags(RuleTags.TRANSACTION).Single();
            Assert.That(rule.Key, Is.EqualTo("COIN_PACK"));
            Assert.That(rule.IntValue, Is.EqualTo(3));
        }

        private static bool WaitForSync(ConfigDataManagerService service)
        {
            bool? synced = null;
            service.ServerSyncCompletedEvent += success => synced = success;
            LocalHttpServer.StepUntil(() => synced.HasValue);
            return synced.Value;
        }

        /// <summary>
        /// Edits the settings assets as in the editor: config, rules and ping URLs on the given host.
        /// </summary>
        private static void PointSettingsAt(string url)
        {
            var configuration = GlobalServiceLocator.Instance.Get<Configuration>();
            JsonUtility.FromJsonOverwrite("{ \"jsonURL\": \"" + url + "config/\", \"rulesURL\": \"" + url + "rules\" }",
                configuration.GetConfigurationData<ConfigDataJSON>());
            JsonUtility.FromJsonOverwrite("{ \"pingURL\": \"" + url + "ping\" }",
                configuration.GetConfigurationData<ConfigDataPingServer>());
        }

        private static void DisposeExistingLocator()
        {
            FieldInfo field = typeof(GlobalServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            (field.GetValue(null) as GlobalServiceLocator)?.Dispose();
        }
    }
}
