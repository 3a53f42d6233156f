// Stand-in for Unity's engine (UnityEngine.EventSystems): UIBehaviour, EventSystem, the event data classes,
// the handler interfaces and EventTrigger (its pointer down, pointer up and drag entries: what a scene wires to a
// method). No input module runs here: the host and the tests build a PointerEventData and call a handler's method
// themselves (or a Button's onClick.Invoke()), as the input module would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	// Base of every uGUI component. The lifecycle hooks are protected virtual, as in Unity.
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		public bool IsDestroyed()
		{
			return this == null;
		}
	}

	// The scene's event system. `current` is the last one enabled; selection is kept but nothing is raycast,
	// so the pointer is never over a UI object.
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		/// <summary>
		/// Unity keeps the first enabled system as current and logs an error when it is set to one
		/// it does not know; here the last one enabled or set wins, and destroyed entries are
		/// pruned on each read.
		/// </summary>
		public static EventSystem current
		{
			get
			{
				for (int i = s_Systems.Count - 1; i >= 0; i--)
				{
					if (s_Systems[i] == null)
					{
						s_Systems.RemoveAt(i);
					}
				}
				return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
			}
			set
			{
				s_Systems.Remove(value);
				if (value != null)
				{
					s_Systems.Add(value);
				}
			}
		}

		[SerializeField] private GameObject m_FirstSelected;
		[SerializeField] private bool m_sendNavigationEvents = true;
		[SerializeField] private int m_DragThreshold = 10;
		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;

		public GameObject firstSelectedGameObject
		{
			get { return m_FirstSelected; }
			set { m_FirstSelected = value; }
		}

		public bool sendNavigationEvents
		{
			get { return m_sendNavigationEvents; }
			set { m_sendNavigationEvents = value; }
		}

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting
		{
			get { return m_SelectionGuard; }
		}

		// Deselects the old object and selects the new one, telling their ISelectHandler/IDeselectHandler
		// components, as Unity does.
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			// A call made while already selecting returns silently here, where Unity logs an
			// error.
			if (m_SelectionGuard || selected == m_CurrentSelected)
			{
				return;
			}
			m_SelectionGuard = true;
			try
			{
				if (pointer == null)
				{
					pointer = new BaseEventData(this);
				}
				GameObject old = m_CurrentSelected;
				if (old != null)
				{
					// Here and for ISelectHandler below, every component with the handler is
					// called, enabled or not; Unity's ExecuteEvents skips components that are not
					// active and enabled.
					foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>())
					{
						h.OnDeselect(pointer);
					}
				}
				m_CurrentSelected = selected;
				if (selected != null)
				{
					foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>())
					{
						h.OnSelect(pointer);
					}
				}
			}
			finally
			{
				m_SelectionGuard = false;
			}
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, null);
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			base.OnDisable();
		}
	}

	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual void Reset()
		{
			m_Used = false;
		}

		public virtual void Use()
		{
			m_Used = true;
		}

		public virtual bool used
		{
			get { return m_Used; }
		}
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		public GameObject selectedObject
		{
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
			set
			{
				if (m_EventSystem != null)
				{
					m_EventSystem.SetSelectedGameObject(value, this);
				}
			}
		}
	}

	// What the raycast hit under the pointer; gameObject is the one that src/ reads.
	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public float index;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;

		/// <summary>
		/// Only gameObject is checked; Unity's also needs the raycaster module that made the
		/// result, which this struct does not carry.
		/// </summary>
		public bool isValid
		{
			get { return gameObject != null; }
		}

		public void Clear()
		{
			this = new RaycastResult();
		}

		public override string ToString()
		{
			return "Name: " + (gameObject != null ? gameObject.name : "") + "\nDistance: " + distance;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public enum FramePressState
		{
			Pressed,
			Released,
			PressedAndReleased,
			NotChanged
		}

		public List<GameObject> hovered = new List<GameObject>();

		public PointerEventData(EventSystem eventSystem)
			: base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			position = Vector2.zero;
			delta = Vector2.zero;
			pressPosition = Vector2.zero;
			clickTime = 0f;
			clickCount = 0;
			scrollDelta = Vector2.zero;
			useDragThreshold = true;
			dragging = false;
			button = InputButton.Left;
		}

		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		// Unity reads these from the raycasters' cameras; with no raycaster here they are set by whoever builds
		// the event (null means a screen-space overlay canvas).
		public Camera enterEventCamera { get; set; }
		public Camera pressEventCamera { get; set; }

		private GameObject m_PointerPress;

		public GameObject pointerPress
		{
			get { return m_PointerPress; }
			set
			{
				if (m_PointerPress == value)
				{
					return;
				}
				lastPress = m_PointerPress;
				m_PointerPress = value;
			}
		}

		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0f;
		}

		public bool IsScrolling()
		{
			return scrollDelta.sqrMagnitude > 0f;
		}
	}

	public interface IEventSystemHandler { }

	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public enum EventTriggerType
	{
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select,
		Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	// Sends the events it receives to the listeners of its entries of that type.
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		/// <summary>
		/// Only PointerDown, PointerUp and Drag reach Execute, since the class implements just
		/// those three handlers; entries of any other type never run here, while Unity's
		/// EventTrigger answers every type.
		/// </summary>
		public List<Entry> triggers = new List<Entry>();

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
				if (entry.eventID == id) entry.callback.Invoke(eventData);
		}
	}
}
