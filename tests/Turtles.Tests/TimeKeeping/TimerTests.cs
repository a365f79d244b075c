/*
 * Tests Timer's progress, expiry and bool conversion as engine frames pass. It also tests how
 * TimeManagerService pause keys set Time.timeScale to 0, which holds scaled timers while unscaled
 * ones keep running. The frame counts imply 1/60 s per frame, and restoring the time scale is
 * checked both on the last unpause and on disposing the locator.
 */
using NUnit.Framework;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;
using Timer = Telrotra.Utils.TimeKeeping.Timer;

namespace Turtles.Tests.TimeKeeping
{
    public class TimerTests : EngineFixture
    {
        [Test]
        public void Timer_RunsUntilItsDuration_ThenExpires_WhileTimeGoesOn()
        {
            // These five frames pass before the timer exists and do not count, since it measures
            // from its creation.
            Engine.Step(5);
            var timer = new Timer(0.5f);
            Assert.That(new Timer(0).expired, Is.True, "a zero duration is expired at once");

            // At 1/60 s per frame, 15 frames = 0.25 s, which is half of the 0.5 s duration.
            Engine.Step(15);
            Assert.That(timer.progress, Is.EqualTo(0.5f).Within(1e-3f));
            Assert.That(timer.expired, Is.False);
            Assert.That((bool)timer, Is.True);

            // 15 + 45 = 60 frames since creation, so 1 s, twice the duration.
            Engine.Step(45);
            Assert.That(timer.expired, Is.True);
            Assert.That((bool)timer, Is.False);
            // progress is capped at 1 even though time has run past the duration.
            Assert.That(timer.progress, Is.EqualTo(1f));
            Assert.That(timer.time, Is.EqualTo(1f).Within(1e-3f), "time is not clamped to the duration");
        }

        [Test]
        public void PauseModifiers_HoldScaledTime_UntilTheLastOneIsRemoved()
        {
            var timeManager = GlobalServiceLocator.Instance.Get<TimeManagerService>();
            // Set before pausing so the test can check that this same scale returns on unpause.
            Time.timeScale = 0.5f;
            var scaled = new Timer(1f);
            var unscaled = new Timer(1f, true);
            object menu = new object(), focusLoss = new object();

            timeManager.AddPauseTimeModifier(menu);
            timeManager.AddPauseTimeModifier(focusLoss);
            timeManager.AddPauseTimeModifier(menu);
            Assert.That(timeManager.Paused, Is.True);
            Assert.That(Time.timeScale, Is.EqualTo(0f));

            // 30 frames = 0.5 s. The scaled timer gains nothing at scale 0, while the unscaled one
            // reaches half of its 1 s.
            Engine.Step(30);
            Assert.That(scaled.time, Is.EqualTo(0f));
            Assert.That(unscaled.progress, Is.EqualTo(0.5f).Within(1e-3f));

            timeManager.RemoveTimeModifier(menu);
            Assert.That(timeManager.Paused, Is.True, "a key added twice counts once, and another pause remains");
            timeManager.RemoveTimeModifier(focusLoss);
            Assert.That(timeManager.Paused, Is.False);
            Assert.That(Time.timeScale, Is.EqualTo(0.5f));

            Engine.Step(30);
            // At scale 0.5, 30 frames of 1/60 s add 0.25 s, and the paused frames added nothing.
            Assert.That(scaled.time, Is.EqualTo(0.25f).Within(1e-3f));

            // Disposing the locator while paused (as DisposeGlobalServiceLocatorAction does) gives
            // the time scale back.
            timeManager.AddPauseTimeModifier(menu);
            GlobalServiceLocator.Instance.Dispose();
            Assert.That(Time.timeScale, Is.EqualTo(0.5f));
        }
    }
}
