// Stand-in of the Unity engine (UnityEngine.UI): Graphic, Image, RawImage, Text. Nothing is drawn: each keeps what it
// is given (an Image its sprite and colour, a Text its text) and reports it back. Meshes are never rebuilt, so
// OnPopulateMesh is not called.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, LowerCenter = 7 }
    public enum FontStyle { Bold = 1 }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    /// <summary>Vertices and triangles of a Graphic's mesh, as OnPopulateMesh fills them.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear() { vertices.Clear(); indices.Clear(); }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(vertices[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                indices.Add(vertices.Count);
                vertices.Add(v);
            }
        }

        public void Dispose() => Clear();
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField, FormerlySerializedAs("color")] Color m_Color = Color.white;
        [SerializeField, FormerlySerializedAs("raycastTarget")] bool m_RaycastTarget = true;

        /// <summary>
        /// Only stores the colour; Unity's setter also marks the vertices dirty when the colour
        /// changes.
        /// </summary>
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Empty here, so nothing is rebuilt; in Unity it schedules a new mesh for the next canvas
        /// update.
        /// </summary>
        public virtual void SetVerticesDirty() { }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField, FormerlySerializedAs("sprite")] Sprite m_Sprite;
        [SerializeField, FormerlySerializedAs("fillAmount")] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField, FormerlySerializedAs("texture")] Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField, FormerlySerializedAs("text")] protected string m_Text = "";
        [SerializeField, FormerlySerializedAs("fontSize")] int m_FontSize = 14;
        [SerializeField, FormerlySerializedAs("fontStyle")] FontStyle m_FontStyle;
        [SerializeField, FormerlySerializedAs("alignment")] TextAnchor m_Alignment;
        [SerializeField, FormerlySerializedAs("lineSpacing")] float m_LineSpacing = 1f;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}
