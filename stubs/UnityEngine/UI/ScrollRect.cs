// Stand-in for Unity's engine (UnityEngine.UI): ScrollRect. It keeps its settings and its normalized position;
// a drag moves the content by the pointer's delta on the allowed axes (no bounds, elasticity or inertia are
// computed). The drag handlers are public virtual so that callers may forward drags to it, as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler,
		IEndDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		public enum ScrollbarVisibility
		{
			Permanent,
			AutoHide,
			AutoHideAndExpandViewport
		}

		[System.Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] private float m_Elasticity = 0.1f;
		[SerializeField] private bool m_Inertia = true;
		[SerializeField] private float m_DecelerationRate = 0.135f;
		[SerializeField] private float m_ScrollSensitivity = 1f;
		[SerializeField] private Scrollbar m_HorizontalScrollbar;
		[SerializeField] private Scrollbar m_VerticalScrollbar;
		[SerializeField] private ScrollbarVisibility m_HorizontalScrollbarVisibility;
		[SerializeField] private ScrollbarVisibility m_VerticalScrollbarVisibility;
		[SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		private Vector2 m_Velocity;
		private bool m_Dragging;
		private ScrollRectEvent m_OnValueChanged;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
		public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public ScrollRectEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
				{
					m_OnValueChanged = new ScrollRectEvent();
				}
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			// This only stores the value, updates the scrollbars and notifies; the content does
			// not move, unlike in Unity.
			set { SetNormalizedPosition(value); }
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
		}

		private void SetNormalizedPosition(Vector2 value)
		{
			if (value == m_NormalizedPosition)
			{
				return;
			}
			m_NormalizedPosition = value;
			if (m_HorizontalScrollbar != null)
			{
				m_HorizontalScrollbar.value = value.x;
			}
			if (m_VerticalScrollbar != null)
			{
				m_VerticalScrollbar.value = value.y;
			}
			onValueChanged.Invoke(value);
		}

		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		/// <summary>
		/// Empty here; Unity updates bounds, scrollbars and the content position during canvas
		/// rebuilds.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate executing) { }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			// This clears velocity for any button; Unity does so only for the left button.
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			MoveContent(eventData.delta);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
			{
				return;
			}
			Vector2 delta = data.scrollDelta;
			// Unity also turns sideways wheel input onto the single allowed axis; that is not done
			// here.
			delta.y *= -1f;
			MoveContent(delta * m_ScrollSensitivity);
		}

		private void MoveContent(Vector2 delta)
		{
			if (m_Content == null)
			{
				return;
			}
			if (!m_Horizontal)
			{
				delta.x = 0f;
			}
			if (!m_Vertical)
			{
				delta.y = 0f;
			}
			if (delta == Vector2.zero)
			{
				return;
			}
			m_Content.anchoredPosition = m_Content.anchoredPosition + delta;
			// The stored normalized position is not recomputed here, so listeners get the old
			// value; in Unity it follows the content.
			onValueChanged.Invoke(m_NormalizedPosition);
		}
	}
}
