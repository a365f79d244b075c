using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// Extra camera color renderer.
	/// This renderer creates a new camera and a GUITexture as overlay
	/// </summary>
	public class ExtraCameraColorRenderer : ICameraColorRenderer, System.IDisposable
	{
		/// <summary>
		/// A depth of 80 renders after every camera of lower depth, so the overlay lands on top of
		/// their image.
		/// </summary>
		public ExtraCameraColorRenderer(float depth = 80f)
		{
			GameObject fadeController = new GameObject("FaderCamera");
			// A layer named "FadeCameraLayer" must exist in the project's layer settings for this
			// camera to cull correctly.
			fadeController.layer = LayerMask.NameToLayer("FadeCameraLayer");
			fadeCamera = fadeController.AddComponent<Camera>();
			fadeCamera.depth = depth;
            // Clearing only depth keeps what earlier cameras drew, so the tint is composited over
            // the scene.
            this.fadeCamera.clearFlags = CameraClearFlags.Depth;
            this.fadeCamera.cullingMask = 1 << LayerMask.NameToLayer("FadeCameraLayer");

            fadeTexture = fadeCamera.gameObject.AddComponent<GUITexture>();
			fadeTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
			// A 1×1 white texture tinted by fadeTexture.color gives a solid fill of any colour and
			// alpha.
			Texture2D tex = new Texture2D(1, 1);
			tex.SetPixel(0, 0, Color.white);
			tex.Apply();
            fadeTexture.texture = tex;
            // Kept across scene loads so a fade can span a scene change.
            Object.DontDestroyOnLoad(fadeCamera.gameObject);

			fadeController.AddComponent<GUILayer>();
		}

		#region ICameraColorRenderer implementation

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
            currentColor = Color.clear;
            Camera.onPostRender -= OnCameraPostRender;
            fadeCamera.gameObject.SetActive(false);
		}
        
		/// <summary>
		/// Sets the color.
		/// </summary>
		/// <param name="color">Color.</param>
		public void SetColor(Color color)
		{
			currentColor = color;
            // Removing before adding keeps exactly one handler, however often SetColor is called.
            Camera.onPostRender -= OnCameraPostRender;
            Camera.onPostRender += OnCameraPostRender;
            fadeCamera.gameObject.SetActive(true);
		}

		/// <summary>
		/// Disposes of the additional camera used by us to do fades.
		/// </summary>
		public void Dispose()
		{
            Camera.onPostRender -= OnCameraPostRender;
            Object.Destroy(fadeCamera.gameObject);
		}

		#endregion

		#region GUI
		/// <summary>
		/// Raises the camera post render event.
		/// </summary>
		/// <param name="cam">Cam.</param>
		private void OnCameraPostRender(Camera cam)
		{
			// Drawing happens only in play mode.
			if (Application.isPlaying) 
			{
				DrawColor ();
			}
		}

		/// <summary>
		/// Draws the color.
		/// </summary>
		private void DrawColor()
		{
			// The inset is refreshed on each render so the overlay follows changes in screen size.
			fadeTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
			fadeTexture.color = currentColor;
		}
		#endregion

		/// <summary>
		/// Camera instance, only used when <see cref="ExtraCameraColorRenderer"/> is active
		/// </summary>
		private Camera fadeCamera;
		/// <summary>
		/// Texture instance, only used when <see cref="ExtraCameraColorRenderer"/> is active
		/// </summary>
		private GUITexture fadeTexture;

		/// <summary>
		/// The current fade color
		/// </summary>
		private Color currentColor;
	}
}
