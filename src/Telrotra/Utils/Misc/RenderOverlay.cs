/*
 * Renders this object's cameras into a screen-sized texture and composites it on the GUI in two
 * layers. First comes the full-resolution texture tinted by overlayColor. Over it goes a
 * low-resolution copy drawn through bloomMat. Awake copies the three materials. On each repaint,
 * OnGUI downsamples the texture into a temporary render texture, draws both layers, then releases
 * the temporary texture.
 */
using UnityEngine;
using Telrotra.Utils.Misc;
using Telrotra.Utils.UI;

namespace Telrotra.Utils.Misc
{
	[RequireComponent(typeof(Camera))]
	public class RenderOverlay : MonoBehaviour
	{
		private RenderTexture _overlayTexture;

		[SerializeField]
		private float textureSize = 32;

		[SerializeField]
		private Color overlayColor = Color.white;
		
		public Material overlayMat;
		public Material blitMat;
		public Material bloomMat;

		private RenderTexture overlayTexture
		{
			get
			{
				// Created once, at the screen size of first use, and not rebuilt on resize;
				// GetComponentsInChildren also includes this object's own camera.
				if (_overlayTexture == null)
				{
					_overlayTexture = new RenderTexture(Mathf.RoundToInt(Screen.width), Mathf.RoundToInt(Screen.height), 32, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.sRGB);
					foreach (Camera cam in GetComponentsInChildren<Camera>())
					{
						cam.targetTexture = _overlayTexture;
					}


				}
				return _overlayTexture;
			}
		}

		private Texture2D _bloomTex;
		private Texture2D bloomTex
		{
			get
			{
				if (_bloomTex == null)
				{
					_bloomTex = new Texture2D(Mathf.RoundToInt(Screen.width * 0.2f), Mathf.RoundToInt(Screen.width * 0.2f), TextureFormat.RGB24, false);
				}
				return _bloomTex;
			}
		}

		private void Awake()
		{
		
			// Copies, so the SetFloat and SetColor calls below do not alter the shared material
			// assets.
			overlayMat = new Material(overlayMat);
			blitMat = new Material(blitMat);
			bloomMat = new Material(bloomMat);
			useGUILayout = false;
		}

		private void OnGUI()
		{
			GUI.depth = int.MaxValue;
			if (Event.current.type == EventType.Repaint)
			{
				Rect texRect = new Rect(0, 0, Screen.width, Screen.height);

				// The width is fixed to textureSize and the height follows the screen ratio; with
				// 32 at 1920x1080, the effect is 32x18.
				Vector2 effectSize = new Vector2(textureSize, ((float)Screen.height/Screen.width) * textureSize);
				blitMat.SetFloat("_TextureWidth", effectSize.x);
				blitMat.SetFloat("_TextureHeight", effectSize.y);
				bloomMat.SetFloat("_TextureWidth", effectSize.x);
				bloomMat.SetFloat("_TextureHeight", effectSize.y);
				// Fetched and released within the same repaint, so it must not be kept past this
				// block.
				RenderTexture tmpTex = RenderTexture.GetTemporary(Mathf.FloorToInt(effectSize.x), Mathf.FloorToInt(effectSize.y), 0);

				UnityEngine.Graphics.SetRenderTarget(tmpTex);
				GL.Clear(true, true, Color.yellow);
				UnityEngine.Graphics.Blit(overlayTexture, tmpTex, blitMat, 0);
				UnityEngine.Graphics.SetRenderTarget(null);
				GL.Clear(true, true, Color.clear);

				Imaging.SetColor(overlayMat, overlayColor);
				GUIUtils.Draw(texRect, overlayTexture, overlayMat);
				GUIUtils.Draw(texRect, tmpTex, bloomMat);

				RenderTexture.ReleaseTemporary(tmpTex);
			}
		}
	}
}
