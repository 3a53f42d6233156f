// Stand-in for Unity's engine (UnityEngine): the uGUI parts of the core module: Canvas, CanvasGroup,
// CanvasRenderer, RectTransformUtility, ICanvasRaycastFilter and RenderMode. They keep their values;
// nothing is drawn. RectTransformUtility does the real maths on the RectTransform's world position and rect.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public sealed class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] private Camera m_Camera;
		[SerializeField] private float m_PlaneDistance = 100f;
		[SerializeField] private bool m_PixelPerfect;
		[SerializeField] private bool m_OverrideSorting;
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";
		[SerializeField] private float m_ScaleFactor = 1f;
		[SerializeField] private float m_ReferencePixelsPerUnit = 100f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
		public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

		// A root canvas has no Canvas above it.
		public bool isRootCanvas
		{
			get
			{
				Transform t = transform.parent;
				return t == null || t.GetComponentInParent<Canvas>() == null;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas[] all = GetComponentsInParent<Canvas>(true);
				return all.Length > 0 ? all[all.Length - 1] : this;
			}
		}

		/// <summary>
		/// Does nothing in this stub, as no canvas is built; Unity's brings every canvas's layout
		/// and graphics up to date before it returns.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;
		[SerializeField] private bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return m_BlocksRaycasts;
		}
	}

	public sealed class CanvasRenderer : Component
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_Cull;

		public bool cull { get { return m_Cull; } set { m_Cull = value; } }

		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }

		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }

		/// <summary>
		/// Clears nothing here, as the stub holds no mesh; Unity's drops the renderer's cached
		/// vertices.
		/// </summary>
		public void Clear() { }
	}

	public static class RectTransformUtility
	{
		// With no camera (a screen-space overlay canvas) world and screen coordinates are the same pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			Vector3 s = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(s.x, s.y);
		}

		public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
		{
			if (cam != null)
			{
				return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
			}
			return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
		}

		// Where the ray through the screen point meets the rectangle's plane.
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector2.zero;
			if (rect == null)
			{
				return false;
			}
			Ray ray = ScreenPointToRay(cam, screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1e-6f)
			{
				return false;
			}
			float enter = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			if (enter < 0f)
			{
				return false;
			}
			worldPoint = ray.GetPoint(enter);
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
			{
				Vector3 local = rect.InverseTransformPoint(world);
				localPoint = new Vector2(local.x, local.y);
				return true;
			}
			return false;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return RectangleContainsScreenPoint(rect, screenPoint, null);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
			{
				return false;
			}
			return rect.rect.Contains(local);
		}
	}
}
