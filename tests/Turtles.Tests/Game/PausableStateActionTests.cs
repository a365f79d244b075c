using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using static Turtles.Tests.Game.AppShellTestData;
using static Turtles.Tests.Game.SnackPartyTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Pause. While a pausable state runs, the PausedEvent of the party HUD's Android back
    /// key and the app losing focus stop game time, NotPausedEvent lets it run again, and leaving
    /// the state lifts any pause. The pause overlay's flow is loaded by GUID, and flow graphs are
    /// not shipped: pushing it stops there (its GUID resolves to nothing), and no layer opens.
    /// </summary>
    internal class PausableStateActionTests : EngineFixture
    {
        [Test]
        public void PauseAndFocusLossStopGameTime_UntilUnpausedOrTheStateIsLeft()
        {
            PickLevel(Nuf1);
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Party", ScopedServices(typeof(SnackPartyService)), Spawn(HudGuid), FlowTestData.Action<PausableStateAction>("{}"))
                .State("Result", ScopedServices(typeof(SnackPartyService)))
                .Link("Party", "Result", FlowTestData.OnGlobalEvent<NextEvent>())
                .Build());
            Engine.Step(2);
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();

            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            float paused = Time.time;
            Engine.Step(30);
            Assert.That(Time.time, Is.EqualTo(paused), "game time stands still");
            Assert.That(stack.Activator.TopLayer, Is.SameAs(stack.Activator), "no pause overlay without its flow");

            events.Invoke(new NotPausedEvent());
            Engine.Step(30);
            Assert.That(Time.time, Is.EqualTo(paused + 0.5f).Within(1e-3f));

            Engine.SetApplicationFocus(false);
            Assert.That(Time.timeScale, Is.EqualTo(0f));
            Engine.SetApplicationFocus(true);
            events.Invoke(new NextEvent());
            Engine.Step(2);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Result"));
            Assert.That(Time.timeScale, Is.EqualTo(1f), "leaving the state lifts the pause");
        }
    }
}
