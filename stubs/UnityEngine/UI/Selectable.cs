// Stand-in for Unity's engine (UnityEngine.UI): Selectable, ColorBlock, Button, Toggle, ToggleGroup, Slider,
// Scrollbar and InputField. They keep their values and raise their UnityEvents the way Unity does: a click runs
// onClick, a changed isOn/value/text runs onValueChanged. No transition is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[System.Serializable]
	public struct ColorBlock
	{
		[SerializeField] private Color m_NormalColor;
		[SerializeField] private Color m_HighlightedColor;
		[SerializeField] private Color m_PressedColor;
		[SerializeField] private Color m_SelectedColor;
		[SerializeField] private Color m_DisabledColor;
		[SerializeField] private float m_ColorMultiplier;
		[SerializeField] private float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.m_NormalColor = new Color(1f, 1f, 1f, 1f);
				c.m_HighlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				c.m_PressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
				c.m_SelectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				c.m_DisabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f);
				c.m_ColorMultiplier = 1f;
				c.m_FadeDuration = 0.1f;
				return c;
			}
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
		IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// A scene would have wired the target graphic (nearly always the Image beside the button). With no
		// scene data, the first Graphic on the object is taken, and a blank Image is added when there is none.
		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
				{
					Graphic[] found = GetComponents<Graphic>();
					m_TargetGraphic = found.Length > 0 ? found[0] : gameObject.AddComponent<Image>();
				}
				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		// Interactable and not switched off by a CanvasGroup on it or above it (up to one that ignores its
		// parents), as in Unity.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			Transform t = transform;
			while (t != null)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable)
					{
						return false;
					}
					if (g.enabled && g.ignoreParentGroups)
					{
						stop = true;
					}
				}
				if (stop)
				{
					break;
				}
				t = t.parent;
			}
			return true;
		}

		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting)
			{
				return;
			}
			es.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			// Unity also requires a navigation mode other than None before it selects; with no
			// navigation here, any interactable Selectable is selected.
			if (IsInteractable() && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
		}

		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick;

		// Not copied by Instantiate: a copy starts with no runtime listeners, as in Unity.
		public ButtonClickedEvent onClick
		{
			get
			{
				if (m_OnClick == null)
				{
					m_OnClick = new ButtonClickedEvent();
				}
				return m_OnClick;
			}
			set { m_OnClick = value; }
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			onClick.Invoke();
		}

		// What the input module sends on a tap: only an active, interactable button runs its listeners.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// A null event counts as a left click here; Unity reads its button without a null
			// check and so throws.
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition
		{
			None,
			Fade
		}

		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		[SerializeField] private ToggleGroup m_Group;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		private ToggleEvent m_OnValueChanged;

		public ToggleEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
				{
					m_OnValueChanged = new ToggleEvent();
				}
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
				{
					m_Group.UnregisterToggle(this);
				}
				m_Group = value;
				if (m_Group != null && IsActive())
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
					{
						m_Group.NotifyToggleOn(this);
					}
				}
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		// As Unity: nothing happens when the value is unchanged; turning one on turns the others of its group
		// off; in a group that may not be switched off, the last toggle on stays on (and its listeners still
		// hear that it is on).
		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			// Unity also requires the group itself to be active and enabled before it enforces the
			// group rule.
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (graphic != null)
			{
				// The fade is always instant here; Unity fades over a short time when
				// toggleTransition is Fade.
				graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// As in Button, a null event counts as a left click here, where Unity would throw.
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}

		private void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null)
			{
				m_Group.RegisterToggle(this);
				if (m_IsOn)
				{
					// When an on toggle is enabled, Unity switches the other toggles off with
					// their callbacks sent; here they are switched off without notifying.
					m_Group.NotifyToggleOn(this, false);
				}
			}
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			base.OnDisable();
		}
	}

	/// <summary>
	/// On start and enable, Unity's group turns one toggle on when none is on and switch-off is not
	/// allowed, and leaves only one toggle on; this stub does neither.
	/// </summary>
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		// The list of toggles is runtime state: a copy starts empty and its toggles register when enabled.
		protected internal override void CopyFrom(Component original, System.Func<Object, Object> remap)
		{
			base.CopyFrom(original, remap);
			m_Toggles.Clear();
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			NotifyToggleOn(toggle, true);
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			// Unity first checks that the toggle is registered in this group and throws an
			// ArgumentException if it is not; no such check is made here.
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle || t == null)
				{
					continue;
				}
				if (sendCallback)
				{
					t.isOn = false;
				}
				else
				{
					t.SetIsOnWithoutNotify(false);
				}
			}
		}

		public bool AnyTogglesOn()
		{
			foreach (Toggle t in m_Toggles)
			{
				if (t != null && t.isOn)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			List<Toggle> on = new List<Toggle>();
			foreach (Toggle t in m_Toggles)
			{
				if (t != null && t.isOn)
				{
					on.Add(t);
				}
			}
			return on;
		}

		public void SetAllTogglesOff()
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t != null)
				{
					t.isOn = false;
				}
			}
			m_AllowSwitchOff = old;
		}
	}

	/// <summary>
	/// Unlike Unity's Slider, this one ignores pointer drags and move events, and never positions
	/// its fill or handle rects.
	/// </summary>
	public class Slider : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private RectTransform m_FillRect;
		[SerializeField] private RectTransform m_HandleRect;
		[SerializeField] private Direction m_Direction = Direction.LeftToRight;
		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		private SliderEvent m_OnValueChanged;

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

		public SliderEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
				{
					m_OnValueChanged = new SliderEvent();
				}
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				Set(m_Value, true);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value, true);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				m_WholeNumbers = value;
				Set(m_Value, true);
			}
		}

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(minValue, maxValue))
				{
					return 0f;
				}
				return Mathf.InverseLerp(minValue, maxValue, value);
			}
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, minValue, maxValue);
			if (m_WholeNumbers)
			{
				v = Mathf.Round(v);
			}
			return v;
		}

		// Clamped to [minValue, maxValue] (rounded when wholeNumbers); listeners run only on a change.
		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			if (sendCallback)
			{
				onValueChanged.Invoke(newValue);
			}
		}
	}

	/// <summary>
	/// Unlike Unity's Scrollbar, this one ignores pointer drags, and its handle rect is never
	/// positioned.
	/// </summary>
	public class Scrollbar : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		[System.Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private RectTransform m_HandleRect;
		[SerializeField] private Direction m_Direction = Direction.LeftToRight;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_Size = 0.2f;
		[SerializeField] private int m_NumberOfSteps;
		private ScrollEvent m_OnValueChanged;

		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }

		public ScrollEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
				{
					m_OnValueChanged = new ScrollEvent();
				}
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		public float value
		{
			get
			{
				float v = m_Value;
				if (m_NumberOfSteps > 1)
				{
					v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
				}
				return v;
			}
			set { Set(value, true); }
		}

		public float size
		{
			get { return m_Size; }
			set { m_Size = Mathf.Clamp01(value); }
		}

		public int numberOfSteps
		{
			get { return m_NumberOfSteps; }
			set { m_NumberOfSteps = value; }
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private void Set(float input, bool sendCallback)
		{
			float old = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (old == m_Value)
			{
				return;
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable, ISubmitHandler
	{
		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		public enum InputType
		{
			Standard,
			AutoCorrect,
			Password
		}

		public enum CharacterValidation
		{
			None,
			Integer,
			Decimal,
			Alphanumeric,
			Name,
			EmailAddress
		}

		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline
		}

		[System.Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[System.Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] private ContentType m_ContentType = ContentType.Standard;
		[SerializeField] private InputType m_InputType = InputType.Standard;
		[SerializeField] private LineType m_LineType = LineType.SingleLine;
		[SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private bool m_ReadOnly;
		[SerializeField] protected string m_Text = string.Empty;
		private bool m_Focused;
		private SubmitEvent m_OnEndEdit;
		private OnChangeEvent m_OnValueChanged;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool isFocused { get { return m_Focused; } }

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Mathf.Max(0, value);
				text = m_Text;
			}
		}

		public SubmitEvent onEndEdit
		{
			get
			{
				if (m_OnEndEdit == null)
				{
					m_OnEndEdit = new SubmitEvent();
				}
				return m_OnEndEdit;
			}
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get
			{
				if (m_OnValueChanged == null)
				{
					m_OnValueChanged = new OnChangeEvent();
				}
				return m_OnValueChanged;
			}
			set { m_OnValueChanged = value; }
		}

		// Cut to characterLimit; the text child shows it (as stars for a password) and the placeholder shows
		// only while it is empty; onValueChanged runs when it changed.
		public string text
		{
			get { return m_Text; }
			set { SetText(value, true); }
		}

		public void SetTextWithoutNotify(string input)
		{
			SetText(input, false);
		}

		private void SetText(string value, bool sendCallback)
		{
			// Unlike in Unity, the text is not passed through characterValidation, and a
			// single-line field keeps its newlines and tabs.
			string v = value == null ? string.Empty : value.Replace("\0", string.Empty);
			if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
			{
				v = v.Substring(0, m_CharacterLimit);
			}
			bool changed = v != m_Text;
			m_Text = v;
			UpdateLabel();
			if (changed && sendCallback)
			{
				onValueChanged.Invoke(m_Text);
			}
		}

		private void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				bool hidden = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin
					|| m_InputType == InputType.Password;
				m_TextComponent.text = hidden ? new string('*', m_Text.Length) : m_Text;
			}
			if (m_Placeholder != null)
			{
				m_Placeholder.enabled = m_Text.Length == 0;
			}
		}

		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
			{
				// Focus is set at once here; Unity defers activation to its next update and also
				// needs a text component with a font.
				m_Focused = true;
			}
		}

		// Leaving the field ends the edit, as in Unity: onEndEdit runs with the text.
		public void DeactivateInputField()
		{
			if (!m_Focused)
			{
				return;
			}
			m_Focused = false;
			onEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			DeactivateInputField();
		}
	}
}
