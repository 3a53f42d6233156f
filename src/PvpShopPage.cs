/*
 * Shows the PvP exchange shop: the user's numMetal balance and one PvpShopItem row for each entry
 * of GameData.listPvpShopItem, each placed under one of three tab layouts. Awake takes those
 * layouts from tabs 0, 1 and 2 of the TabContainer, so the prefab needs at least three tabs. Start
 * builds the rows once, and each row reports back through ExchangeCallback, which on success
 * refreshes the balance, shows the received item and re-checks the buttons of the rows in all
 * three tabs. Page movement slides horizontally by the canvas reference width, as on the match
 * page.
 */
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PvpShopPage : SubPage
{
	private Text _textMetal;
	private RectTransform _rtFootballerVerticalLayout;
	private RectTransform _rtMaterialVerticalLayout;
	private RectTransform _rtItemVerticalLayout;
	private RectTransform _rtPvpShop;
	private List<PvpShopItemData> _pvpShopItemList;
	private TabContainer _tabContainer;

	protected override void Awake()
	{
		base.Awake();

		_textMetal = transform.Find("Title/MedalBg/TextMedal").GetComponent<Text>();
		_rtPvpShop = transform.Find("PvpShopBg").GetComponent<RectTransform>();
		_tabContainer = transform.Find("PvpShopBg/PvpShopContainer/TabContainer").GetComponent<TabContainer>();
		// Tabs 0, 1 and 2 receive the rows that SetFilterParent sorts; "as RectTransform" yields
		// null if the path is missing.
		_rtFootballerVerticalLayout = _tabContainer.tabs[0].tabContent.Find("Scroll/VerticalLayout") as RectTransform;
		_rtMaterialVerticalLayout = _tabContainer.tabs[1].tabContent.Find("Scroll/VerticalLayout") as RectTransform;
		_rtItemVerticalLayout = _tabContainer.tabs[2].tabContent.Find("Scroll/VerticalLayout") as RectTransform;
	}

	protected override void Start()
	{
		base.Start();

		// An empty list leaves _pvpShopItemList null, so UpdateContent only sets the balance.
		if (Singleton<GameData>.Instance.listPvpShopItem.Count > 0)
		{
			_pvpShopItemList = Singleton<GameData>.Instance.listPvpShopItem;
		}
		UpdateContent();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void PageIn(float duration = 0.5F, float delay = 0)
	{
		base.PageIn(duration, delay);

		_rtPvpShop.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay);
	}

	public override void PageOut(float duration = 0.5F, float delay = 0)
	{
		base.PageOut(duration, delay);

		// Hides the content of every tab but the current one and logs one "True" or "False" per
		// tab, "False" marking the current tab, e.g. three tabs with tab 1 current log
		// "True/False/True/".
		string numParams = string.Empty;
		for (int i = 0; i < _tabContainer.tabs.Length; i++)
		{
			numParams += (!(i == _tabContainer.currTabId)).ToString() + "/";
			if (i != _tabContainer.currTabId)
				_tabContainer.tabs[i].tabContent.gameObject.SetActive(false);
		}
		Debug.Log("PageOut: " + numParams);

		_rtPvpShop.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void PageInForSubPage(float duration = 0.5F, float delay = 0)
	{
		base.PageInForSubPage(duration, delay);

		_rtPvpShop.DOLocalMoveX(0, duration).SetDelay(delay);
	}

	public override void PageOutForSubPage(float duration = 0.5F, float delay = 0)
	{
		base.PageOutForSubPage(duration, delay);

		_rtPvpShop.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked(button);

		if (button.name == "ButtonPrize")
		{
			Singleton<PopupManager>.Instance.ShowPvpPrize();
		}
	}

	private void UpdateContent()
	{
		_textMetal.text = Singleton<GameData>.Instance.userData.numMetal.ToString();

		if (_pvpShopItemList != null)
		{
			foreach (PvpShopItemData pvpShopItemData in _pvpShopItemList)
			{
				Transform _pvpShopItemTransform = (Instantiate(Resources.Load<GameObject>("Prefab/Pvp/PvpShopItem"))as GameObject).transform;
				PvpShopItem pvpShopItem = _pvpShopItemTransform.GetComponent<PvpShopItem>();
				if (pvpShopItem != null)
				{
					pvpShopItem.shopItemData = pvpShopItemData;
					pvpShopItem.callback = ExchangeCallback;
					SetFilterParent(pvpShopItem);
				}
			}
		}
	}

	private void SetFilterParent(PvpShopItem pvpShopItem)
	{
		RectTransform _rtPvpShopItem = pvpShopItem.GetComponent<RectTransform>();

		// Footballers with display position FW, MF, DF or GK go to tab 0, footballers with any
		// other position to tab 1, and all other item types to tab 2.
		if (pvpShopItem.shopItemData.itemType == PvpShopItemData.PvpShopItemType.kFootballer)
		{
			switch(pvpShopItem.shopItemData.footballer.displayPosition)
			{
			case FootballerData.DisplayPosistion.FW:
			case FootballerData.DisplayPosistion.MF:
			case FootballerData.DisplayPosistion.DF:
			case FootballerData.DisplayPosistion.GK:
				_rtPvpShopItem.SetParent(_rtFootballerVerticalLayout, false);
				break;
			default:
				_rtPvpShopItem.SetParent(_rtMaterialVerticalLayout, false);
				break;
			}
		}
		else
		{
			_rtPvpShopItem.SetParent(_rtItemVerticalLayout, false);
		}
	}

	private void ExchangeCallback(JSONNode jsonNode, PvpShopItemData pvpShopItemData)
    {
        // A non-zero error_code leaves the page unchanged. On success the balance label is reread
        // and every row in all three layouts is re-checked, not only the exchanged one.
        if (jsonNode["error_code"].AsInt == 0)
        {
			_textMetal.text = Singleton<GameData>.Instance.userData.numMetal.ToString();
			Singleton<PopupManager>.Instance.ShowGetPvpShopItem(pvpShopItemData);

			PvpShopItem[] pvpShopItems;
			pvpShopItems = _rtFootballerVerticalLayout.GetComponentsInChildren<PvpShopItem>();
			foreach(PvpShopItem item in pvpShopItems)
			{
				item.CheckButtonStatus();
			}
			pvpShopItems = _rtMaterialVerticalLayout.GetComponentsInChildren<PvpShopItem>();
			foreach(PvpShopItem item in pvpShopItems)
			{
				item.CheckButtonStatus();
			}
			pvpShopItems = _rtItemVerticalLayout.GetComponentsInChildren<PvpShopItem>();
			foreach(PvpShopItem item in pvpShopItems)
			{
				item.CheckButtonStatus();
			}
		}
    }
}
