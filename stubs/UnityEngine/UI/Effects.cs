// Stand-in for Unity's engine (UnityEngine.UI): the mesh effects (Shadow, Outline), the masks (Mask,
// RectMask2D) and GraphicRaycaster. They keep their settings and change nothing on screen.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic
		{
			get
			{
				Graphic[] found = GetComponents<Graphic>();
				return found.Length > 0 ? found[0] : null;
			}
		}
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] private bool m_UseGraphicAlpha = true;

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
	}

	public class Outline : Shadow { }

	public class Mask : UIBehaviour
	{
		[SerializeField] private bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public class RectMask2D : UIBehaviour
	{
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	/// <summary>
	/// Unity's GraphicRaycaster finds the graphics under a pointer for the event system; this one
	/// only keeps its two settings and raycasts nothing.
	/// </summary>
	public class GraphicRaycaster : UIBehaviour
	{
		public enum BlockingObjects
		{
			None = 0,
			TwoD = 1,
			ThreeD = 2,
			All = 3
		}

		[SerializeField] private bool m_IgnoreReversedGraphics = true;
		[SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;

		public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
		public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
	}
}
