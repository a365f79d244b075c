using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// GL camera color renderer. Renders out a clear color using GL functions
	/// </summary>
	public class GLCameraColorRenderer : ICameraColorRenderer, System.IDisposable
	{
		public GLCameraColorRenderer()
		{
            // The "Unlit/Transparent Color" shader must be available at runtime for Shader.Find to
            // return it.
            fadeMaterial = new Material(Shader.Find("Unlit/Transparent Color"));
            fadeMaterialColorID = Shader.PropertyToID("color");
		}

		#region ICameraColorRenderer implementation
        public void Dispose()
        {
          Camera.onPostRender -= OnCameraPostRender;
        }

        public void SetColor(Color color)
        {
        	currentColor = color;
            // Removing before adding keeps exactly one handler, however often SetColor is called.
            Camera.onPostRender -= OnCameraPostRender;
            Camera.onPostRender += OnCameraPostRender;
        }

        public void Clear()
        {
            currentColor = Color.clear;
            Camera.onPostRender -= OnCameraPostRender;
        }
		#endregion

		#region GL
		/// <summary>
		/// Camera.onPostRender fires for every camera that renders, so the quad is drawn once per
		/// camera each frame.
		/// </summary>
		private void OnCameraPostRender(Camera cam)
		{
			if (Application.isPlaying) 
			{
				DrawColor ();
			}
		}

		private void DrawColor()
		{
            fadeMaterial.SetColor(fadeMaterialColorID, currentColor);
            fadeMaterial.SetPass(0);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.LoadProjectionMatrix(Matrix4x4.identity);
			// The quad spans -1 to 1 on both axes.
			GL.Begin (GL.QUADS);
            GL.Vertex3(-1f, -1f, 0);
			GL.Vertex3(1f, -1f, 0);
			GL.Vertex3(1f, 1f, 0);
			GL.Vertex3(-1f, 1f, 0);
			GL.End();
			GL.PopMatrix();
		}
        #endregion

        /// <summary>
        /// The current color
        /// </summary>
        private Color currentColor;

        /// <summary>
        /// Material for the gl rendering
        /// </summary>
        private Material fadeMaterial;

        /// <summary>
        /// integer id to speed up the rendering setting the color in the material
        /// </summary>
        private int fadeMaterialColorID = -1;
    }
}
