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

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField, FormerlySerializedAs("text")] protected string m_text = "";
        [SerializeField, FormerlySerializedAs("fontSize")] protected float m_fontSize = 36f;
        [SerializeField, FormerlySerializedAs("fontStyle")] protected FontStyles m_fontStyle;
        [SerializeField, FormerlySerializedAs("alignment")] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField, FormerlySerializedAs("font")] protected TMP_FontAsset m_fontAsset;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);

        /// <summary>TMP's {0:2} style: the argument's index, then the number of decimals.</summary>
        static string Format(string source, params float[] args)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < source.Length; i++)
            {
                int close = source[i] == '{' ? source.IndexOf('}', i) : -1;
                if (close < 0) { sb.Append(source[i]); continue; }
                string[] spec = source.Substring(i + 1, close - i - 1).Split(':');
                if (!int.TryParse(spec[0], out int index) || index >= args.Length) { sb.Append(source[i]); continue; }
                int decimals = spec.Length > 1 && int.TryParse(spec[1], out int d) ? d : 0;
                sb.Append(args[index].ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture));
                i = close;
            }
            return sb.ToString();
        }

        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool enableAutoSizing { get; set; }
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public bool richText { get; set; } = true;
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
        public Color outlineColor { get; set; } = Color.black;
        public float outlineWidth { get; set; }
        public Vector4 margin { get; set; }
        public bool isRightToLeftText { get; set; }

        /// <summary>Rough metrics without a font: each character half the font size wide, a line the font size high.</summary>
        public float preferredWidth => (m_text ?? "").Length * m_fontSize * 0.5f;
        public float preferredHeight => (m_text ?? "").Split('\n').Length * m_fontSize;

        public void ForceMeshUpdate() { }
        public void ForceMeshUpdate(bool ignoreActiveState) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space TMP text; it has a RectTransform as in TMP.</summary>
    public class TextMeshPro : TMP_Text { }
}
