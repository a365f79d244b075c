/*
 * Builds and caches the textures and IMGUI styles used to draw a node graph: boxed nodes,
 * highlighted nodes, a start marker, round input and output slots, an arrow, and bold or rich-text
 * labels. Most getters pass a private static field by reference to a Set helper. The helper builds
 * the object only while that field is null, so the first read creates it and later reads return
 * the same instance. Box style getters read the texture getters, so touching a style also builds
 * its texture. Colors are read only when an object is built, so changing the public color fields
 * afterwards leaves already-built textures and styles as they were.
 */
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
    public static class NodeUIStyles
    {
        /// <summary>
        /// Start marker tint at 80% alpha. It is also the text color of the start style and the
        /// fill of the arrow.
        /// </summary>
        public static Color START_COLOR = new Color(1f, 1f, 1f, 0.8f);
        /// <summary>
        /// Multiplying a Color by a scalar scales alpha too, so Color.green * 0.8f gives (0, 0.8,
        /// 0, 0.8), a slightly see-through green.
        /// </summary>
        public static Color HIGHLIGHT_COLOR = Color.green * 0.8f;
        public static Color NEUTRAL_COLOR = Color.white * 0.8f;
        /// <summary>
        /// Color.black * 0.55f gives (0, 0, 0, 0.55), a translucent dark fill used for the centre
        /// of the square and dot textures.
        /// </summary>
        public static Color BACKDROP_COLOR = Color.black * 0.55f;
        public static Color TEXT_HIGHLIGHT_COLOR = Color.yellow;
        /// <summary>
        /// Drawn as the inner ring just inside the outer edge of square and dot textures.
        /// </summary>
        public static Color SHADOW_COLOR = Color.black * 0.8f;
        public static Color OUTPUT_SLOT_COLOR = new Color(0.4f, 0.4f, 1f, 1f);
        public static Color INPUT_SLOT_COLOR = new Color(0.4f, 1f, 4f, 1f);

        /// <summary>
        /// Texture caches. Each stays null until its getter first builds it.
        /// </summary>
        private static Texture2D _nodeTexture = null;
        private static Texture2D _nodeHighlightTexture = null;
        private static Texture2D _inputTexture = null;
        private static Texture2D _outputTexture = null;
        private static Texture2D _arrowTexture = null;
        private static Texture2D _startTexture = null;

        /// <summary>
        /// Style caches. Each is filled on the first read of its getter and kept from then on.
        /// </summary>
        private static GUIStyle _inputStyle = null;
        private static GUIStyle _outputStyle = null;
        private static GUIStyle _nodeStyle = null;
        private static GUIStyle _nodeHighlightStyle = null;
        private static GUIStyle _startStyle = null;
        private static GUIStyle _headerStyle = null;
        private static GUIStyle _linkLabel = null;
        private static GUIStyle _editableText = null;
        private static GUIStyle _editableTextWrap = null;
        private static GUIStyle _richHeaderStyle = null;
        private static GUIStyle _subHeaderStyle = null;

        public static Texture2D nodeTexture
        {
            get
            {
                SetSquare(ref _nodeTexture, NEUTRAL_COLOR, SHADOW_COLOR, BACKDROP_COLOR, Color.clear);
                return _nodeTexture;
            }
        }

        public static Texture2D nodeHighlightTexture
        {
            get
            {
                SetSquare(ref _nodeHighlightTexture, HIGHLIGHT_COLOR, SHADOW_COLOR, BACKDROP_COLOR, Color.clear);
                return _nodeHighlightTexture;
            }
        }

        public static Texture2D inputTexture
        {
            get
            {
                SetDotTexture(ref _inputTexture, INPUT_SLOT_COLOR, SHADOW_COLOR, BACKDROP_COLOR, Color.clear);
                return _inputTexture;
            }
        }

        public static Texture2D outputTexture
        {
            get
            {
                SetDotTexture(ref _outputTexture, OUTPUT_SLOT_COLOR, SHADOW_COLOR, BACKDROP_COLOR, Color.clear);
                return _outputTexture;
            }
        }

        public static Texture2D arrowTexture
        {
            get
            {
                // The arrow takes a single color, and its outline is derived from it at half
                // alpha.
                SetArrowTexture(ref _arrowTexture, START_COLOR);
                return _arrowTexture;
            }
        }

        public static Texture2D startTexture
        {
            get
            {
                SetSquare(ref _startTexture, START_COLOR, SHADOW_COLOR, BACKDROP_COLOR, Color.clear);
                return _startTexture;
            }
        }

        public static GUIStyle inputStyle
        {
            get
            {
                SetBoxStyle(ref _inputStyle, inputTexture, TextAnchor.MiddleLeft);
                return _inputStyle;
            }
        }

        public static GUIStyle outputStyle
        {
            get
            {
                SetBoxStyle(ref _outputStyle, outputTexture, TextAnchor.MiddleLeft);
                return _outputStyle;
            }
        }

        public static GUIStyle nodeStyle
        {
            get
            {
                // Node boxes draw their text in yellow at the top centre, above any content below
                // it.
                SetBoxStyle(ref _nodeStyle, nodeTexture, TextAnchor.UpperCenter, TEXT_HIGHLIGHT_COLOR);
                return _nodeStyle;
            }
        }

        public static GUIStyle nodeHighlightStyle
        {
            get
            {
                SetBoxStyle(ref _nodeHighlightStyle, nodeHighlightTexture, TextAnchor.UpperCenter, TEXT_HIGHLIGHT_COLOR);
                return _nodeHighlightStyle;
            }
        }

        public static GUIStyle startStyle
        {
            get
            {
                SetBoxStyle(ref _startStyle, startTexture, TextAnchor.MiddleCenter, START_COLOR);
                // This assignment runs on every read, so a fontSize changed by a caller on the
                // returned style is put back to 10 on the next read.
                _startStyle.fontSize = 10;
                return _startStyle;
            }
        }

        public static GUIStyle headerStyle
        {
            get
            {
                SetTextFieldStyle(ref _headerStyle, TextAnchor.MiddleLeft, Color.white, 12);
                return _headerStyle;
            }
        }

        public static GUIStyle linkLabel
        {
            get
            {
                SetTextFieldStyle(ref _linkLabel, TextAnchor.MiddleCenter, Color.white, 12);
                return _linkLabel;
            }
        }

        public static GUIStyle editableText
        {
            get
            {
                SetTextFieldStyle(ref _editableText, TextAnchor.MiddleCenter, TEXT_HIGHLIGHT_COLOR, 10);
                return _editableText;
            }
        }

        public static GUIStyle editableTextWrap
        {
            get
            {
                // Unlike the other getters, this one builds a new copy of editableText on every
                // read, so changes to a returned instance do not carry over. The copy keeps the
                // bold font and yellow text, but wraps words and anchors text to the bottom
                // centre.
                _editableTextWrap = new GUIStyle(editableText);
                _editableTextWrap.wordWrap = true;
                _editableTextWrap.alignment = TextAnchor.LowerCenter;
                return _editableTextWrap;
            }
        }

        public static GUIStyle richHeaderStyle
        {
            get
            {
                // Copies the active skin's label style. GUI.skin can only be read inside OnGUI, so
                // the first read of this property has to happen there.
                if (_richHeaderStyle == null)
                {
                    _richHeaderStyle = new GUIStyle(GUI.skin.label);
                    // richText lets the label interpret markup such as <b> or <color=...> in its
                    // text.
                    _richHeaderStyle.richText = true;
                    _richHeaderStyle.fontSize = 14;
                }
                return _richHeaderStyle;
            }
        }

        public static GUIStyle subHeaderStyle
        {
            get
            {
                if (_subHeaderStyle == null)
                {                    
                    _subHeaderStyle = new GUIStyle(GUI.skin.label);
                    _subHeaderStyle.richText = true;
                    _subHeaderStyle.fontSize = 10;
                }
                return _subHeaderStyle;
            }
        }

        private static GUIContent _Cogwheel = null;
        public static GUIContent Cogwheel
        {
            get
            {
                return _Cogwheel;
            }
        }

        /// <summary>
        /// Overload for styles whose text stays white.
        /// </summary>
        private static void SetBoxStyle(ref GUIStyle style, Texture2D tex, TextAnchor alignment)
        {
            SetBoxStyle(ref style, tex, alignment, Color.white);
        }

        /// <summary>
        /// Returns without change when style already exists, so the texture, alignment and color
        /// passed on later calls are ignored.
        /// </summary>
        private static void SetBoxStyle(ref GUIStyle style, Texture2D tex, TextAnchor alignment, Color textCol)
        {
            if (style == null)
            {
                style = new GUIStyle();
                style.normal.background = tex;
                style.normal.textColor = textCol;
                // The border marks 4 pixels on each side of the 8x8 background as fixed edges for
                // nine-slice drawing, so the outer rings are drawn at their own size instead of
                // being stretched with the box.
                style.border = new RectOffset(4, 4, 4, 4);
                // Insets text 4 pixels left and right, 3 at the top and 4 at the bottom.
                style.padding = new RectOffset(4, 4, 3, 4);
                style.alignment = alignment;
            }
        }

        /// <summary>
        /// Builds text-only styles with no background and a bold font. Like the box helper, it
        /// leaves an existing style untouched.
        /// </summary>
        private static void SetTextFieldStyle(ref GUIStyle style, TextAnchor alignment, Color textCol, int fontSize = 12)
        {
            if (style == null)
            {
                style = new GUIStyle();
                style.normal.textColor = textCol;
                style.alignment = alignment;
                style.fontStyle = FontStyle.Bold;
                style.fontSize = fontSize;
            }
        }

        /// <summary>
        /// Builds an 8x8 square: a one-pixel outer ring of c, a one-pixel ring of b inside it, and
        /// a 4x4 centre of x.
        /// </summary>
        private static void SetSquare(ref Texture2D tex, Color c, Color b, Color x, Color o)
        {
            if (tex == null)
            {
                // ARGB32 without mipmaps, so the tiny texture is never averaged down into blurred
                // smaller levels.
                tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                // HideAndDontSave keeps this runtime texture out of the hierarchy and out of saved
                // scenes, and stops Unity unloading it as unused, so the cached reference stays
                // usable.
                tex.hideFlags = HideFlags.HideAndDontSave;
                // The 64 Color values convert implicitly to Color32, scaling each component from
                // 0–1 to 0–255. Rows run from the bottom of the texture up, which makes no
                // difference here because the pattern is symmetric.
                tex.SetPixels32(new Color32[] {
                c, c, c, c, c, c, c, c,
                c, b, b, b, b, b, b, c,
                c, b, x, x, x, x, b, c,
                c, b, x, x, x, x, b, c,
                c, b, x, x, x, x, b, c,
                c, b, x, x, x, x, b, c,
                c, b, b, b, b, b, b, c,
                c, c, c, c, c, c, c, c,
                });
                // Clamp stops sampling at one edge from blending in pixels from the opposite edge.
                tex.wrapMode = TextureWrapMode.Clamp;
                // Apply uploads the pixel data to the GPU. Without it, the texture would not draw
                // with the pattern.
                tex.Apply();
            }
        }

        /// <summary>
        /// Builds an 8x8 round dot. Three pixels in each corner take o, and callers pass
        /// Color.clear there so the corners are transparent. Inside the corners are a ring of c,
        /// then a ring of b, around a centre of x that is two pixels wide at the top and bottom
        /// rows and four wide in the middle.
        /// </summary>
        private static void SetDotTexture(ref Texture2D tex, Color c, Color b, Color x, Color o)
        {
            if (tex == null)
            {
                tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                tex.hideFlags = HideFlags.HideAndDontSave;
                tex.SetPixels32(new Color32[] {
                o, o, c, c, c, c, o, o,
                o, c, c, b, b, c, c, o,
                c, c, b, x, x, b, c, c,
                c, b, x, x, x, x, b, c,
                c, b, x, x, x, x, b, c,
                c, c, b, x, x, b, c, c,
                o, c, c, b, b, c, c, o,
                o, o, c, c, c, c, o, o,
                });
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Apply();
            }
        }

        /// <summary>
        /// Builds an 8x8 diamond with a fill of c, a white outline and transparent pixels outside
        /// it.
        /// </summary>
        private static void SetLinkTexture(ref Texture2D tex, Color c)
        {
            if (tex == null)
            {
                tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                tex.hideFlags = HideFlags.HideAndDontSave;
                Color a = Color.clear;
                Color b = Color.white;
                tex.SetPixels32(new Color32[] {
                                            a, a, a, b, b, a, a, a,
                                            a, a, b, c, c, b, a, a,
                                            a, b, c, c, c, c, b, a,
                                            b, c, c, c, c, c, c, b,
                                            b, c, c, c, c, c, c, b,
                                            a, b, c, c, c, c, b, a,
                                            a, a, b, c, c, b, a, a,
                                            a, a, a, b, b, a, a, a,
                                            });
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Apply();
            }
        }

        /// <summary>
        /// Builds a 16x16 triangle pointing right. Its tip is at columns 13–15 of the two middle
        /// rows, c fills the body, b outlines it, and the rest is transparent.
        /// </summary>
        private static void SetArrowTexture(ref Texture2D tex, Color c)
        {
            if (tex == null)
            {
                tex = new Texture2D(16, 16, TextureFormat.ARGB32, false);
                tex.hideFlags = HideFlags.HideAndDontSave;
                Color a = Color.clear;
                // b is c at half alpha: with START_COLOR (alpha 0.8) the outline has alpha 0.4.
                Color b = new Color(c.r, c.g, c.b, c.a * 0.5f);

                tex.SetPixels32(new Color32[] {
                                                b, b, a, a, a, a, a, a, a, a, a, a, a, a, a, a, // 0
							                    b, b, b, b, a, a, a, a, a, a, a, a, a, a, a, a, // 1
							                    b, c, c, b, b, b, a, a, a, a, a, a, a, a, a, a, // 2
							                    b, c, c, c, c, b, b, b, a, a, a, a, a, a, a, a, // 3
							                    b, c, c, c, c, c, c, b, b, b, a, a, a, a, a, a, // 4
							                    b, c, c, c, c, c, c, c, c, b, b, b, a, a, a, a, // 5
							                    b, c, c, c, c, c, c, c, c, c, c, b, b, b, a, a, // 6
							                    b, c, c, c, c, c, c, c, c, c, c, c, c, b, b, b, // 7
							                    b, c, c, c, c, c, c, c, c, c, c, c, c, b, b, b, // 8
							                    b, c, c, c, c, c, c, c, c, c, c, b, b, b, a, a, // 9
							                    b, c, c, c, c, c, c, c, c, b, b, b, a, a, a, a, // 10
							                    b, c, c, c, c, c, c, b, b, b, a, a, a, a, a, a, // 11
							                    b, c, c, c, c, b, b, b, a, a, a, a, a, a, a, a, // 12
							                    b, c, c, b, b, b, a, a, a, a, a, a, a, a, a, a, // 13
							                    b, b, b, b, a, a, a, a, a, a, a, a, a, a, a, a, // 14
							                    b, b, a, a, a, a, a, a, a, a, a, a, a, a, a, a, // 15
							                    });

                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Apply();
            }
        }
    }
}
