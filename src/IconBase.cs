/*
 * Base UI icon that shows an IconData sprite and decides what each pointer gesture on it means. A
 * press arms a long-press timer that Update counts. After one second it opens the footballer
 * detail popup for FootballerData and raises longPressedCallback, which then blocks click and drag
 * until the next press. When a drag begins, the icon either takes the drag itself or passes it to
 * the nearest parent ScrollRect. Taking it means building a floating copy on the canvas that
 * follows the pointer while the original is hidden through its CanvasGroup. Overlay labels and a
 * lock image are built from Resources prefabs on first use and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Assertions;
using DG.Tweening;
using System;

[RequireComponent(typeof(RectTransform))]
public class IconBase : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler,
    IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Which label ShowReason puts on the icon. kNone, or any value without a case, removes the
    /// label.
    /// </summary>
    public enum ReasonType
    {
        kNone,
        kInTeam,
        kSelected,
        kTeamLeader,
        kCanEvo,
        kCanBreakThrough
    };

    /// <summary>
    /// Which first drag direction lets the icon drag itself. The other direction goes to the parent
    /// ScrollRect. kNormal accepts any direction.
    /// </summary>
    public enum StartDragType
    {
        kNormal,
        kVertical,
        kHorizontal,
    };

    public StartDragType startDragType = StartDragType.kNormal;
    public bool isDraggable = false;
    public bool canTriggerLongPress = false;

    public System.Action<IconBase> clickCallback = null;
    public System.Action<IconBase> longPressedCallback = null;
    public System.Action<IconBase> beginDragCallback = null;
    /// <summary>
    /// Raised on each drag move the icon owns, with the raw pointer event.
    /// </summary>
    public System.Action<IconBase, PointerEventData> onDragingCallback = null;
    public System.Action<IconBase> endDragCallback = null;

    /// <summary>
    /// Seconds the pointer has been held while waiting for a long press. Update adds to it, and
    /// OnPointerDown resets it.
    /// </summary>
    protected float _pointerDownSec = 0.0f;
    protected bool _isWaitingLongPress = false;
    /// <summary>
    /// Stays true from the moment the long press fires until the next pointer down. While it is
    /// true, clicks and own drags are refused.
    /// </summary>
    protected bool _isTriggeredLongPress = false;
    private const float kLongPressRequiredSec = 1f;
    /// <summary>
    /// True while this icon owns the current gesture. OnPointerDown sets it, and OnBeginDrag clears
    /// it when the drag goes to the scroll view.
    /// </summary>
    protected bool _myDrag = false;

    protected RectTransform _rt = null;
    protected UnityEngine.UI.Image _imageIcon = null;
    protected CanvasGroup _canvasGroup = null;
    protected ScrollRect _parentScrollRect = null;

    /// <summary>
    /// Temporary copy that follows the pointer during an own drag, destroyed in OnEndDrag.
    /// </summary>
    protected GameObject _draggingIcon = null;
    /// <summary>
    /// Rect the screen pointer is projected onto while dragging.
    /// </summary>
    protected RectTransform _draggingPlane = null;

    protected IconData _iconData = null;
    protected Text _textLv = null;//等級字
    protected Text _textAmount = null;//數量字
    protected Text _textReason = null;//通常代表在隊伍中
    protected GameObject _lockGO = null;//鎖的GO

    public bool dragOnSurfaces = true;
    public bool autoUpdateSprite = true;

    /// <summary>
    /// The setter refreshes the sprite when autoUpdateSprite is set or the data reports its sprite
    /// as loaded. Any exception thrown inside the try is only logged.
    /// </summary>
    public virtual IconData iconData
    {
        get
        {
            return this._iconData;
        }
        set
        {
            this._iconData = value;
            if (this.autoUpdateSprite == true || this._iconData.isIconSpriteLoaded == true)
            {
                try
                {
                    _imageIcon.sprite = this._iconData.GetSprite(false);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
        }
    }

    public Sprite sprite
    {
        get
        {
            if (_imageIcon != null)
            {
                return this._imageIcon.sprite;
            }
            else
            {
                return null;
            }
        }
        set
        {
            if (_imageIcon != null)
            {
                this._imageIcon.sprite = value;
            }
        }
    }

    public Color color
    {
        get
        {
            if (_imageIcon != null)
            {
                return this._imageIcon.color;
            }
            else
            {
                return Color.clear;
            }
        }
        set
        {
            if (_imageIcon != null)
            {
                this._imageIcon.color = value;
            }
        }
    }

    /// <summary>
    /// Where a dragged icon is: the floating copy's world position while it exists, otherwise the
    /// icon's own.
    /// </summary>
    public Vector3 dragPosition
    {
        get
        {
            if (_draggingIcon != null)
            {
                return _draggingIcon.transform.position;
            }
            else
            {
                return transform.position;
            }
        }
    }

    /// <summary>
    /// Adds a CanvasGroup when none exists, because dragging hides the original through its alpha
    /// and raycast blocking. autoUpdateSprite is forced to true here, whatever the inspector held.
    /// </summary>
    protected virtual void Awake()
    {
        _rt = GetComponent<RectTransform>();

        _imageIcon = GetComponent<Image>();
        _canvasGroup = GetComponent<CanvasGroup>();
        if (_canvasGroup == null)
        {
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        this.autoUpdateSprite = true;
    }

    protected virtual void Start()
    {
        this._pointerDownSec = 0.0f;
        this._isWaitingLongPress = false;
        this._isTriggeredLongPress = false;
    }

    /// <summary>
    /// Counts held time only while a long press is armed. It fires once, because
    /// _isWaitingLongPress is cleared at the same moment.
    /// </summary>
    protected virtual void Update()
    {
        if (this.canTriggerLongPress && this._isWaitingLongPress == true)
        {
            this._pointerDownSec += Time.deltaTime;

            if (this._pointerDownSec >= IconBase.kLongPressRequiredSec)
            {
                this._isWaitingLongPress = false;
                this._isTriggeredLongPress = true;
                Debug.Log("LongPress");

                // Exact type match, so a subclass of FootballerData would not open the popup.
                if (this.iconData.GetType() == typeof(FootballerData))
                {
                    PopupManager.Instance.ShowFootballerDetail(this.iconData as FootballerData, 0, false, null, null, null);
                }

                if (this.longPressedCallback != null)
                {
                    this.longPressedCallback(this);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether this icon owns the drag. It starts as owned and is refused when dragging is
    /// off, a long press already fired, or the first delta is on the wrong axis.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        this._myDrag = true;

        //  判断是拖还是滑
        if (this.isDraggable == true && this._isTriggeredLongPress == false)
        {
            // Ties go to the scroll view. For example, a first delta of (5, 2) lets a kHorizontal
            // icon drag itself, while a kVertical icon passes it on. kNormal has no case and keeps
            // the drag.
            switch (this.startDragType)
            {
                case StartDragType.kHorizontal:
                    {
                        if (Mathf.Abs(eventData.delta.x) <= Mathf.Abs(eventData.delta.y))
                        {
                            this._myDrag = false;
                        }
                        break;
                    }
                case StartDragType.kVertical:
                    {
                        if (Mathf.Abs(eventData.delta.x) >= Mathf.Abs(eventData.delta.y))
                        {
                            this._myDrag = false;
                        }
                        break;
                    }
            }
        }
        else
        {
            this._myDrag = false;
        }

        if (this._myDrag == true)
        {
            //  是動態產生的 icon
            Canvas canvas = Util.FindInParents<Canvas>(gameObject);
            // Without a Canvas no floating copy is built, but _myDrag stays true. That is why
            // OnDrag checks _draggingIcon for null.
            if (canvas == null)
            {
                return;
            }
            _draggingIcon = new GameObject("DragIcon");
            //      挂在那個 1. root , 在后, 2. 符合大小
            _draggingIcon.transform.SetParent(canvas.transform, false);
            // Last sibling under the canvas root, so the copy draws above every other child of
            // that canvas.
            _draggingIcon.transform.SetAsLastSibling();

            Image image = _draggingIcon.AddComponent<Image>();
            CanvasGroup canvasGroup = _draggingIcon.AddComponent<CanvasGroup>();
            // Lets raycasts pass through the copy, so pointerCurrentRaycast reports what lies
            // under it.
            canvasGroup.blocksRaycasts = false;
            image.sprite = GetComponent<Image>().sprite;
            image.SetNativeSize();
            RectTransform imageRt = image.GetComponent<RectTransform>();
            // Scales the copy by the parent's local scale so it matches how the icon looks. For
            // example, 100×100 under a parent scaled 0.8 gives 80×80.
            imageRt.sizeDelta = new Vector2(_rt.sizeDelta.x * _rt.parent.localScale.x, _rt.sizeDelta.y * _rt.parent.localScale.y);

            // Hidden child marker named "ImageChange". IconSwapable finds it by that name and
            // shows it over a valid swap target.
            GameObject imageTarget = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageChange")) as GameObject;
            imageTarget.name = "ImageChange";
            imageTarget.SetActive(false);
            imageTarget.GetComponent<RectTransform>().SetParent(imageRt, false);

            if (this.dragOnSurfaces)
            {
                // With dragOnSurfaces, this is only the first plane. SetDraggedPosition switches
                // to whatever rect the pointer enters.
                _draggingPlane = transform as RectTransform;
            }
            else
            {
                _draggingPlane = canvas.transform as RectTransform;
            }

            this.SetDraggedPosition(eventData);

            // Hides the original and stops it catching raycasts while its copy is carried around.
            this._canvasGroup.alpha = 0f;
            this._canvasGroup.blocksRaycasts = false;

            if (this.beginDragCallback != null)
            {
                this.beginDragCallback(this);
            }
        }
        else
        {
            // _parentScrollRect was found in OnPointerDown, so the press has to reach this icon
            // before the drag does.
            if (this._parentScrollRect != null)
            {
                this._parentScrollRect.OnBeginDrag(eventData);
            }
        }
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        // Any drag movement cancels a long press that has not fired yet.
        this._isWaitingLongPress = false;

        if (this._myDrag == true)
        {
            if (_draggingIcon != null)
            {
                this.SetDraggedPosition(eventData);
            }

            if (this.onDragingCallback != null)
            {
                this.onDragingCallback(this, eventData);
            }
        }
        else
        {
            // After a long press, the drag is dropped instead of scrolling the list.
            if (this._isTriggeredLongPress == false && this._parentScrollRect != null)
            {
                this._parentScrollRect.OnDrag(eventData);
            }
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (this._myDrag == true)
        {
            if (_draggingIcon != null)
            {
                Destroy(_draggingIcon);
            }

            _canvasGroup.alpha = 1f;
            _canvasGroup.blocksRaycasts = true;

            // IconInfield and its subclasses never raise endDragCallback here.
            if ((this.GetType() != typeof(IconInfield)) && !this.GetType().IsSubclassOf(typeof(IconInfield)))
            {
                if (this.endDragCallback != null)
                {
                    this.endDragCallback(this);
                }
            }
        }
        else
        {
            if (this._parentScrollRect != null)
            {
                this._parentScrollRect.OnEndDrag(eventData);
            }
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Looks up the scroll view on every press, which drag forwarding needs.
        _parentScrollRect = Util.FindInParents<ScrollRect>(gameObject);

        // Assumes ownership so a plain tap counts as a click, unless OnBeginDrag later gives the
        // gesture away.
        this._myDrag = true;

        if (this.canTriggerLongPress == true)
        {
            this._pointerDownSec = 0f;
            this._isWaitingLongPress = true;
            this._isTriggeredLongPress = false;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // After a long press fires, the triggered flag stays set until the next press so the click
        // is ignored.
        if (this._isTriggeredLongPress == false)
        {
            this._isWaitingLongPress = false;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // No click when the drag went to the scroll view (_myDrag false) or a long press fired.
        if (this._myDrag == true && this._isTriggeredLongPress == false)
        {
            this._isWaitingLongPress = false;
            this._isTriggeredLongPress = false;

            if (this.clickCallback != null)
            {
                this.clickCallback(this);
            }
        }
    }

    /// <summary>
    /// Moves the floating copy to where the screen pointer meets the plane rect and copies that
    /// rect's rotation. If the projection fails, the copy keeps its last position.
    /// </summary>
    protected virtual void SetDraggedPosition(PointerEventData eventData)
    {
        if (this.dragOnSurfaces && eventData.pointerEnter != null && eventData.pointerEnter.transform as RectTransform != null)
        {
            _draggingPlane = eventData.pointerEnter.transform as RectTransform;
        }

        var rt = _draggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_draggingPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = _draggingPlane.rotation;
        }
    }

    /// <summary>
    /// The level label is built once and shared with ShowDisplayId, so whichever runs last sets its
    /// text. Only FootballerData changes it.
    /// </summary>
    public void ShowLv()
    {
        if (_textLv == null)
        {
            GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconTextLv")) as GameObject;
            ((RectTransform)textGO.transform).SetParent(_rt, false);
            _textLv = textGO.GetComponent<Text>();
        }

        if (_iconData.GetType() == typeof(FootballerData))
        {
            FootballerData footballer = this._iconData as FootballerData;
            if (footballer.max_level == footballer.level)
            {
                _textLv.text = "Lv. MAX";
                // Gold colour (255, 210, 0) marks a footballer at max level.
                _textLv.color = new Color(255f / 255f, 210f / 255f, 0f);
            }
            else
            {
                _textLv.text = "Lv. " + footballer.level;
            }
        }
    }

    public void ShowDisplayId()
    {
        if (_textLv == null)
        {
            GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconTextLv")) as GameObject;
            ((RectTransform)textGO.transform).SetParent(_rt, false);
            _textLv = textGO.GetComponent<Text>();
        }

        if (_iconData.GetType() == typeof(FootballerData))
        {
            FootballerData footballer = this._iconData as FootballerData;
            // Two lines of text: the footballer ID in brackets, then displayID.
            _textLv.text = "(" + footballer.footballerID + ")\n" + footballer.displayID;
        }
    }

    public void ShowAmount(int amount)
    {
        if (_textAmount == null)
        {
            GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconAmount")) as GameObject;
            ((RectTransform)textGO.transform).SetParent(_rt, false);
            _textAmount = textGO.GetComponent<Text>();
        }
        // Shown as "x" followed by the number, for example "x5".
        _textAmount.text = "x" + amount;
    }

    /// <summary>
    /// All reasons share one label object built on first use. Destroying it on kNone works with the
    /// null checks because Unity's == treats a destroyed object as null, so the next reason builds
    /// a new label.
    /// </summary>
    public void ShowReason(ReasonType type)
    {
        switch (type)
        {
            case ReasonType.kInTeam:
                if (_textReason == null)
                {
                    GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconReasonText")) as GameObject;
                    textGO.GetComponent<RectTransform>().SetParent(_rt, false);
                    _textReason = textGO.GetComponent<Text>();
                }

                _textReason.text = K_Localization.Get("inTeam");
                break;
            case ReasonType.kSelected:
                if (_textReason == null)
                {
                    GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconReasonText")) as GameObject;
                    textGO.GetComponent<RectTransform>().SetParent(_rt, false);
                    _textReason = textGO.GetComponent<Text>();
                }

                _textReason.text = K_Localization.Get("selected");
                break;
            case ReasonType.kTeamLeader:
                if (_textReason == null)
                {
                    GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconReasonText")) as GameObject;
                    textGO.GetComponent<RectTransform>().SetParent(_rt, false);
                    _textReason = textGO.GetComponent<Text>();
                }

                _textReason.text = K_Localization.Get("teamLeader");
                break;
            case ReasonType.kCanEvo:
                if (_textReason == null)
                {
                    GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconReasonText")) as GameObject;
                    textGO.GetComponent<RectTransform>().SetParent(_rt, false);
                    _textReason = textGO.GetComponent<Text>();
                }

                _textReason.text = K_Localization.Get("canEvo");
                break;
            case ReasonType.kCanBreakThrough:
                if (_textReason == null)
                {
                    GameObject textGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/IconReasonText")) as GameObject;
                    textGO.GetComponent<RectTransform>().SetParent(_rt, false);
                    _textReason = textGO.GetComponent<Text>();
                }

                _textReason.text = K_Localization.Get("canBreakThrough");
                break;

            default:
                if (_textReason != null)
                {
                    Destroy(_textReason.gameObject);
                }
                break;
        }
    }

    public void ShowLock(bool show = true)
    {
        if (show == true)
        {
            if (_lockGO == null)
            {
                _lockGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageLock")) as GameObject;
                _lockGO.GetComponent<RectTransform>().SetParent(_rt, false);

                Sequence sequence = DOTween.Sequence();
                // Loops forever after a prepended 1-second interval: fade to 0 over 1 s, hold 1 s,
                // fade back to 1 over 1 s, hold 1 s.
                sequence.Append(_lockGO.GetComponent<Image>().DOFade(0f, 1f))
                            .Append(_lockGO.GetComponent<Image>().DOFade(0f, 1f))
                            .Append(_lockGO.GetComponent<Image>().DOFade(1f, 1f))
                            .Append(_lockGO.GetComponent<Image>().DOFade(1f, 1f))
                            .SetLoops(-1).PrependInterval(1f);
            }
            else
            {
                // Later calls only show the existing lock again, so the first tween keeps running.
                _lockGO.SetActive(true);
            }
        }
        else
        {
            if (_lockGO != null)
            {
                _lockGO.SetActive(false);
            }
        }
    }
}
