// Stand-in of the TextMesh Pro package (TMPro): text components keep their text and settings; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Bold = 1 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField, FormerlySerializedAs("text")] protected string m_text = "";
        [SerializeField, FormerlySerializedAs("fontSize")] protected float m_fontSize = 36f;
        [SerializeField, FormerlySerializedAs("fontStyle")] protected FontStyles m_fontStyle;
        [SerializeField, FormerlySerializedAs("alignment")] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get => m_text;
            // Only stores the text, with null as an empty string; TMP's setter also marks the mesh
            // and layout for rebuilding, which never happens here.
            set => m_text = value ?? "";
        }

        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public float lineSpacing { get; set; }
        public Vector4 margin { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space TMP text; it has a RectTransform as in TMP.</summary>
    public class TextMeshPro : TMP_Text { }
}
