using NUnit.Framework;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Debug tools. The debug level list shows every level of the database and makes the
    /// one clicked the snack party's level; a debug-log action reports its state's steps; with
    /// playtest off (nothing turns it on) the playtest-only screens are not spawned, while their
    /// state still starts; and the debug menu's buttons do what they are named for.
    /// </summary>
    internal class DebugToolsTests : EngineFixture
    {
        [Test]
        public void TheDebugLevelListSetsTheLevelClicked_AndPlaytestScreensStayAwayOutsidePlaytest()
        {
            using var log = new Log();
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Debug",
                    Spawn(DebugLevelSelectGuid),
                    new DebugLogStateAction(),
                    FlowTestData.Action<SpawnScopedPrefabsOnPlaytestAction>("{\"prefabSets\":[],\"prefabs\":[\"" + SettingsScreenGuid + "\"],\"platformOverrides\":[]}"))
                .Build());
            Engine.Step(2);

            SnackPartyLevelConfiguration[] levels = GlobalServiceLocator.Instance.Get<LevelDatabaseService>().SnackPartyLevelDatabase.GetAllLevels();
            var rows = Find<Transform>("DebugLevelSelect(Clone)/Content").GetComponentsInChildren<DebugPizzaPartyLevelSelectElementBehaviour>();
            Assert.That(rows.Length, Is.EqualTo(levels.Length));
            Assert.That(rows[2].transform.Find("Number").GetComponent<Text>().text, Is.EqualTo("3"));
            Assert.That(rows[2].transform.Find("Name").GetComponent<Text>().text, Is.EqualTo(levels[2].Name));

            Click(rows[2].GetComponent<Button>());
            Assert.That(GlobalServiceLocator.Instance.Get<SnackPartyService>().Level, Is.SameAs(levels[2]));

            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Debug"));
            Assert.That(GameObject.Find("SettingsScreen(Clone)"), Is.Null);
            Assert.That(log.Messages.FindAll(m => m.StartsWith("[DEBUG] Node: 'Debug', OnStateStarted()")).Count, Is.EqualTo(1));
        }

        [Test]
        public void TheDebugMenuOpensAndClosesFromItsButton_AndGivesCurrency()
        {
            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Debug", Spawn(DebugOptionsGuid)).Build());
            Engine.Step(2);
            Transform options = Find<Transform>("DebugOptions(Clone)");
            GameObject menu = options.Find("DebugMenu").gameObject;

            Click(options.Find("OpenDebugMenuButton"));
            Assert.That(menu.activeSelf, Is.True);
            Click(options.Find("DebugMenu/GiveCurrency"));
            var wallet = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            Assert.That(new[] { wallet.Coins, wallet.Keys }, Is.EqualTo(new[] { 250, 10 }));
            Click(options.Find("OpenDebugMenuButton"));
            Assert.That(menu.activeSelf, Is.False);
        }
    }
}
