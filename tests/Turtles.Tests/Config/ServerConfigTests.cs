/*
 * Tests of config data and rules fetched from the test's own web server. The config service starts
 * with the files bundled in Resources, replaces them after a successful sync, and keeps the
 * fetched copies on a later start that cannot reach the server. The rules service gains its tagged
 * rules once a fetch succeeds. The server answers /ping before each test.
 */
using System.Linq;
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
    internal class ServerConfigTests : ServiceFixture
    {
        [SetUp]
        public void SetUp()
        {
            Server.Serve("/ping", "1700000000");
        }

        [Test]
        public void ServerConfig_ReplacesTheBundledFiles_AndIsKeptWhenTheServerIsGone()
        {
            const string store = "{ \"inventory\": [ { \"identifier\": \"FROM_SERVER\" } ] }";
            // The config files are served under /config/v1, with timestamp.txt beside them.
            Server.Serve("/config/v1/timestamp.txt", "100");
            Server.Serve("/config/v1/StoreCatalog.json", store);
            Server.Serve("/config/v1/ItemCatalog.json", "{ \"inventory\": [] }");
            Server.Serve("/config/v1/DailyObjectives.json", "{ \"objectives\": [] }");

            var service = GlobalServiceLocator.Instance.Get<ConfigDataManagerService>();
            // Before any sync, the service gives the bundled text from Resources/Config.
            Assert.That(service.GetJSONStringForFileName("StoreCatalog.json"),
                Is.EqualTo(Resources.Load<TextAsset>("Config/StoreCatalog").text));

            Assert.That(WaitForSync(service), Is.True);
            Assert.That(service.GetJSONStringForFileName("StoreCatalog.json"), Is.EqualTo(store));
            Assert.That(service.GetHashtableForFileName("StoreCatalog.json").ContainsKey("inventory"), Is.True);

            // Next start, offline: the sync fails and the fetched files stay.
            Server.Dispose();
            // Disposing the locator drops every service. The next Get builds a new config service,
            // as a restart with no server would.
            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<ConfigDataManagerService>();
            Assert.That(next, Is.Not.SameAs(service));
            // The sync reports false, yet the store text fetched earlier is still returned. The
            // data folder keeps it across the restart.
            Assert.That(WaitForSync(next), Is.False);
            Assert.That(next.GetJSONStringForFileName("StoreCatalog.json"), Is.EqualTo(store));
        }

        [Test]
        public void FetchedRules_ReachTheirCallers()
        {
            Server.Serve("/rules", "{ \"data\": [ { \"key\": \"COIN_PACK\", \"type\": \"integer\", \"value\": 3, \"tags\": [\"transaction\"] } ] }");

            var rules = GlobalServiceLocator.Instance.Get<RulesService>();
            // Before the fetch, no rule carries the transaction tag.
            Assert.That(rules.GetRulesWithAnyTags(RuleTags.TRANSACTION), Is.Empty);

            bool? fetched = null;
            rules.FetchRulesFromServer(success => fetched = success);
            StepUntil(() => fetched.HasValue);

            Assert.That(fetched, Is.True);
            Rule rule = rules.GetRulesWithAnyTags(RuleTags.TRANSACTION).Single();
            Assert.That(rule.Key, Is.EqualTo("COIN_PACK"));
            Assert.That(rule.IntValue, Is.EqualTo(3));
        }

        private static bool WaitForSync(ConfigDataManagerService service)
        {
            bool? synced = null;
            // The handler is attached before any frame runs, and the wait ends on the first result
            // of either kind.
            service.ServerSyncCompletedEvent += success => synced = success;
            StepUntil(() => synced.HasValue);
            return synced.Value;
        }
    }
}
