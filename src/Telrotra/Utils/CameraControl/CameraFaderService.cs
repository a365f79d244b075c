using System;
using System.Collections;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// Service for doing fades using the <see cref="CameraFaderService"/>
	/// </summary>
	public class CameraFaderService :IService, IDisposable
	{
		/// <summary>
		/// This is how we can use the fader from a service
		/// </summary>
		public ICameraColorRenderer CameraColorRenderer { get { return cameraColorRenderer; } }

		/// <summary>
		/// Starts on the GL renderer with a fully transparent black. A renderer swapped in later is
		/// given this colour before any fade runs.
		/// </summary>
		public CameraFaderService (ICoroutineService coroutines)
		{
			coroutineService = coroutines;
			// Default is our GL renderer
			cameraColorRenderer = new GLCameraColorRenderer ();
			currentColor = Color.black;
			currentColor.a = 0;
			emptyColor = new Color (0, 0, 0, 0);
		}

		/// <summary>
		/// Change the way we render the color, ExtraCameraColorRenderer uses another camera, GLCameraColorRenderer uses GL
		/// </summary>
		/// <param name="newCameraColorRenderer">New camera color renderer.</param>
		public void ChangeCameraColorRenderer (ICameraColorRenderer newCameraColorRenderer)
		{
			// The old renderer is disposed first so it stops hooking post-render. The new renderer
			// must not be null, because SetColor is called on it at once.
			if (cameraColorRenderer != null)
			{
				cameraColorRenderer.Dispose ();
			}
			cameraColorRenderer = newCameraColorRenderer;
			cameraColorRenderer.SetColor (currentColor);
		}


		/// <summary>
		/// Does a fade IN
		/// </summary>
		/// <returns>The fade.</returns>
		/// <param name="to">To.</param>
		/// <param name="time">Time.</param>
		/// <param name="identifier">Identifier.</param>
		public YieldInstruction AddFade (Color to, float time, object identifier)
		{
			// Starts from transparent black, so the fade rises from nothing to the given colour.
			return AddFade (to, emptyColor, time, identifier);
		}

		/// <summary>
		/// Does a fade IN and sets the input color
		/// </summary>
		/// <returns>The fade.</returns>
		/// <param name="to">To.</param>
		/// <param name="time">Time.</param>
		/// <param name="identifier">Identifier.</param>
		public YieldInstruction AddFade (Color to, Color from, float time, object identifier)
		{
			// Stopping this service's context first means only one fade coroutine runs at a time.
			// A newer AddFade or RemoveFade always cancels the previous one.
			coroutineService.StopContext (this);
			// The target alpha decides the type. Any alpha above zero is IN and stays drawn when
			// done. Alpha 0 is OUT, so DoFade clears the renderer and drops currentFade at the
			// end.
			currentFade = new FadeData (to, from, time, identifier, (to.a > 0) ? FadeData.FadeType.IN : FadeData.FadeType.OUT);
			return coroutineService.StartCoroutine (DoFade (currentFade), this, string.Format ("CameraFader{0} IN", identifier));
		}

		/// <summary>
		/// Removes a fade 
		/// </summary>
		/// <param name="time">Time.</param>
		/// <param name="identifier">Identifier.</param>
		public YieldInstruction RemoveFade (float time, object identifier)
		{
			// Only the identifier that started the current fade can remove it. With no fade or
			// another identifier nothing changes and null is returned.
			if (currentFade == null || !currentFade.Identifier.Equals (identifier))
			    return null;
			// A time of zero or less removes the fade at once, with no fade out.
			if (time <= 0)
			{
				coroutineService.StopContext (this);
				currentFade = null;
				cameraColorRenderer.Clear ();
				return null;
			}

			coroutineService.StopContext (this);
			// Fades out from the colour the current fade had reached, so removing mid-fade does
			// not jump. The new fade's identifier is "", so the old identifier no longer matches
			// it.
			currentFade = new FadeData (Color.clear, currentFade.CurrentColor, time, "", FadeData.FadeType.OUT);
			return coroutineService.StartCoroutine (DoFade (currentFade), this, string.Format ("CameraFader{0} OUT", identifier));
		}

		/// <summary>
		/// Disables all current fades
		/// </summary>
		/// <param name="time">Time.</param>
		public void DisableAllCurrentFades (float time = -1f)
		{
			// The default of -1 takes this branch and clears at once.
			if (time <= 0)
			{
				coroutineService.StopContext (this);
				currentFade = null;
				cameraColorRenderer.Clear ();
				return;
			}

			if (currentFade == null)
			    return;
			coroutineService.StopContext (this);
			currentFade = new FadeData (Color.clear, currentFade.CurrentColor, time, "", FadeData.FadeType.OUT);
			coroutineService.StartCoroutine (DoFade (currentFade), this, "CameraFader OUT");
		}

		private IEnumerator DoFade (FadeData fade)
		{
			if (!fade.Empty)
			{
				// A duration of zero or less skips the timer, and the target colour is set in one
				// step.
				if (fade.Duration > 0)
				{
					Timer t = new Timer (fade.Duration, true);
					while(t)
					{
						// For example, with a 2 s duration at 1 s, progress is 0.5 and the colour
						// is halfway from start to target.
						fade.CurrentColor = Color.Lerp (fade.StartColor, fade.TargetColor, t.progress);
						cameraColorRenderer.SetColor (fade.CurrentColor);
						yield return null;
					}
				}
				cameraColorRenderer.SetColor (fade.TargetColor);
			}

			// Only OUT fades clear themselves. An IN fade keeps its target drawn until RemoveFade
			// or DisableAllCurrentFades.
			if (fade.CurrentFadeType == FadeData.FadeType.OUT)
			{
				currentFade = null;
				cameraColorRenderer.Clear ();
			}
		}

		/// <summary>
		/// The structure sent to the coroutine, supports cross scene, hence ICoroutineContext interface
		/// </summary>
		private class FadeData: ICrossSceneCoroutineContext
		{
			public enum FadeType
			{
				IN,
				OUT
			}

			/// <summary>
			/// Gets or sets the target color.
			/// </summary>
			/// <value>The target color.</value>
			public Color TargetColor { get; set; }
			/// <summary>
			/// Gets or sets the color of the current.
			/// </summary>
			/// <value>The color of the current.</value>
			public Color CurrentColor { get; set; }
			/// <summary>
			/// Gets or sets the color of the start.
			/// </summary>
			/// <value>The color of the start.</value>
			public Color StartColor { get; set; }
			/// <summary>
			/// Gets or sets the duration.
			/// </summary>
			/// <value>The duration.</value>
			public float Duration { get; set; }
			/// <summary>
			/// Gets or sets the identifier.
			/// </summary>
			/// <value>The identifier.</value>
			public object Identifier { get; set; }
			/// <summary>
			/// Gets or sets the type of the current fade.
			/// </summary>
			/// <value>The type of the current fade.</value>
			public FadeType CurrentFadeType { get; set; }
			/// <summary>
			/// Gets or sets a value indicating whether this <see cref="FadeData"/> is empty.
			/// </summary>
			/// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
			public bool Empty { get; set; }

			/// <summary>
			/// CurrentColor starts at the start colour, so a removal before the first frame fades
			/// out from there.
			/// </summary>
			public FadeData (Color targetCol, Color startCol, float duration, object identifier, FadeType type)
			{
				TargetColor = targetCol;
				Duration = duration;
				Identifier = identifier;
				StartColor = startCol;
				CurrentFadeType = type;
				CurrentColor = startCol;
			}
		}

		/// <summary>
		/// The coroutine service instance
		/// </summary>
		private ICoroutineService coroutineService;
		/// <summary>
		/// A reference to the camera color renderer
		/// This is what is used to render out the color
		/// </summary>
		private ICameraColorRenderer cameraColorRenderer;
		/// <summary>
		/// The current fade
		/// </summary>
		private FadeData currentFade;

		/// <summary>
		/// The current color
		/// </summary>
		private Color currentColor;
		/// <summary>
		/// The empty/black(ish) color
		/// </summary>
		private Color emptyColor;

		/// <summary>
		/// The renderer is set to null here, so the service must not be used for fades after
		/// Dispose.
		/// </summary>
		public void Dispose() {
			currentFade = null;
			cameraColorRenderer.Dispose();
			cameraColorRenderer = null;
		}
	}
}
