/*
 * Tests of the audio layer on a running engine. They cover a channel pool that plays commands on
 * free channels, drops them or takes the oldest channel when full, a volume envelope shaping
 * playback over time, random clip choice without repeats, a component that plays while enabled,
 * and a named track that cross-fades. Timing is counted in frames. The asserts expect 60 frames
 * per second: a 1 s fade is complete after 60 frames and half done after 30.
 */
using System.Reflection;
using NUnit.Framework;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Audio
{
    public class AudioTests : EngineFixture
    {
        /// <summary>An asset of one clip lasting the given seconds.</summary>
        private static AudioAsset Asset(string clipName, float seconds)
        {
            AudioAsset asset = ScriptableObject.CreateInstance<AudioAsset>();
            asset.SetClips(new[] { AudioClip.Create(clipName, (int)(seconds * 44100), 1, 44100, false) });
            return asset;
        }

        private static ChanneledAudio Channels(int count)
        {
            ChanneledAudio channels = new GameObject("channels").AddComponent<ChanneledAudio>();
            // Init gets the number of channels to create. The second argument is null here.
            channels.Init(count, null);
            return channels;
        }

        [Test]
        public void PlayCommand_ReachesAFreeChannelsAudioSource_AndFreesItWhenTheClipEnds()
        {
            ChanneledAudio channels = Channels(2);
            PlayCommand command = new PlayCommand(Asset("beep", 0.5f)) { Volume = 0.8f };

            AudioPlayer player = channels.TryPlay(command, false);

            AudioSource source = player.GetComponent<AudioSource>();
            Assert.That(source.clip.name, Is.EqualTo("beep"));
            Assert.That(source.isPlaying, Is.True);
            Assert.That(source.volume, Is.EqualTo(0.8f).Within(1e-4f));
            Assert.That(new AudioPlayerInformation(player).IsPlaying, Is.True);
            Assert.That(channels.IsPlaying, Is.True);

            // 40 frames are about 0.67 s at 60 per second, past the clip's 0.5 s.
            Engine.Step(40);
            Assert.That(player.IsPlaying, Is.False, "a half-second clip has ended after 40 frames");
            Assert.That(channels.IsPlaying, Is.False);
            // The freed channel is reused, so the next command gets back the same player.
            Assert.That(channels.TryPlay(new PlayCommand(Asset("next", 1f)), false), Is.SameAs(player), "its channel is free again");
        }

        [Test]
        public void BusyChannels_DropANewCommand_OrGiveUpTheOldestWhenAskedTo()
        {
            ChanneledAudio channels = Channels(2);
            AudioPlayer first = channels.TryPlay(new PlayCommand(Asset("first", 5f)), false);
            // This frame makes the first sound start earlier than the second, which the steal
            // below depends on.
            Engine.Step(1);
            AudioPlayer second = channels.TryPlay(new PlayCommand(Asset("second", 5f)), false);

            Assert.That(second, Is.Not.SameAs(first));
            // With both channels busy and stealing off, TryPlay gives null and nothing plays.
            Assert.That(channels.TryPlay(new PlayCommand(Asset("dropped", 5f)), false), Is.Null);

            // With stealing on, the channel started longest ago is given up and its source
            // switches to the new clip.
            AudioPlayer stolen = channels.TryPlay(new PlayCommand(Asset("stealer", 5f)), true);
            Assert.That(stolen, Is.SameAs(first), "the channel started longest ago gives way");
            Assert.That(first.GetComponent<AudioSource>().clip.name, Is.EqualTo("stealer"));
            Assert.That(second.GetComponent<AudioSource>().clip.name, Is.EqualTo("second"));
        }

        [Test]
        public void Envelope_DelaysAndFadesIn_AndStopReleasesOverItsReleaseTime()
        {
            PlayCommand command = new PlayCommand(Asset("pad", 10f));
            // The delay, attack, hold, decay, sustain and release values are 0.5 s, 0.5 s, 0, 0, 1
            // and 0.5 s.
            command.VolumeEnvelope = new DAHDSR(0.5f, 0.5f, 0f, 0f, 1f, 0.5f);
            AudioPlayer player = Channels(1).TryPlay(command, false);
            AudioSource source = player.GetComponent<AudioSource>();

            // Frame 15 is 0.25 s in, inside the 0.5 s delay, so the source has not started yet.
            Engine.Step(15);
            Assert.That(source.isPlaying, Is.False, "still in its delay");
            Assert.That(player.IsPlaying, Is.True, "a delayed sound holds its channel");

            // Frame 45 is 0.75 s in, 0.25 s into the 0.5 s attack, so the volume is about 0.5.
            Engine.Step(30);
            Assert.That(source.isPlaying, Is.True);
            Assert.That(source.volume, Is.EqualTo(0.5f).Within(0.05f), "halfway through the attack");

            // Frame 75 is 1.25 s in, past the attack, so the volume holds at the sustain level of
            // 1.
            Engine.Step(30);
            Assert.That(source.volume, Is.EqualTo(1f).Within(1e-4f));

            player.Stop();
            // 15 frames are 0.25 s of the 0.5 s release, which halves the volume from 1.
            Engine.Step(15);
            Assert.That(source.volume, Is.EqualTo(0.5f).Within(0.05f), "halfway through the release");
            Assert.That(player.IsPlaying, Is.True);

            // 31 frames after Stop run past the 30-frame release, so the channel and the source
            // both end.
            Engine.Step(16);
            Assert.That(player.IsPlaying, Is.False);
            Assert.That(source.isPlaying, Is.False);
        }

        [Test]
        public void PreventRepetition_NeverDrawsTheSameClipTwiceInARow()
        {
            AudioCommandService commands = GlobalServiceLocator.Instance.Get<AudioCommandService>();
            // The name is fully qualified because UnityEngine has its own AudioConfiguration.
            // There are three clips of one sample each.
            Telrotra.Utils.Audio.AudioConfiguration configuration = new Telrotra.Utils.Audio.AudioConfiguration
            {
                Clips = new[] { AudioClip.Create("a", 1, 1, 44100, false), AudioClip.Create("b", 1, 1, 44100, false), AudioClip.Create("c", 1, 1, 44100, false) },
                PreventRepetition = true
            };

            AudioClip previous = commands.GetRandomClip(configuration);
            // Each of 50 draws is compared with the draw just before it.
            for (int i = 0; i < 50; i++)
            {
                AudioClip clip = commands.GetRandomClip(configuration);
                Assert.That(clip, Is.Not.SameAs(previous));
                previous = clip;
            }
        }

        [Test]
        public void SimpleAudioPlayer_PlaysItsAssetWhileEnabled()
        {
            GameObject go = new GameObject("simple");
            // The object starts inactive, so the private asset field is set by reflection before
            // the component is first enabled.
            go.SetActive(false);
            SimpleAudioPlayer simple = go.AddComponent<SimpleAudioPlayer>();
            typeof(SimpleAudioPlayer).GetField("asset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(simple, Asset("loop", 1f));

            go.SetActive(true);
            Engine.Step(1);
            Assert.That(go.GetComponent<AudioSource>().clip.name, Is.EqualTo("loop"));
            Assert.That(simple.IsPlaying, Is.True);

            go.SetActive(false);
            // Disabling is expected to stop playback at once, with no engine step.
            Assert.That(simple.IsPlaying, Is.False);
            Assert.That(go.GetComponent<AudioSource>().isPlaying, Is.False);
        }

        [Test]
        public void AudioTrack_CrossFadesToANewAsset_OnTheSameContext()
        {
            // A new AudioTrackControls is made for each call. The context name alone ties them to
            // the same track, so Current can be read from a fresh instance.
            new AudioTrackControls("menu").Play(Asset("theme", 30f), 1f, false);
            AudioPlayer theme = new AudioTrackControls("menu").Current;
            Engine.Step(60);
            Assert.That(theme.GetComponent<AudioSource>().volume, Is.EqualTo(1f).Within(1e-4f), "faded in over a second");

            new AudioTrackControls("menu").Play(Asset("battle", 30f), 1f, false);
            AudioPlayer battle = new AudioTrackControls("menu").Current;
            Assert.That(battle, Is.Not.SameAs(theme));

            // 30 frames into the 1 s cross-fade, the old and new sources are each near 0.5.
            Engine.Step(30);
            Assert.That(theme.GetComponent<AudioSource>().volume, Is.EqualTo(0.5f).Within(0.05f));
            Assert.That(battle.GetComponent<AudioSource>().volume, Is.EqualTo(0.5f).Within(0.05f));

            // 61 frames after the second Play the fade is over, and the old player has stopped.
            Engine.Step(31);
            Assert.That(theme.IsPlaying, Is.False);
            Assert.That(battle.GetComponent<AudioSource>().clip.name, Is.EqualTo("battle"));
        }
    }
}
