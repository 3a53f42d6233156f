// Stand-in for Unity's engine (UnityEngine.UI): the layout components (LayoutElement, the layout groups,
// ContentSizeFitter, AspectRatioFitter, CanvasScaler) and LayoutRebuilder. They keep their settings; no
// layout is computed and a rebuild does nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public interface ILayoutIgnorer
	{
		bool ignoreLayout { get; }
	}

	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		[SerializeField] private bool m_IgnoreLayout;
		[SerializeField] private float m_MinWidth = -1f;
		[SerializeField] private float m_MinHeight = -1f;
		[SerializeField] private float m_PreferredWidth = -1f;
		[SerializeField] private float m_PreferredHeight = -1f;
		[SerializeField] private float m_FlexibleWidth = -1f;
		[SerializeField] private float m_FlexibleHeight = -1f;
		[SerializeField] private int m_LayoutPriority = 1;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
	}

	/// <summary>
	/// Unlike Unity's LayoutGroup, this one does not implement ILayoutElement, so a group offers no
	/// min, preferred or flexible size through that interface.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] protected int m_ConstraintCount = 2;

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Mathf.Max(1, value); }
		}
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize
		}

		[SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode
		{
			None,
			WidthControlsHeight,
			HeightControlsWidth,
			FitInParent,
			EnvelopeParent
		}

		[SerializeField] private AspectMode m_AspectMode = AspectMode.None;
		[SerializeField] private float m_AspectRatio = 1f;

		public AspectMode aspectMode { get { return m_AspectMode; } set { m_AspectMode = value; } }
		public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
	}

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight = 0,
			Expand = 1,
			Shrink = 2
		}

		public enum Unit
		{
			Centimeters,
			Millimeters,
			Inches,
			Points,
			Picas
		}

		[SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
		[SerializeField] protected float m_ScaleFactor = 1f;
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] protected float m_MatchWidthOrHeight;
		[SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
		[SerializeField] protected float m_FallbackScreenDPI = 96f;
		[SerializeField] protected float m_DefaultSpriteDPI = 96f;
		[SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		/// <summary>
		/// Clamped as Unity does, but Unity's CanvasScaler also writes its factor into the Canvas
		/// each update, which never happens here, so Canvas.scaleFactor keeps whatever was set on
		/// it.
		/// </summary>
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
		public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
		public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1f, value); } }
		public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

		// Unity's default is 800 x 600; a scene sets its own.
		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
