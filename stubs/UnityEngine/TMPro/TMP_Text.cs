// Stand-in of the TextMesh Pro package (TMPro): text components keep their text and settings; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196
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
            set => m_text = value ?? "";
        }

        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool richText { get; set; } = true;
        public float lineSpacing { get; set; }
        public Vector4 margin { get; set; }

        /// <summary>Rough metrics without a font: each character half the font size wide.</summary>
        public float preferredWidth => (m_text ?? "").Length * m_fontSize * 0.5f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space TMP text; it has a RectTransform as in TMP.</summary>
    public class TextMeshPro : TMP_Text { }
}
