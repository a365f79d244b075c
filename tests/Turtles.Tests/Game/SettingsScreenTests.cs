/*
 * Spawns the settings screen in a one-state flow and checks its audio toggle against the mixer's
 * master volume and the AudioEvents published. It then restarts the engine and locator to check
 * that the choice persists. ShowSettings builds the flow, steps two frames and returns the toggle
 * found under the screen's clone.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The settings screen. Sound starts on; the toggle mutes the master volume at once,
    /// with its click sound, and the choice is kept for the next start, whose screen shows it.
    /// </summary>
    internal class SettingsScreenTests : EngineFixture
    {
        private static Toggle ShowSettings()
        {
            StartMainFlow(FlowTestData.Flow("CoreFlow").State("Settings", Spawn(SettingsScreenGuid)).Build());
            Engine.Step(2);
            return Find<Toggle>("SettingsScreen(Clone)/AudioToggle");
        }

        [Test]
        public void TheAudioToggleMutesTheMasterVolume_AndTheNextStartKeepsItMuted()
        {
            var sounds = new List<string>();
            // The handler is subscribed before the screen spawns, so a sound from restoring the
            // toggle would be caught. The list must stay empty until the click.
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<AudioEvent>(e => sounds.Add(e.AudioCommand + " " + e.AudioAction));
            Toggle audio = ShowSettings();
            var mixer = GlobalServiceLocator.Instance.Get<AudioMixerService>();
            Assert.That(audio.isOn, Is.True, "a first run has sound on");
            Assert.That(mixer.MasterVolume, Is.EqualTo(1f));
            Assert.That(sounds, Is.Empty, "restoring the toggle plays nothing");

            Click(audio);
            // The volume is read right after the click, with no frame stepped, so muting must
            // happen inside the click.
            Assert.That(mixer.MasterVolume, Is.EqualTo(0f));
            Assert.That(audio.GetComponent<Animator>().GetBool(Animator.StringToHash("AudioOn")), Is.False);
            Assert.That(sounds, Is.EqualTo(new[] { "PLAY " + AudioActions.BUTTON_PRESS }));

            // Reset, DisposeLocator and Start act as a relaunch. The new screen's toggle and the
            // mixer must both reflect the saved choice.
            Engine.Reset();
            DisposeLocator();
            Engine.Start();
            Toggle next = ShowSettings();
            Assert.That(next.isOn, Is.False);
            Assert.That(next.GetComponent<Animator>().GetBool(Animator.StringToHash("AudioOn")), Is.False);
            Assert.That(GlobalServiceLocator.Instance.Get<AudioMixerService>().MasterVolume, Is.EqualTo(0f));
        }
    }
}
