/*
 * Checks that flow actions load and unload scenes and that the scene rules track those changes. A
 * five-state flow loads Sewer additively and waits for the loading and loaded rules. It then
 * unloads Sewer and waits for an inverted loaded rule, then loads Hangout through a scoped loader
 * and waits for it. State entries and scene load and unload callbacks go into one log so the test
 * can check how they interleave.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.SceneLoading;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Turtles.Tests.SceneLoading
{
    /// <summary>
    /// The flow loads and unloads named scenes through SceneLoadService, and its rules see
    /// them loading, loaded and unloaded.
    /// </summary>
    public class SceneLoadingTests : EngineFixture
    {
        protected override bool StartsInPlayMode => false;

        /// <summary>
        /// Builds a SceneLoadedRule for one scene, and invert true makes it pass once the scene is
        /// no longer loaded, which is what moves the flow out of Loaded.
        /// </summary>
        private static RuleTemplate Loaded(string scene, bool invert = false)
        {
            return FlowTestData.Rule<SceneLoadedRule>("{\"invert\":" + (invert ? "true" : "false") + ",\"sceneNames\":[\"" + scene + "\"]}");
        }

        [Test]
        public void FlowLoadsAndUnloadsScenes_AndItsRulesFollowThem()
        {
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("Load", FlowTestData.Action<LoadSceneAction>("{\"loadAdditive\":true,\"sceneToLoad\":\"Sewer\"}"))
                .State("WhileLoading")
                .State("Loaded", FlowTestData.Action<UnloadSceneAction>("{\"sceneToUnload\":\"Sewer\"}"))
                .State("Unloaded", FlowTestData.Action<ScopedSceneLoaderAction>("{\"sceneToLoad\":\"Hangout\"}"))
                .State("End")
                .Link("Load", "WhileLoading", FlowTestData.Rule<SceneLoadingRule>("{\"sceneName\":\"Sewer\"}"))
                .Link("WhileLoading", "Loaded", Loaded("Sewer"))
                .Link("Loaded", "Unloaded", Loaded("Sewer", true))
                .Link("Unloaded", "End", Loaded("Hangout"))
                .Build();
            Engine.Start();
            var scenes = GlobalServiceLocator.Instance.Get<SceneLoadService>();
            var log = new List<string>();
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<OnStateEnteredEvent>(e => log.Add(e.State.Name));
            SceneManager.sceneLoaded += (scene, mode) => log.Add("+" + scene.name);
            // The stand-in's unloaded Scene no longer has a name: the order tells which it is. The
            // scoped scene is unloaded before the next state starts.
            SceneManager.sceneUnloaded += scene => log.Add("-");
            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;

            Engine.Step();
            // One step is enough for Sewer to be reported as loading, which is the condition of
            // the first link.
            Assert.That(scenes.IsSceneLoading("Sewer"), Is.True);
            // Ten more steps are expected to run the whole chain from loading Sewer to entering
            // End.
            Engine.Step(10);

            Assert.That(log, Is.EqualTo(new[] { "Load", "WhileLoading", "+Sewer", "Loaded", "-", "Unloaded", "+Hangout", "-", "End" }));
            Assert.That(SceneManager.GetSceneByName("Sewer").IsValid() || SceneManager.GetSceneByName("Hangout").IsValid(), Is.False);
            Assert.That(scenes.LoadedScenes, Is.EqualTo(new[] { "" }), "only the first scene is left");
        }
    }
}
