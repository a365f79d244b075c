/*
 * Redirects every camera in the scene into a screen-sized offscreen texture, then draws that
 * texture on the GUI through a gamma material. Awake copies the material, pushes the static gamma
 * to the global _Gamma shader value, and creates a black clear camera. On each repaint, OnGUI
 * picks up newly appeared cameras and draws the previous frame's texture. It then points every
 * camera except the clear one at the texture. SetCameras toggles the tracked cameras in bulk.
 */
using System.Collections.Generic;
using Telrotra.Utils.UI;
using UnityEngine;

namespace Telrotra.Utils.Misc
{
	[RequireComponent(typeof(Camera))]
	public class GammaOverlay : MonoBehaviour
	{
		/// <summary>
		/// Shared by all instances; once the gamma setter has run, Awake no longer pushes _Gamma
		/// itself.
		/// </summary>
		private static bool gammaWasSet = false;
		[SerializeField]
		private static float _gamma = 1;
		public static float gamma
		{
			get { return _gamma; }
			set { _gamma=value; Shader.SetGlobalFloat("_Gamma", _gamma); gammaWasSet = true; }
		}

		private RenderTexture _overlayTexture;

		[SerializeField]
		private Material gammaMaterial;

		private RenderTexture overlayTexture
		{
			get
			{
				// Rebuilt whenever the screen size changes, after destroying the old texture;
				// cameras are pointed at the new one later in the same repaint.
				if (_overlayTexture == null
					|| _overlayTexture.width != Screen.width
					|| _overlayTexture.height != Screen.height)
				{
					if (_overlayTexture != null)
					{
						Destroy(_overlayTexture);
					}
					_overlayTexture = new RenderTexture(Mathf.RoundToInt(Screen.width), Mathf.RoundToInt(Screen.height), 32, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.sRGB);
				}
				return _overlayTexture;
			}
		}

		private Camera clearCam;
		private List<Camera> allCameras;

		private bool initialized = false;

		public void SetCameras(bool to, params Camera[] exceptions)
		{
			foreach (Camera cam in allCameras)
			{
				if (cam != clearCam && System.Array.IndexOf(exceptions, cam) < 0)
					cam.enabled = to;
			}
		}

		private void UpdateAllCameras()
		{
			foreach (Camera allCamera in Camera.allCameras)
			{
				if (!allCameras.Contains(allCamera))
					allCameras.Add(allCamera);
			}
		}

		private void Awake()
		{
			// Works on a copy, so changes to this material do not touch the shared asset.
			gammaMaterial = new Material(gammaMaterial);
			if (!gammaWasSet)
			{
				Shader.SetGlobalFloat("_Gamma", _gamma);
			}
			useGUILayout = false;
			// With culling mask 0 and depth -100, this camera renders nothing and draws first,
			// leaving a black background; it is never retargeted or toggled by SetCameras.
			clearCam = new GameObject("ClearCam", typeof(Camera)).GetComponent<Camera>();
			clearCam.cullingMask = 0;
			clearCam.depth = -100;
			clearCam.backgroundColor = Color.black;

			allCameras = new List<Camera>(Camera.allCameras);
		}

        private void OnDestroy()
		{
			Destroy(_overlayTexture);
		}

		private void OnGUI()
		{
			GUI.depth = int.MaxValue;
			if (Event.current.type == EventType.Repaint)
			{
				UpdateAllCameras();

				// Skipped on the very first repaint, when no camera has been pointed at the
				// texture yet.
				if (initialized)
				{
					Rect texRect = new Rect(0, 0, overlayTexture.width, overlayTexture.height);
					GL.Clear(true, true, Color.black);
					GUIUtils.Draw(texRect, overlayTexture, gammaMaterial);
				}

				foreach (Camera cam in allCameras)
				{
					if (cam != clearCam)
					{
						// Aspect follows the texture, since cameras render into it rather than the
						// screen; at 1920x1080 this gives 1.777.
						cam.aspect = (float)overlayTexture.width / overlayTexture.height;
						cam.targetTexture = overlayTexture;
					}
				}
				initialized = true;
			}
		}
	}
}
