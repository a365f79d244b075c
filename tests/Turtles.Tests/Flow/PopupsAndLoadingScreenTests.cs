/*
 * Checks two services built on flow layers. PopupService maps a popup id to a configured flow
 * layer, pushes that layer onto the main stack, and calls back with the layer when it closes.
 * LoadingScreenManager shows a loading screen while a ScopedSceneAction loads its scenes, and the
 * state change only shows once loading ends. Each test starts the engine itself, then starts a
 * core flow through StartMainFlow. Scene-loading states are entered by raising NextEvent on
 * GlobalEvents.
 */
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Telrotra.Utils.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Flow
{
    /// <summary>
    /// PopupService pushes the popup layer configured for a popup id onto the main stack,
    /// and LoadingScreenManager shows the loading screen while a state's loading work runs.
    /// </summary>
    public class PopupsAndLoadingScreenTests : EngineFixture
    {
        // A popup entry whose flow layer the test built (PopupConfiguration loads its layer by
        // GUID, and flow graphs are not shipped).
        private class PopupEntry : IPopupConfiguration
        {
            /// <summary>
            /// The popup ids that map to this entry.
            /// </summary>
            public string[] Identifiers { get; set; }
            public string ThemeID { get; set; }
            /// <summary>
            /// The flow pushed as the popup's layer, here one built in memory.
            /// </summary>
            public StateMachineData FlowLayer { get; set; }
        }

        /// <summary>
        /// Edit mode at first, so each test starts the engine itself before building its flows.
        /// </summary>
        protected override bool StartsInPlayMode => false;

        [Test]
        public void PopupService_PushesThePopupLayerOfAnId_AndCallsBackWhenItCloses()
        {
            Engine.Start();
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow").State("Home").Build());
            var entry = new PopupEntry { Identifiers = new[] { Popups.GO_ONLINE }, ThemeID = PopupThemes.ANY, FlowLayer = FlowTestData.PopupFlow("GoOnlinePopupFlow") };
            // The service knows only this one entry and pushes its layer through the locator's
            // FlowLayerService.
            var popups = new PopupService(new IPopupConfiguration[] { entry }, GlobalServiceLocator.Instance.Get<FlowLayerService>());
            ILayerActivator closed = null;

            Assert.That(popups.HasDialog(Popups.GO_ONLINE), Is.True);
            // TRY_AGAIN_LATER has no entry, so ShowDialog returns null and pushes nothing.
            Assert.That(popups.ShowDialog(Popups.TRY_AGAIN_LATER), Is.Null, "no layer for an id without an entry");
            // The callback keeps the layer it is given, so the test can check it is the same layer
            // ShowDialog returned.
            ILayerActivator popup = popups.ShowDialog(Popups.GO_ONLINE, layer => closed = layer);
            Engine.Step();

            Assert.That(stack.Activator.TopLayer, Is.SameAs(popup));
            // The close button comes from the GoOnlinePopup prefab that the popup flow's Shown
            // state spawns.
            var close = Object.FindObjectOfType<ButtonEventSender>().gameObject;
            ExecuteEvents.Execute(close, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Engine.Step(2);

            Assert.That(closed, Is.SameAs(popup));
            Assert.That(stack.Activator.TopLayer, Is.SameAs(stack.Activator));
        }

        [Test]
        public void LoadingScreenManager_ShowsTheLoadingScreenWhileAStateLoadsItsScenes()
        {
            Engine.Start();
            // The game's first scene, which the scene manager never unloads.
            SceneManager.LoadScene("MainScene");
            // Level's action loads Sewer as its lighting scene, and hardRequirement is set to
            // true.
            StateMachineData flow = FlowTestData.Flow("CoreFlow")
                .State("Home")
                .State("Level", FlowTestData.Action<ScopedSceneAction>("{\"hardRequirement\":true,\"sceneWithLighting\":\"Sewer\",\"additionalScenes\":[]}"))
                .Link("Home", "Level", FlowTestData.OnGlobalEvent<NextEvent>())
                .Build();
            FlowLayerStack stack = StartMainFlow(flow);

            // NextEvent makes the rule on the Home-to-Level link hold.
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new NextEvent());
            Engine.Step(2);
            // Unity names an instantiated prefab with a "(Clone)" suffix, which is how the loading
            // screen is found.
            Assert.That(GameObject.Find("LoadingScreen(Clone)"), Is.Not.Null);
            // Two steps in, the screen is up but the layer still reports Home while Level's scene
            // loads.
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Home"), "the state changes behind the loading screen");

            // Ten more steps are enough for the load to finish, for Level to become current with
            // Sewer active, and for the screen to go.
            Engine.Step(10);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Level"));
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("Sewer"));
            Assert.That(GameObject.Find("LoadingScreen(Clone)"), Is.Null, "the loading screen goes once the work is done");
        }

        [Test]
        public void LoadingScreenManager_ShowsAScreenAgainForAStateThatMovesOnAtOnceToOtherScenes()
        {
            Engine.Start();
            SceneManager.LoadScene("MainScene");
            // Level's link to Party has no rules, so the flow moves on from Level at once and a
            // second loading screen follows for PizzaParlour.
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Home")
                .State("Level", FlowTestData.Action<ScopedSceneAction>("{\"hardRequirement\":true,\"sceneWithLighting\":\"Sewer\",\"additionalScenes\":[]}"))
                .State("Party", FlowTestData.Action<ScopedSceneAction>("{\"hardRequirement\":true,\"sceneWithLighting\":\"PizzaParlour\",\"additionalScenes\":[]}"))
                .Link("Home", "Level", FlowTestData.OnGlobalEvent<NextEvent>())
                .Link("Level", "Party")
                .Build());

            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new NextEvent());
            // Forty steps give both loads and both screens time to finish. The assertion message
            // says the second screen waits for the first rather than hanging.
            Engine.Step(40);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Party"), "the second loading screen waits for the first to go, not forever");
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("PizzaParlour"));
            Assert.That(GameObject.Find("LoadingScreen(Clone)"), Is.Null);
        }
    }
}
