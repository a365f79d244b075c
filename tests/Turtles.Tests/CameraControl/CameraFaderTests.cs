/*
 * Tests CameraFaderService by handing it a renderer and advancing engine frames with Engine.Step.
 * The timings assume about 60 steps per second, so 30 steps are half a second. The recording
 * renderer keeps every colour it is asked to draw and whether the screen was last cleared; the
 * last test instead uses ExtraCameraColorRenderer and finds its overlay by the name FaderCamera.
 */
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.CameraControl;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.CameraControl
{
    public class CameraFaderTests : EngineFixture
    {
        /// <summary>Records what the fader asks to draw.</summary>
        private class RecordingRenderer : ICameraColorRenderer
        {
            public readonly List<Color> Colors = new List<Color>();
            public bool Cleared;
            /// <summary>
            /// Drawing a colour resets Cleared, so a fade that follows a clear counts as shown
            /// again.
            /// </summary>
            public void SetColor(Color color) { Colors.Add(color); Cleared = false; }
            public void Clear() { Cleared = true; }
            public void Dispose() { }
        }

        [Test]
        public void Fade_ProgressesOverItsDuration_StaysDrawn_AndOnlyItsOwnerRemovesIt()
        {
            CameraFaderService fader = GlobalServiceLocator.Instance.Get<CameraFaderService>();
            RecordingRenderer renderer = new RecordingRenderer();
            fader.ChangeCameraColorRenderer(renderer);
            object owner = new object();

            fader.AddFade(Color.black, 1f, owner);
            // 30 steps of a 1 second fade are about half its duration, so the alpha is expected
            // near 0.5.
            Engine.Step(30);
            Assert.That(renderer.Colors[renderer.Colors.Count - 1].a, Is.EqualTo(0.5f).Within(0.05f), "half-way after half the duration");

            // With 70 steps in all the fade has run past its end, and the colour is expected to be
            // fully opaque black.
            Engine.Step(40);
            Assert.That(renderer.Colors[renderer.Colors.Count - 1], Is.EqualTo(Color.black));
            Assert.That(renderer.Cleared, Is.False, "a fade in stays drawn");

            Assert.That(fader.RemoveFade(0.5f, new object()), Is.Null, "another identifier cannot remove it");
            // Only the object given to AddFade removes the fade; a 0.5 second fade out needs about
            // 30 steps, so 40 are enough.
            fader.RemoveFade(0.5f, owner);
            Engine.Step(40);
            Assert.That(renderer.Cleared, Is.True, "the fade out clears the screen at its end");
        }

        [Test]
        public void DisablingAllFades_FadesOutTheRunningFade()
        {
            CameraFaderService fader = GlobalServiceLocator.Instance.Get<CameraFaderService>();
            RecordingRenderer renderer = new RecordingRenderer();
            fader.ChangeCameraColorRenderer(renderer);

            fader.AddFade(Color.black, 1f, new object());
            Engine.Step(30);
            // The fade out starts from the alpha reached so far, about 0.5: 15 steps are half of
            // 0.5 seconds, which leaves about 0.25; 30 more steps end it.
            fader.DisableAllCurrentFades(0.5f);
            Engine.Step(15);
            Assert.That(renderer.Colors[renderer.Colors.Count - 1].a, Is.EqualTo(0.25f).Within(0.05f), "half-way out from where the fade had reached");
            Engine.Step(30);
            Assert.That(renderer.Cleared, Is.True);
        }

        [Test]
        public void TheExtraCameraOverlay_ShowsAgainForAFadeAfterAnEarlierOneWasCleared()
        {
            CameraFaderService fader = GlobalServiceLocator.Instance.Get<CameraFaderService>();
            fader.ChangeCameraColorRenderer(new ExtraCameraColorRenderer());
            object owner = new object();

            // A 0.5 second fade needs about 30 steps, so each Step(40) lets the fade in or the
            // fade out run to its end.
            fader.AddFade(Color.black, 0.5f, owner);
            Engine.Step(40);
            fader.RemoveFade(0.5f, owner);
            Engine.Step(40);
            Assert.That(GameObject.Find("FaderCamera"), Is.Null, "the cleared overlay is hidden");

            fader.AddFade(Color.black, 0.5f, owner);
            Engine.Step(40);
            Assert.That(GameObject.Find("FaderCamera"), Is.Not.Null, "the next fade shows the overlay again");
        }
    }
}
