using UnityEngine;

namespace Telrotra.Utils.UI
{
    /// <summary>
    /// Immediate-mode drawing in GUI coordinates (pixels, y growing downward), for use from OnGUI
    /// during the repaint event.
    /// </summary>
    public static class GUIUtils
    {
        private static Material lineMaterial;

        /// <summary>
        /// Unlit vertex-coloured material that GL lines are drawn with, made on first use.
        /// </summary>
        private static Material LineMaterial
        {
            get
            {
                if (lineMaterial == null)
                {
                    lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
                    lineMaterial.hideFlags = HideFlags.HideAndDontSave;
                }
                return lineMaterial;
            }
        }

        /// <summary>
        /// Draws a line through the points in order, in GUI.color. Fewer than two points draw
        /// nothing.
        /// </summary>
        public static void DrawLine(Vector2[] points)
        {
            if (points == null || points.Length < 2)
            {
                return;
            }

            LineMaterial.SetPass(0);
            GL.PushMatrix();
            // Normalized screen space: x from 0 at the left, y from 0 at the bottom, so GUI y is
            // flipped.
            GL.LoadOrtho();
            GL.Begin(GL.LINES);
            GL.Color(GUI.color);
            for (int i = 1; i < points.Length; i++)
            {
                GL.Vertex3(points[i - 1].x / Screen.width, 1f - points[i - 1].y / Screen.height, 0f);
                GL.Vertex3(points[i].x / Screen.width, 1f - points[i].y / Screen.height, 0f);
            }
            GL.End();
            GL.PopMatrix();
        }

        /// <summary>
        /// Draws the texture stretched over the rect through the material.
        /// </summary>
        public static void Draw(Rect rect, Texture texture, Material material)
        {
            UnityEngine.Graphics.DrawTexture(rect, texture, material);
        }
    }
}
