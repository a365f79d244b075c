/*
 * Tests the error popup service with a real popup flow on the main flow stack. A no-connection
 * error opens a popup, a simulated click on its button closes it, and the callback reports whether
 * the checker named in the library finds the error resolved. It reports false while there is no
 * connection and true once a ping to the test server succeeds. A user-cancelled error opens
 * nothing and reports false at once.
 */
using NUnit.Framework;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using Telrotra.Utils.UI;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Turtles.Tests.ErrorHandling
{
    internal class ErrorPopupServiceTests : ServiceFixture
    {
        /// <summary>
        /// A minimal popup configuration for PopupService, filled in by the test.
        /// </summary>
        private class PopupEntry : IPopupConfiguration
        {
            public string[] Identifiers { get; set; }
            public string ThemeID { get; set; }
            public StateMachineData FlowLayer { get; set; }
        }

        [Test]
        public void TheErrorsPopup_ReportsOnClosingWhetherItsCheckerFindsTheErrorResolved()
        {
            var flowLayers = GlobalServiceLocator.Instance.Get<FlowLayerService>();
            Assert.That(flowLayers.TryStartMainFlow(Resources.Load<GameObject>("Flow/FlowLayerStack")), Is.True);
            // The main flow is replaced with a one-state flow, so the popup layer opens over Home.
            flowLayers.Stack.StateMachine.StateMachineData = FlowTestData.Flow("CoreFlow").State("Home").Build();
            Engine.Step();
            var entry = new PopupEntry { Identifiers = new[] { Errors.NO_INTERNET_CONNECTION }, ThemeID = PopupThemes.ANY, FlowLayer = FlowTestData.PopupFlow("NoConnectionPopupFlow") };
            var library = ScriptableObject.CreateInstance<ErrorPopupConfigurationLibrary>();
            // JsonUtility fills the library in place. The checker is named by its type's full
            // name.
            JsonUtility.FromJsonOverwrite("{ \"configuration\": [ { \"errorTypes\": [\"" + Errors.NO_INTERNET_CONNECTION + "\"], " +
                "\"resolutionCheckerType\": \"" + typeof(NoConnectionPopupErrorResolutionChecker).FullName + "\" } ] }", library);
            var errorPopups = new ErrorPopupService(null, GlobalServiceLocator.Instance,
                new PopupService(new IPopupConfiguration[] { entry }, flowLayers), new[] { library });

            // No ping has reached the server yet, so the checker finds no connection and reports
            // false.
            Assert.That(ShowAndClose(errorPopups), Is.False);

            Server.Serve("/ping", "1700000000");
            GlobalServiceLocator.Instance.Get<IPingServer>().Ping();
            // The test waits until the ping service reports a connection, so the next check can
            // pass.
            StepUntil(() => GlobalServiceLocator.Instance.Get<IPingServer>().HasConnection);
            Assert.That(ShowAndClose(errorPopups), Is.True);

            bool? cancelled = null;
            // A cancelled error shows no popup: the call returns null and the callback has already
            // run with false.
            Assert.That(errorPopups.ShowErrorDialog(Errors.USER_CANCELLED, (resolved, layer) => cancelled = resolved), Is.Null);
            Assert.That(cancelled, Is.False);
        }

        private static bool? ShowAndClose(ErrorPopupService errorPopups)
        {
            bool? resolved = null;
            ILayerActivator popup = errorPopups.ShowErrorDialog(new Error(Errors.NO_INTERNET_CONNECTION), (r, layer) => resolved = r);
            // One frame lets the popup open before its button is looked up.
            Engine.Step();
            Assert.That(popup, Is.Not.Null);
            Assert.That(resolved, Is.Null);
            // A pointer click is sent to the first ButtonEventSender found, which is expected to
            // be the popup's button.
            ExecuteEvents.Execute(Object.FindObjectOfType<ButtonEventSender>().gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // Two frames let the popup close and the callback run.
            Engine.Step(2);
            return resolved;
        }
    }
}
