/*
 * Loads MainScene and then steps a three-state flow whose Lair and Party states each run a
 * ScopedSceneAction. After each move it checks the loaded scene set and the active scene. Scenes
 * builds the action's JSON: hard requirement on, the lighting scene, and the additional scenes
 * quoted and joined by commas.
 */
using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.SceneLoading;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Scene streaming. Moving to a state with other scenes shows the loading screen while
    /// the scenes no state needs are unloaded and the new ones loaded additively; the lighting
    /// scene becomes the active one, and MainScene is kept.
    /// </summary>
    internal class ScopedSceneActionTests : EngineFixture
    {
        private static string Scenes(string lighting, params string[] others)
        {
            // For example, Scenes("Lair", "LairProps") gives additionalScenes ["LairProps"], and
            // Scenes("PizzaParlour") with no others gives an empty array.
            return "{\"hardRequirement\":true,\"sceneWithLighting\":\"" + lighting + "\",\"additionalScenes\":[" + string.Join(",", others.Select(s => "\"" + s + "\"")) + "]}";
        }

        [Test]
        public void AStateChangeSwapsTheLevelScenesBehindTheLoadingScreen_AndKeepsMainScene()
        {
            SceneManager.LoadScene("MainScene");
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Home")
                .State("Lair", FlowTestData.Action<ScopedSceneAction>(Scenes("Lair", "LairProps")))
                .State("Party", FlowTestData.Action<ScopedSceneAction>(Scenes("PizzaParlour")))
                .Link("Home", "Lair", FlowTestData.OnGlobalEvent<NextEvent>())
                .Link("Lair", "Party", FlowTestData.OnGlobalEvent<NextEvent>())
                .Build());
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            events.Invoke(new NextEvent());
            Engine.Step(20);
            var scenes = GlobalServiceLocator.Instance.Get<SceneLoadService>();
            Assert.That(scenes.LoadedScenes, Is.EquivalentTo(new[] { "MainScene", "Lair", "LairProps" }));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("Lair"));

            events.Invoke(new NextEvent());
            // Two frames in, the loading screen is checked while the swap is still running. The
            // next 20 frames let the swap finish.
            Engine.Step(2);
            Assert.That(GameObject.Find("LoadingScreen(Clone)"), Is.Not.Null);
            Engine.Step(20);

            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Party"));
            Assert.That(GameObject.Find("LoadingScreen(Clone)"), Is.Null);
            // Lair and LairProps are no longer needed and are gone. MainScene stays even though no
            // state lists it.
            Assert.That(scenes.LoadedScenes, Is.EquivalentTo(new[] { "MainScene", "PizzaParlour" }));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("PizzaParlour"));
            Assert.That(GlobalServiceLocator.Instance.Get<HighLevelSceneManagerService>().IsCurrentlyLoading, Is.False);
        }
    }
}
