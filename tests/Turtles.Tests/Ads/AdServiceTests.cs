/*
 * Tests of the ad service built around a dummy provider. One test drives an interstitial from the
 * request to its outcome, watching the started and finished events and the global audio pause. The
 * other runs a flow whose boot state holds the dummy-provider action and expects the flow to move
 * on. Both advance the engine frame by frame and wait on values that callbacks and event
 * subscribers set.
 */
using NUnit.Framework;
using Telrotra.Utils.Ads;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Ads
{
    internal class AdServiceTests : ServiceFixture
    {
        [Test]
        public void AnInterstitial_PausesTheAudioWhileItShows_AndReportsItsOutcome()
        {
            var ads = GlobalServiceLocator.Instance.Get<AdService>();
            // The name given here is what the started event is expected to carry as its
            // ProviderName.
            var provider = new DummyAdProvider(GlobalServiceLocator.Instance.Get<CoroutineService>(), "AdMob Dummy", 1f);
            ads.AddInterstitialProvider(provider);
            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            VideoAdStartedEvent started = null;
            VideoAdFinishedEvent finished = null;
            events.Subscribe<VideoAdStartedEvent>(e => started = e);
            events.Subscribe<VideoAdFinishedEvent>(e => finished = e);

            bool? watchedToTheEnd = null;
            // Only the first callback argument is kept. It is expected to be true when the ad
            // counts as watched to the end.
            ads.ShowInterstitial((f, available, clicked, rewarded, p) => watchedToTheEnd = f, AdZones.NONE);
            StepUntil(() => started != null);
            // One more frame runs after the start event before the pause is read.
            Engine.Step();
            Assert.That(started.ProviderName, Is.EqualTo("AdMob Dummy"));
            Assert.That(AudioListener.pause, Is.True);

            // The dummy display runs for 3 s and counts as watched.
            StepUntil(() => watchedToTheEnd.HasValue);
            Engine.Step();
            Assert.That(watchedToTheEnd, Is.True);
            Assert.That(finished.Finished && finished.WasAdAvailable, Is.True);
            Assert.That(AudioListener.pause, Is.False);
            // Once shown, the interstitial is expected to be used up, leaving no cached one for
            // the zone.
            Assert.That(ads.HasCachedInterstitialAvailable(AdZones.NONE), Is.False);
        }

        [Test]
        public void TheDummyAdAction_NotShownOnDevice_LetsItsFlowGoOn()
        {
            // With showOnDevice false and a zero fail chance, the action is expected not to hold
            // the flow in Boot.
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Boot", FlowTestData.Action<AddDummyAdProviderAction>("{\"showOnDevice\":false,\"requestFailChance\":0}"))
                .State("Home")
                .Link("Boot", "Home")
                .Build());
            // Three frames are enough for the flow to leave Boot and reach Home.
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Home"));
        }
    }
}
