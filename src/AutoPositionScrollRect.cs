/*
 * Lays out a horizontal carousel of generated items, scales each one by its distance from the
 * centre, and after a drag slides the nearest item back to the centre. SetContent builds the items
 * and places the start item at x = 0. The drag handlers move every item directly. OnEndDrag calls
 * ResetPosition, which stores the remaining offset in _resetDeltaX; Update then consumes that
 * offset a few pixels per frame. When auto-move is on, Update waits a fixed idle time and then
 * calls AutoScrollToNext, which sets a new offset the same way. Callbacks report the centred
 * item's 1-based index and banner button clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(RectTransform))]
public class AutoPositionScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Zero-based index of the item last centred, either by ResetPosition or by AutoScrollToNext.
	/// </summary>
	[SerializeField]
	private int currentIndex;
	
	public float moveFactor
	{
		set { _moveFactor = value; }
	}
	public bool autoMove
	{
		set { _autoMove = value; }
	}
	private List<GameObject> _listGO = new List<GameObject>();
	private CanvasScaler _canvasScaler;
	private Action<int> _onStopCallback;
	private Action<Button> _onClickCallback;

	private float _moveFactor = 1;
	/// <summary>
	/// Signed x distance still to be removed from every item; positive means items must move left.
	/// Update moves items toward zero until this is used up.
	/// </summary>
	private float _resetDeltaX = 0;
	private float _minScale = 0;
	private int _spacing = 0;
	private bool _startDrag;

	/// <summary>
	/// Below this remaining distance, Update snaps the rest in one frame instead of stepping by
	/// CalulateDistance.
	/// </summary>
	private float minDistance = 20;
	private bool _autoMove;
	/// <summary>
	/// Idle seconds counted toward delay; auto-move fires once it reaches delay exactly, which the
	/// clamp in Update guarantees.
	/// </summary>
	private float _delayPass = 0;
	private float delay = 4;
	private bool _onMove;
	/// <summary>
	/// Auto-move walks back and forth: +1 toward the last item, -1 toward the first.
	/// </summary>
	private int direction = 1;
	
	void Awake () {
		_canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
	}
	
	void Start () {
	}
	
	void  Update ()
	{
		// Settling is paused while a drag is active, so drag deltas and settling never fight.
		if (!_startDrag) {
			if (_resetDeltaX > 0) {

				// Large offsets move by the step from CalulateDistance each frame; the final
				// remainder under minDistance is applied at once so the target lands on exactly
				// zero.
				if (_resetDeltaX >= minDistance) {
					float distance = CalulateDistance();
					_resetDeltaX -= distance;
					UpdateContent(-distance);
				} else {
					UpdateContent(-_resetDeltaX);
					_resetDeltaX = 0;
					if (_onMove) {
						_delayPass = 0;
						_onMove = false;
					}
				}
			} else if (_resetDeltaX < 0) {
				if (_resetDeltaX <= -minDistance) {
					float distance = CalulateDistance();
					_resetDeltaX += distance;
					UpdateContent(distance);
				} else {
					UpdateContent(-_resetDeltaX);
					_resetDeltaX = 0;
					if (_onMove) {
						_delayPass = 0;
						_onMove = false;
					}
				}
			} else {
				if (_onMove) {
					_delayPass = 0;
					_onMove = false;
				}
			}
		}
		
		// update auto move
		if (_autoMove && _resetDeltaX == 0 && !_startDrag) {
			if (_delayPass < delay) {
				_delayPass += Time.deltaTime;
				if (_delayPass >= delay) {
					_delayPass = delay;
				}
			}

			// After the wait, pick the next item; _onMove lets the settle branch restart the idle
			// count once that item arrives.
			if (_delayPass == delay && _resetDeltaX == 0){
				AutoScrollToNext();
				_onMove = true;
			}
		} else {
			_delayPass = 0;
		}
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		if (_listGO.Count > 0) {
			// The first drag delta is applied as well, and the idle timer is cleared so auto-move
			// cannot start mid-drag.
			UpdateContent(eventData.delta.x * _moveFactor);
			_startDrag = true;
			_onMove = false;
			_delayPass = 0;
		}
	}
	
	public virtual void OnDrag(PointerEventData eventData)
	{
		if (_listGO.Count > 0) {
			UpdateContent(eventData.delta.x * _moveFactor);
		}
	}
	
	public virtual void OnEndDrag(PointerEventData eventData)
	{
		if (_listGO.Count > 0) {
			UpdateContent(eventData.delta.x * _moveFactor);
			// Final delta is applied before choosing the nearest item, so the snap target reflects
			// the last finger position.
			ResetPosition();
			_startDrag = false;
		}
	}

	/// <summary>
	/// Rebuilds the carousel with number items. Earlier items are destroyed first, so repeated
	/// calls do not pile up children.
	/// </summary>
	public void SetContent(string pageName, int number, int stopIndex = 0, int spacing = 100, float minScale = 1, Action<int> onStopCallback = null, Action<Button> onClickCallback = null)
	{
		// destroy all object
		foreach (GameObject go in _listGO) {
			Destroy(go);
		}
		_listGO.Clear();

		RectTransform myRT = GetComponent<RectTransform>();

		_minScale = minScale;
		_spacing = spacing;
		// spawn object
		for ( int i = 1; i <= number; i++) {
			GameObject go = new GameObject(i.ToString());
			
			// The page name picks what each item shows: team icon sprites, shirt sprites or
			// home-page banners loaded from URLs.
			if (pageName.Contains("CreateIconPage") || pageName.Contains("EditIconPage")) {
				Image img = go.AddComponent<Image>();

				// The asset name pads the index to four digits, e.g. i = 7 gives "teamicon0007".
				UnityEngine.Object asset = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("teamicon" + i.ToString("0000"), typeof(Sprite));
				Sprite sprite = asset as Sprite;
				img.sprite = sprite;
			} else if(pageName.Contains("CreateSuitPage") || pageName.Contains("EditSuitPage")) {
				Image img = go.AddComponent<Image>();

				UnityEngine.Object asset = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("icon_shirt_" + i, typeof(Sprite));
				Sprite sprite = asset as Sprite;
				img.sprite = sprite;
			} else if(pageName.Contains("HomePage")) {
				_autoMove = true;
				RawImage img = go.AddComponent<RawImage>();
				// Banner data is read at i-1, so listBannerData needs at least number entries.
				StartCoroutine(Singleton<Request>.Instance.LoadImageFromUrlAutoUpdate(img, Singleton<GameData>.Instance.listBannerData[i-1].url, null));

				Button button = go.AddComponent<Button>();
				ColorBlock click = button.colors;
				click.normalColor = Color.white;
				click.disabledColor = Color.white;
				click.highlightedColor = Color.white;
				click.pressedColor = Color.white;

				button.colors = click;
				button.onClick.AddListener(delegate {
					ButtonClick(button);
				});
			}

			RectTransform rt = go.GetComponent<RectTransform>();
			if(pageName.Contains("HomePage")) {
				rt.sizeDelta = new Vector2(536, 126);
				go.name = Singleton<GameData>.Instance.listBannerData[i-1].redirectPage;
			}
			rt.SetParent(myRT, false);
			// Item i starts at spacing*(i-1), so the first item sits at x = 0.
			rt.anchoredPosition = new Vector2(spacing * (i-1), 0);
			_listGO.Add(go);
		}

		// Shift everything left so the stopIndex item is centred; e.g. spacing 100, stopIndex 2
		// moves the third item from 200 to 0.
		UpdateContent(-spacing * stopIndex);
		currentIndex = stopIndex;
		
		// Callbacks are only replaced when given, so a call without them keeps the earlier ones.
		if (onStopCallback != null) {
			_onStopCallback = onStopCallback;
		}
		if (onClickCallback != null) {
			_onClickCallback = onClickCallback;
		}
	}

	/// <summary>
	/// Moves every item by deltaX, truncated to whole pixels (2.7 moves 2), then rescales it by its
	/// new distance from the centre.
	/// </summary>
	private void UpdateContent(float deltaX)
	{
		foreach (GameObject go in _listGO) {
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + (int)deltaX, rt.anchoredPosition.y);
			var x = Math.Abs(rt.anchoredPosition.x);
			
			float scale = 0;
			if (x > _canvasScaler.referenceResolution.x / 2) {
				scale = _minScale;
			} else {
				// Scale falls linearly from 1 at the centre to _minScale at half the reference
				// width; e.g. width 1080, minScale 0.6, x = 270 gives 0.6 + 0.4 * 270/540 = 0.8.
				scale = _minScale + (1 - _minScale)*(_canvasScaler.referenceResolution.x / 2 - x)/(_canvasScaler.referenceResolution.x / 2);
			}
			rt.localScale = new Vector3(scale, scale);
		}
	}
	
	/// <summary>
	/// Picks the item with the smallest absolute x, keeping the first one on ties, and makes its x
	/// the offset to settle. Callers check that the list is not empty, because the lookup needs at
	/// least one item.
	/// </summary>
	private void ResetPosition()
	{
		GameObject go = null;
		float min = 0;
		foreach (GameObject gameObj in _listGO) {
			RectTransform rt = gameObj.GetComponent<RectTransform>();
			var x = Math.Abs(rt.anchoredPosition.x);
			
			if (go != null) {
				if (x < min) {
					min = x;
					go = gameObj;
				}
			} else {
				min = x;
				go = gameObj;
			}
		}

		_resetDeltaX = go.GetComponent<RectTransform>().anchoredPosition.x;

		currentIndex = _listGO.IndexOf(go);
		if (_onStopCallback != null) {
			_onStopCallback(_listGO.IndexOf(go) + 1);
		}
		Debug.Log ("reset Delta X :" + _resetDeltaX);
	}

	private void AutoScrollToNext()
	{
		// With one item or none there is nothing to move to.
		if (_listGO.Count <= 1) {
			return;
		}

		// Direction flips at both ends, so three items are visited as 0, 1, 2, 1, 0, 1 and so on.
		if (currentIndex + 1 >= _listGO.Count) {
			direction = -1;
		} else if (currentIndex == 0) {
			direction = 1;
		}

		currentIndex = currentIndex + direction;
		_resetDeltaX = _listGO[currentIndex].GetComponent<RectTransform>().anchoredPosition.x;

		if (_onStopCallback != null) {
			_onStopCallback(currentIndex + 1);
		}

	}

	/// <summary>
	/// Per-frame step is 10 pixels within half the reference width and grows with the distance
	/// beyond it; e.g. half width 540 and offset 810 give 10 + 90 * 270/540 = 55.
	/// </summary>
	private float CalulateDistance()
	{
		float _distance = 10;
		if ( Math.Abs(_resetDeltaX) > _canvasScaler.referenceResolution.x / 2 ) {
			_distance = 10 + 90*((Math.Abs(_resetDeltaX) - _canvasScaler.referenceResolution.x / 2)/(_canvasScaler.referenceResolution.x / 2));
		}
		return _distance;
	}
	/// <summary>
	/// Banner buttons call this; it passes the clicked button on to the click callback, if one is
	/// set.
	/// </summary>
	public void ButtonClick (Button button)
	{
		if ( _onClickCallback != null ) {
			_onClickCallback(button);
		}
	}
}
