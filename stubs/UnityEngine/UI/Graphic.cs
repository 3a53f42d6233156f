// Stand-in for Unity's engine (UnityEngine.UI): Graphic, MaskableGraphic, Text, Image and RawImage.
// They keep their values and draw nothing. CrossFade* applies the end value at once; dirty marking and
// SetNativeSize do nothing (no layout or mesh is built here).
using System;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			// Null when none was set; Unity's getter falls back to the default UI material.
			get { return m_Material; }
			set { m_Material = value; }
		}

		public virtual Material materialForRendering
		{
			get { return material; }
		}

		public virtual Texture mainTexture
		{
			// Null in this stub; Unity's Graphic gives its white texture here.
			get { return null; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>(); }
		}

		public int depth
		{
			// Fixed at -1 here; Unity reads the CanvasRenderer's depth, which is -1 only until the
			// graphic is drawn.
			get { return -1; }
		}

		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void SetNativeSize() { }

		// The fades finish at once: the end value is kept on the CanvasRenderer, as Unity's would be at the end.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			CanvasRenderer cr = canvasRenderer;
			Color current = cr.GetColor();
			Color end = current;
			if (useRGB)
			{
				end.r = targetColor.r;
				end.g = targetColor.g;
				end.b = targetColor.b;
			}
			if (useAlpha)
			{
				end.a = targetColor.a;
			}
			cr.SetColor(end);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}

		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			// The point and camera are ignored and no ICanvasRaycastFilter, such as a CanvasGroup,
			// is asked; Unity's walks up the hierarchy asking each filter.
			return isActiveAndEnabled && raycastTarget;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] private bool m_Maskable = true;

		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}

		public virtual void RecalculateClipping() { }
		public virtual void RecalculateMasking() { }
	}

	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private Font m_Font;
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] private bool m_AlignByGeometry;
		[SerializeField] private bool m_RichText = true;
		[SerializeField] private bool m_BestFit;
		[SerializeField] private int m_MinSize = 10;
		[SerializeField] private int m_MaxSize = 40;
		[SerializeField] private float m_LineSpacing = 1f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value == null ? string.Empty : value; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public bool alignByGeometry
		{
			get { return m_AlignByGeometry; }
			set { m_AlignByGeometry = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { m_BestFit = value; }
		}

		public int resizeTextMinSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; }
		}

		public int resizeTextMaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		public float pixelsPerUnit
		{
			// Fixed at 1; Unity derives it from the canvas's scale factor.
			get { return 1f; }
		}

		// No glyphs are measured here: a character is taken as half the font size wide and a line as the font
		// size times the line spacing high. Rich-text tags take no room when rich text is on.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines())
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * m_FontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				string[] lines = Lines();
				if (lines.Length == 1 && lines[0].Length == 0)
				{
					return 0f;
				}
				return lines.Length * m_FontSize * m_LineSpacing;
			}
		}

		public virtual float minWidth
		{
			get { return 0f; }
		}

		public virtual float minHeight
		{
			get { return 0f; }
		}

		public virtual float flexibleWidth
		{
			get { return -1f; }
		}

		public virtual float flexibleHeight
		{
			get { return -1f; }
		}

		public override Texture mainTexture
		{
			get { return null; }
		}

		private string[] Lines()
		{
			string shown = m_RichText ? StripTags(m_Text) : m_Text;
			return shown.Replace("\r\n", "\n").Split('\n');
		}

		private static string StripTags(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			int i = 0;
			while (i < s.Length)
			{
				if (s[i] == '<')
				{
					int close = s.IndexOf('>', i + 1);
					if (close > i && IsTag(s.Substring(i + 1, close - i - 1)))
					{
						i = close + 1;
						continue;
					}
				}
				sb.Append(s[i]);
				i++;
			}
			return sb.ToString();
		}

		private static bool IsTag(string inner)
		{
			string name = inner.TrimStart('/');
			int eq = name.IndexOf('=');
			if (eq >= 0)
			{
				name = name.Substring(0, eq);
			}
			switch (name)
			{
				case "b":
				case "i":
				case "size":
				case "color":
				case "material":
				case "quad":
					return true;
				default:
					return false;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
			Filled = 3
		}

		public enum FillMethod
		{
			Horizontal = 0,
			Vertical = 1,
			Radial90 = 2,
			Radial180 = 3,
			Radial360 = 4
		}

		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Sprite m_OverrideSprite;
		[SerializeField] private Type m_Type = Type.Simple;
		[SerializeField] private bool m_PreserveAspect;
		[SerializeField] private bool m_FillCenter = true;
		[SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] private float m_FillAmount = 1f;
		[SerializeField] private bool m_FillClockwise = true;
		[SerializeField] private int m_FillOrigin;
		[SerializeField] private float m_AlphaHitTestMinimumThreshold;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// Falls back to sprite when no override is set, as Unity's does.
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; }
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		public bool fillCenter
		{
			get { return m_FillCenter; }
			set { m_FillCenter = value; }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { m_FillMethod = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public bool fillClockwise
		{
			get { return m_FillClockwise; }
			set { m_FillClockwise = value; }
		}

		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { m_FillOrigin = value; }
		}

		/// <summary>
		/// Stored only: no hit test here reads it, while Unity's Image rejects hits where the
		/// sprite's alpha is below it.
		/// </summary>
		public float alphaHitTestMinimumThreshold
		{
			get { return m_AlphaHitTestMinimumThreshold; }
			set { m_AlphaHitTestMinimumThreshold = value; }
		}

		public bool hasBorder
		{
			// Always false; Unity's is true when the active sprite has a border.
			get { return false; }
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}

		public override Texture mainTexture
		{
			get { return m_Texture; }
		}
	}
}
