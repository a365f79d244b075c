/*
 * Tests how button-with-axis interactions follow a device that is added to the desktop input
 * module at runtime. A small controller class exposes one trigger whose press state and value are
 * plain fields, so the test moves the device by assigning them between engine steps. Devices are
 * added and removed by calling the module's non-public connect and disconnect methods through
 * reflection. The tests read press counts, axis and delta pairs, and the last active controller
 * from the interaction's events and properties.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NUnit.Framework;
using Telrotra.Utils.InputHandling;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.InputHandling
{
    public class InputInteractionTests : EngineFixture
    {
        /// <summary>A device whose one button-with-axis reads what the test sets.</summary>
        private class VirtualController : BaseController
        {
            /// <summary>
            /// This id is shared by the controller's configuration and the interaction's binding,
            /// and both must use the same byte for the trigger to be matched.
            /// </summary>
            public const byte TRIGGER = 1;
            public bool Pressed;
            public float Value;

            /// <summary>
            /// The property initializer runs before the constructor body, so GetConfigurationForID
            /// can find this entry when the constructor registers the trigger.
            /// </summary>
            public override IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables { get; }
                = new[] { new InputInteractableConfiguration<ButtonAxis1D>("Trigger", TRIGGER) };

            public override bool IsConnected => true;

            public VirtualController()
            {
                // The lambdas read the fields on each call, so later assignments to Pressed and
                // Value reach the input system without registering again.
                RegisterInteractable(new ButtonAxis1D(GetConfigurationForID(TRIGGER), () => Pressed, () => Value));
            }
        }

        [Test]
        public void ButtonAxisInteraction_StaysIdleOnIdleDevices_AndReportsPressAndAxisOfTheDeviceThatMoved()
        {
            InputService input = GlobalServiceLocator.Instance.Get<InputService>();
            DesktopInputModule desktop = input.GetInputModule<DesktopInputModule>();
            input.ActiveInputModule = desktop;
            UnityCallbackService callbacks = GlobalServiceLocator.Instance.Get<UnityCallbackService>();

            // The escape interaction is bound to the keyboard, which nothing presses in the test,
            // so it checks that an idle device leaves its interaction up.
            var escape = new ButtonInteraction("BACK", input, callbacks, new List<KeyValuePair<Type, byte>> { new KeyValuePair<Type, byte>(typeof(KeyboardController), (byte)KeyboardController.ButtonId.Escape) });
            var trigger = new ButtonAxis1DInteraction("TRIGGER", input, callbacks, new List<KeyValuePair<Type, byte>> { new KeyValuePair<Type, byte>(typeof(VirtualController), VirtualController.TRIGGER) });
            var axisEvents = new List<(float axis, float delta)>();
            int presses = 0;
            trigger.AxisChangedEvent += (interaction, axis, delta) => axisEvents.Add((axis, delta));
            trigger.ButtonDownEvent += interaction => presses++;

            // A device plugged in after the interaction exists is picked up through the module's connect event.
            var pad = new VirtualController();
            // ConnectController is non-public on the generic base type, so it is looked up there
            // and invoked on the desktop module instance.
            typeof(BaseInputModule<IController>).GetMethod("ConnectController", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desktop, new object[] { pad });

            Engine.Step(3);
            Assert.That(escape.IsButtonDown, Is.False, "no key is held on the idle keyboard");
            Assert.That(presses, Is.EqualTo(0));
            Assert.That(axisEvents, Is.Empty);

            pad.Pressed = true;
            pad.Value = 0.5f;
            Engine.Step(1);
            Assert.That(presses, Is.EqualTo(1));
            Assert.That(trigger.IsButtonDown, Is.True);
            Assert.That(trigger.LastActiveController, Is.SameAs(pad));
            // Delta is measured from the previous axis value, so starting from 0 a value of 0.5
            // gives (0.5, 0.5).
            Assert.That(axisEvents, Is.EqualTo(new[] { (0.5f, 0.5f) }));

            pad.Value = 0.75f;
            Engine.Step(1);
            // Moving from 0.5 to 0.75 gives a delta of 0.25 while the button stays held.
            Assert.That(axisEvents[axisEvents.Count - 1], Is.EqualTo((0.75f, 0.25f)));
            Assert.That(presses, Is.EqualTo(1), "a held button is pressed once");
        }

        [Test]
        public void ATriggerHeldOnAPadThatIsUnplugged_ReportsItsAxisBackAtZero()
        {
            InputService input = GlobalServiceLocator.Instance.Get<InputService>();
            DesktopInputModule desktop = input.GetInputModule<DesktopInputModule>();
            input.ActiveInputModule = desktop;
            var trigger = new ButtonAxis1DInteraction("TRIGGER", input, GlobalServiceLocator.Instance.Get<UnityCallbackService>(), new List<KeyValuePair<Type, byte>> { new KeyValuePair<Type, byte>(typeof(VirtualController), VirtualController.TRIGGER) });
            var axisEvents = new List<(float axis, float delta)>();
            trigger.AxisChangedEvent += (interaction, axis, delta) => axisEvents.Add((axis, delta));
            // The pad is already pressed at 0.5 when connected, so there is no press edge to
            // watch, and only axis values are checked.
            var pad = new VirtualController { Pressed = true, Value = 0.5f };
            typeof(BaseInputModule<IController>).GetMethod("ConnectController", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desktop, new object[] { pad });

            Engine.Step(3);
            Assert.That(axisEvents[axisEvents.Count - 1].axis, Is.EqualTo(0.5f), "held steady");

            // Disconnecting through the same non-public path must make the interaction send a
            // final axis value of 0.
            typeof(BaseInputModule<IController>).GetMethod("DisconnectController", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desktop, new object[] { pad });
            Engine.Step(1);
            Assert.That(axisEvents[axisEvents.Count - 1].axis, Is.EqualTo(0f), "listeners hear the unplugged trigger let go");
        }
    }
}
