/*
 * Shows the user's footballers in a scrolling grid where up to maxSelectCount (10) can be picked,
 * then sells the picked ones through a server API. Start loads and sorts the footballer list,
 * UpdateContent rebuilds the grid icons, and UpdateAllText refreshes the counters, the total price
 * and the button states. An icon click toggles the footballer in _sellList and adds or destroys a
 * "SelectedImage" child on that icon, so the list and the markers must always change together. A
 * sale passes through a confirmation popup and then the API call, and a successful reply clears
 * the selection and rebuilds the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TeamSellPage : SubPage
{
	private List<FootballerData> _footballerDataList;

	/// <summary>
	/// Footballers picked for sale, in pick order. OnIconClicked caps it at maxSelectCount, and it
	/// is emptied by Clear All or by a successful sale.
	/// </summary>
	private List<FootballerData> _sellList;

	private RectTransform _rtGridLayout;

	private RectTransform _rtScroll;

	private RectTransform _rtBg;

	private RectTransform _rtInventorySubBg;

	private RectTransform _rtSelectSubBg;

	private RectTransform _rtBottomBg;

	private LayoutElement _leGrid;

	private Text _textAmount;

	private Text _textSelectAmount;

	private Text _textTotalPrice;

	private Button _sellButton;

	private Button _clearButton;

	private int maxSelectCount = 10;

	/// <summary>
	/// The sum of sellPrice over _sellList, taken when the sale is confirmed. It is read again in
	/// OnSellCallback for tracking after the server replies.
	/// </summary>
	private int _estimateSellTotalPrice;

	protected override void Awake()
	{
		base.Awake();
		_rtGridLayout = base.transform.Find("Scroll/GridLayout").GetComponent<RectTransform>();
		_rtScroll = base.transform.Find("Scroll").GetComponent<RectTransform>();
		_rtBg = base.transform.Find("ImageBG").GetComponent<RectTransform>();
		_rtInventorySubBg = base.transform.Find("ImageInventorySubBg").GetComponent<RectTransform>();
		_rtSelectSubBg = base.transform.Find("ImageSelectSubBg").GetComponent<RectTransform>();
		_rtBottomBg = base.transform.Find("ImageBottomBg").GetComponent<RectTransform>();
		_leGrid = base.transform.Find("Scroll/GridLayout").GetComponent<LayoutElement>();
		_textAmount = base.transform.Find("ImageInventorySubBg/TextAmount").GetComponent<Text>();
		_textSelectAmount = base.transform.Find("ImageSelectSubBg/TextSelectAmount").GetComponent<Text>();
		_textTotalPrice = base.transform.Find("ImageBottomBg/TextTotalPrice").GetComponent<Text>();
		_sellButton = base.transform.Find("ImageBottomBg/ButtonSellAll").GetComponent<Button>();
		_clearButton = base.transform.Find("ImageBottomBg/ButtonClearAll").GetComponent<Button>();
	}

	protected override void Start()
	{
		base.Start();
		// The list is loaded and sorted only if it is still null, so a list that already exists is
		// not replaced.
		if (_footballerDataList == null)
		{
			_footballerDataList = Singleton<GameData>.Instance.userData.GetAllFootballerData();
			_footballerDataList.Sort();
		}
		if (_sellList == null)
		{
			_sellList = new List<FootballerData>();
		}
		// UpdateContent runs across several frames, but the text is set at once from the lists and
		// does not wait for the icons.
		StartCoroutine(UpdateContent());
		UpdateAllText();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = UnityEngine.Object.FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;
		// From() starts each panel one reference-width to the right and moves it back to its
		// current position, so the page slides in from the right.
		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtScroll.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtInventorySubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtSelectSubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		// All tweens share the same duration and delay, so the finish callback on the bottom bar
		// alone fires when the whole slide ends.
		_rtBottomBg.DOLocalMoveY(0f - _canvasScaler.referenceResolution.y, duration).From().SetDelay(delay)
			.OnComplete(OnPageInAniFinish);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		// Without From() the panels move off to the right and stay there. The title tween carries
		// the completion callback.
		_rtTitle.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
		_rtScroll.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtInventorySubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtSelectSubBg.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtBottomBg.DOLocalMoveY(0f - _canvasScaler.referenceResolution.y, duration).SetDelay(delay);
	}

	public override void PageInForSubPage(float duration, float delay)
	{
		base.PageInForSubPage(duration, delay);
		// X is reset to 0 before the From() tween so the panel returns to its resting place even
		// though PageOutForSubPage left it off-screen on the left.
		_rtScroll.anchoredPosition = new Vector2(0f, _rtScroll.anchoredPosition.y);
		_rtScroll.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtBg.anchoredPosition = new Vector2(0f, _rtBg.anchoredPosition.y);
		_rtBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtInventorySubBg.anchoredPosition = new Vector2(0f, _rtInventorySubBg.anchoredPosition.y);
		_rtInventorySubBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		_rtSelectSubBg.anchoredPosition = new Vector2(0f, _rtSelectSubBg.anchoredPosition.y);
		_rtSelectSubBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
		// The bottom bar slides vertically, so it is reset on y rather than x.
		_rtBottomBg.anchoredPosition = new Vector2(_rtBottomBg.anchoredPosition.x, -299f);
		_rtBottomBg.DOLocalMoveY(0f - _canvasScaler.referenceResolution.y, duration).From().SetDelay(delay);
	}

	public override void PageOutForSubPage(float duration, float delay)
	{
		base.PageOutForSubPage(duration, delay);
		_rtScroll.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtInventorySubBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtSelectSubBg.DOLocalMoveX(0f - _canvasScaler.referenceResolution.x, duration).SetDelay(delay);
		_rtBottomBg.DOLocalMoveY(0f - _canvasScaler.referenceResolution.y, duration).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked(button);
		if (button.name == "ButtonSort")
		{
			Singleton<PopupManager>.Instance.ShowSorting(OnSortBtnClickedCallback, null, null);
		}
		else if (button.name == "ButtonSellAll")
		{
			OnSellBtnClicked();
		}
		else if (button.name == "ButtonClearAll")
		{
			// OnClearBtnClicked does not refresh the text itself, so the counters and buttons are
			// updated here.
			OnClearBtnClicked();
			UpdateAllText();
		}
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage)
	{
		// Coming back from a child sub-page slides this page's panels back in over one second.
		PageInForSubPage(1f, 0f);
	}

	private void OnSellBtnClicked()
	{
		if (_sellList != null && _sellList.Count > 0)
		{
			Singleton<PopupManager>.Instance.ShowPopupSell(_sellList, null, OnSellPopupCallback);
		}
	}

	private void OnClearBtnClicked()
	{
		if (_sellList != null && _sellList.Count > 0)
		{
			foreach (FootballerData sell in _sellList)
			{
				// Markers are found by name. Instantiate names them "SelectedImage(Clone)", which
				// Contains still matches.
				Transform iconTransform = sell.GetIcon(true).GetComponent<RectTransform>();
				foreach (Transform item in iconTransform)
				{
					if (item.name.Contains("SelectedImage"))
					{
						UnityEngine.Object.Destroy(item.gameObject);
					}
				}
			}
			_sellList.Clear();
		}
	}

	private void OnSellPopupCallback(Popup popup, Button button)
	{
		if (button.name == "ButtonYes")
		{
			// Builds a comma-separated ID list. For example, IDs 12 and 15 give "12,15,", and
			// Substring trims the trailing comma to "12,15". The popup only opens when _sellList
			// is not empty.
			string text = string.Empty;
			_estimateSellTotalPrice = 0;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (FootballerData sell in _sellList)
			{
				text = text + sell.instanceID + ",";
				_estimateSellTotalPrice += sell.sellPrice;
			}
			text = text.Substring(0, text.Length - 1);
			dictionary.Add("instance_ids", text);
			Singleton<Request>.Instance.CallAPI(Request.API_FOOTBALLER_SELL, dictionary, OnSellCallback, true, true, true, 0f);
		}
	}

	private void OnSellCallback(SimpleJSON.JSONNode jsonNode)
	{
		// Only error_code 0 counts as success. Any other reply leaves the selection and the grid
		// as they are.
		if (jsonNode["error_code"].AsInt == 0)
		{
			// The count and the price are reported before _sellList.Clear, which would otherwise
			// zero the count.
			Singleton<TapjoyController>.Instance.TrackEvent("Footballer", "SellFootballer", null, null, "sellCount", _sellList.Count, "sellPrice", _estimateSellTotalPrice, null, 0L);
			_sellList.Clear();
			StartCoroutine(UpdateContent());
			UpdateAllText();
		}
	}

	private void OnIconClicked(IconBase iconBase)
	{
		FootballerData footballerData = null;
		// This is an exact type comparison, so a subclass of FootballerData is not cast here.
		if (iconBase.iconData.GetType() == typeof(FootballerData))
		{
			footballerData = (FootballerData)iconBase.iconData;
		}
		// Membership is matched by instanceID, not by reference.
		if (_sellList.FindIndex((FootballerData x) => x.instanceID == footballerData.instanceID) != -1)
		{
			_sellList.RemoveAt(_sellList.FindIndex((FootballerData x) => x.instanceID == footballerData.instanceID));
			Transform iconTransform = iconBase.GetComponent<RectTransform>();
			foreach (Transform item in iconTransform)
			{
				if (item.name.Contains("SelectedImage"))
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
		}
		else if (_sellList.Count < maxSelectCount)
		{
			// Reached only below the cap. Once ten are picked, a click on an unselected icon
			// changes nothing except the text refresh.
			_sellList.Add(footballerData);
			GameObject selectedMarker = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Common/SelectedImage"));
			// SetParent with false keeps the marker's prefab-local layout relative to the icon.
			selectedMarker.GetComponent<RectTransform>().SetParent(iconBase.GetComponent<RectTransform>(), false);
		}
		UpdateAllText();
	}

	private void OnSortBtnClickedCallback(Popup popup, Button button)
	{
		_footballerDataList.Sort();
		UpdateSorting();
	}

	private IEnumerator UpdateContent()
	{
		if (_footballerDataList != null)
		{
			// Destroy takes effect only at the end of the frame. The layout element is disabled
			// and a frame is yielded so the old children are gone before the new icons are added.
			foreach (Transform item in _rtGridLayout)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			_leGrid.enabled = false;
			yield return 0;
			// A footballer can be sold only if it is in no team, is not the team leader and is not
			// locked. Otherwise its icon is dimmed to grey (0.30) and gets no click callback.
			List<TeamData> listTeam = Singleton<GameData>.Instance.userData.GetAllTeamData();
			foreach (FootballerData data in _footballerDataList)
			{
				bool isInteam = false;
				foreach (TeamData team in listTeam)
				{
					if (team.IsInTeam(data.instanceID))
					{
						isInteam = true;
						break;
					}
				}
				IconBase icon = data.GetIcon(false);
				icon.GetComponent<RectTransform>().SetParent(_rtGridLayout.GetComponent<RectTransform>(), false);
				icon.canTriggerLongPress = true;
				icon.isDraggable = false;
				icon.ShowLv();
				icon.color = Color.white;
				icon.ShowLock(data.isLock);
				if (isInteam || data.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID || data.isLock)
				{
					icon.clickCallback = null;
					icon.color = new Color(0.3019608f, 0.3019608f, 0.3019608f, 1f);
					// A footballer that is only locked shows its lock through ShowLock and gets no
					// reason badge.
					if (isInteam)
					{
						icon.ShowReason(IconBase.ReasonType.kInTeam);
					}
					else if (data.instanceID == Singleton<GameData>.Instance.userData.teamleader.instanceID)
					{
						icon.ShowReason(IconBase.ReasonType.kTeamLeader);
					}
				}
				else
				{
					icon.color = new Color(1f, 1f, 1f, 1f);
					icon.clickCallback = OnIconClicked;
					icon.ShowReason(IconBase.ReasonType.kNone);
				}
			}
		}
		// Waits one more frame so the grid's rect reflects the new icons before it is measured.
		yield return 0;
		if (_rtGridLayout.rect.height > _rtScroll.rect.height)
		{
			_leGrid.enabled = true;
			// Adds the select sub-background's height as extra scroll room. For example, a grid of
			// 800, a scroll area of 600 and a sub-background of 100 give a preferredHeight of 900.
			_leGrid.preferredHeight = _rtGridLayout.rect.height + _rtSelectSubBg.rect.height;
		}
		else
		{
			_leGrid.enabled = false;
		}
		// Sprites load after the layout is settled and are awaited before UpdateContent ends.
		yield return StartCoroutine(UpdateIconSprite());
	}

	private IEnumerator UpdateIconSprite()
	{
		yield return null;
		if (_footballerDataList == null)
		{
			yield break;
		}
		for (int i = 0; i < _footballerDataList.Count; i++)
		{
			// Only footballers whose icon base is already loaded fetch a sprite, and each fetch is
			// awaited in turn.
			if (_footballerDataList[i].isIconBaseLoaded)
			{
				yield return StartCoroutine(_footballerDataList[i].GetSpriteAsync());
			}
		}
	}

	private void UpdateAllText()
	{
		// For example, 35 footballers and an inventory size of 50 show "35/50".
		_textAmount.text = _footballerDataList.Count + "/" + Singleton<GameData>.Instance.userData.inventorySize;
		_textSelectAmount.text = _sellList.Count + "/" + maxSelectCount;
		if (_sellList.Count > 0)
		{
			_sellButton.interactable = true;
			_clearButton.interactable = true;
			// The total is recomputed from the selection on every call and does not use
			// _estimateSellTotalPrice.
			int num = 0;
			foreach (FootballerData sell in _sellList)
			{
				num += sell.sellPrice;
			}
			_textTotalPrice.text = string.Empty + num;
		}
		else
		{
			_sellButton.interactable = false;
			_clearButton.interactable = false;
			_textTotalPrice.text = "0";
		}
	}

	private void UpdateSorting()
	{
		foreach (FootballerData footballerData in _footballerDataList)
		{
			// Moving each icon to the last sibling, in list order, makes the grid follow the
			// sorted list. If any icon is not under the grid, the loop stops and the whole grid is
			// rebuilt instead.
			IconBase icon = footballerData.GetIcon(true);
			if (icon.GetComponent<RectTransform>().IsChildOf(_rtGridLayout))
			{
				icon.GetComponent<RectTransform>().SetAsLastSibling();
				continue;
			}
			StartCoroutine(UpdateContent());
			break;
		}
	}
}
