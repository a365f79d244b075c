using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Audio. An AudioEvent on GlobalEvents plays its action's sound on a free channel of
    /// the 2D or 3D pool, a 3D one at the object it is paired with, and the paired object's later
    /// pause, unpause and stop reach that sound only.
    /// </summary>
    internal class AudioImplServiceTests : EngineFixture
    {
        private static AudioSource[] Playing(string pool)
        {
            return GameObject.Find("[AudioImplService] " + pool).GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).ToArray();
        }

        [Test]
        public void EventsPlayOnTheActionsPool_AndThePairedObjectPausesAndStopsItsOwnSound()
        {
            // The shipped sounds hold no clip (sound is not shipped): this test gives them one.
            Resources.Load<AudioAsset>("Audio/NoClip").SetClips(new[] { AudioClip.Create("placeholder", 10 * 44100, 1, 44100, false) });
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var leo = new GameObject("Leo");
            var raph = new GameObject("Raph");
            leo.transform.position = new Vector3(3f, 0f, 0f);
            raph.transform.position = new Vector3(-2f, 0f, 0f);
            const string jump = "HANGOUT/TURTLE/JUMP_SMALL";

            events.Invoke(new AudioEvent(AudioCommands.PLAY, AudioActions.BUTTON_PRESS));
            events.Invoke(new AudioEvent(AudioCommands.PLAY, jump, leo));
            events.Invoke(new AudioEvent(AudioCommands.PLAY, jump, raph));
            leo.transform.position = new Vector3(3f, 1f, 0f);
            Engine.Step();

            Assert.That(Playing("channel 2D").Length, Is.EqualTo(1));
            AudioSource[] turtles = Playing("channel 3D");
            Assert.That(turtles.Select(s => s.transform.position), Is.EquivalentTo(new[] { new Vector3(3f, 1f, 0f), new Vector3(-2f, 0f, 0f) }), "each follows its turtle");

            events.Invoke(new AudioEvent(AudioCommands.PAUSE, jump, leo));
            Assert.That(Playing("channel 3D").Length, Is.EqualTo(1), "Raph's jump plays on");
            events.Invoke(new AudioEvent(AudioCommands.UNPAUSE, jump, leo));
            Assert.That(Playing("channel 3D").Length, Is.EqualTo(2));
            events.Invoke(new AudioEvent(AudioCommands.STOP, jump, leo));
            Engine.Step();
            Assert.That(Playing("channel 3D").Select(s => s.transform.position), Is.EqualTo(new[] { new Vector3(-2f, 0f, 0f) }));
        }
    }
}
