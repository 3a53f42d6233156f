// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin,
// GUIUtility, Event), Font and the text enums — plain: nothing is drawn and no control is ever pressed.
using System;

namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
	public enum TextClipping { Overflow = 0, Clip = 1 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class Font : Object
	{
		public Material material;
		public string[] fontNames = new string[0];
		public bool dynamic = true;
		public int fontSize;
		public Font() { }
		public Font(string name) { this.name = name; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { Font f = new Font(fontname); f.fontSize = size; return f; }
		/// <summary>
		/// These return fixed answers (no OS fonts, every character present), unlike Unity, which
		/// queries the system and the font.
		/// </summary>
		public static string[] GetOSInstalledFontNames() { return new string[0]; }
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public Font font;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth;
		public bool stretchHeight;
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset border = new RectOffset();

		public GUIStyle() { }
		/// <summary>
		/// Unlike Unity, which copies every setting, this copies only name, alignment, fontSize,
		/// fontStyle, font, wordWrap, richText and the normal state; hover, active, focused,
		/// padding, margin, border, clipping and fixed sizes keep their defaults.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; alignment = other.alignment; fontSize = other.fontSize; fontStyle = other.fontStyle; font = other.font;
			wordWrap = other.wordWrap; richText = other.richText;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
		/// <summary>
		/// Unity measures with the real font; here the width is characters × size × 0.6 and the
		/// height size × 1.2, with 12 used when fontSize is 0, so "abc" at size 0 gives 21.6 by
		/// 14.4.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			int n = content != null && content.text != null ? content.text.Length : 0;
			float size = fontSize > 0 ? fontSize : 12;
			return new Vector2(n * size * 0.6f, size * 1.2f);
		}
		/// <summary>
		/// The width is ignored and no wrapping happens, unlike Unity, which wraps word-wrapped
		/// text at that width.
		/// </summary>
		public float CalcHeight(GUIContent content, float width) { return CalcSize(content).y; }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle window = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		/// <summary>
		/// The style name is ignored and a new default style is returned on each call, unlike
		/// Unity, which looks the name up among the skin's styles.
		/// </summary>
		public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		static GUISkin s_Skin;
		public static GUISkin skin { get { if (s_Skin == null) s_Skin = ScriptableObject.CreateInstance<GUISkin>(); return s_Skin; } set { s_Skin = value; } }
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool RepeatButton(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Each option carries no value, so sizes passed to layout calls are ignored, unlike Unity.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUIUtility
	{
		// Kept non-public, as the game reaches it by reflection (BindingFlags.NonPublic).
		static string systemCopyBuffer { get; set; }
		public static int hotControl;
		public static int keyboardControl;
		/// <summary>
		/// Both conversions return the point unchanged, ignoring group and window offsets that
		/// Unity applies.
		/// </summary>
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
	}

	public class Event
	{
		/// <summary>
		/// Unity's Event.current is null outside OnGUI; here the same instance is always returned.
		/// </summary>
		static readonly Event s_Current = new Event();
		/// <summary>An immediate-mode GUI event; none is ever raised here, so the current one is a plain Layout.</summary>
		public static Event current { get { return s_Current; } }
		public EventType type = EventType.Layout;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public char character;
		public bool shift, control, alt, command;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		/// <summary>
		/// Because the instance is shared, once Use is called every later read of Event.current
		/// sees Used rather than Layout.
		/// </summary>
		public void Use() { type = EventType.Used; }
	}
}
