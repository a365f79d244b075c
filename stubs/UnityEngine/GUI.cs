// Stand-in of the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin) and the legacy
// GUITexture and GUILayer. OnGUI is never sent, as nothing is drawn: styles keep their settings, and controls
// report no click.
using System;

namespace UnityEngine
{
    public enum EventType
    {
        Repaint = 7, Used = 12, ValidateCommand = 13, ExecuteCommand = 14
    }

    /// <summary>The GUI event being processed. OnGUI is never sent here, so there is no current event: null, as outside OnGUI in Unity.</summary>
    public sealed class Event
    {
        public static Event current => null;
        public EventType type { get; set; }
        public string commandName { get; set; } = "";
        public void Use() => type = EventType.Used;
    }

    [Serializable]
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            fontSize = other.fontSize;
            richText = other.richText;
            wordWrap = other.wordWrap;
        }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
    }

    [Serializable]
    public class GUIContent
    {
        public GUIContent() { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
    }

    /// <summary>Nothing is drawn and there is no pointer: controls report no click.</summary>
    public static class GUI
    {
        static GUISkin skinInUse;

        public static GUISkin skin
        {
            get
            {
                if (skinInUse == null) skinInUse = ScriptableObject.CreateInstance<GUISkin>();
                return skinInUse;
            }
            set => skinInUse = value;
        }

        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;

        public static void Box(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) => false;
    }

    /// <summary>The legacy screen-space texture: it keeps its texture, colour and inset.</summary>
    public sealed class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
    }

    public sealed class GUILayer : Behaviour { }
}
