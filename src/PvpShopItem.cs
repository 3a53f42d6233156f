using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

public class PvpShopItem : MonoBehaviour
{
#if !UNITY_IOS
    private Text _textName;
	private Text _textOriginalPrice;
	private Text _textRealPrice;
	private Text _textRequire;
	private IconBase _iconBase;
	private Button _buttonExchange;
	private Image _imageCover;
    private Image _imageRedTick;
    public Sprite onSaleBg;
    private Image _imageOnSaleBg;

	private PvpShopItemData _shopItemData;
    public PvpShopItemData shopItemData
    {
		get{return _shopItemData;}
        set
        {
            _shopItemData = value;
            UpdateContent();
        }
    }
	

	public Action<JSONNode, PvpShopItemData> callback;

	void Awake()
	{
		_textName = transform.Find("TextName").GetComponent<Text>();
		_textOriginalPrice = transform.Find("ImagePriceBg/TextOriginalPrice").GetComponent<Text>();
		_textRealPrice = transform.Find("ImagePriceBg/TextRealPrice").GetComponent<Text>();
		_textRequire = transform.Find("ImageCover/Text").GetComponent<Text>();
		_iconBase = transform.Find("IconBase").GetComponent<IconBase>();
		_buttonExchange = transform.Find("ButtonExchange").GetComponent<Button>();
		_imageCover = transform.Find("ImageCover").GetComponent<Image>();
        _imageRedTick = transform.Find("ImagePriceBg/ImageRedTick").GetComponent<Image>();
        _imageOnSaleBg = transform.Find("ImageOnSaleBg").GetComponent<Image>();
    }

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void UpdateContent()
	{
		int price = 0;
		_textOriginalPrice.text = _shopItemData.originalPrice.ToString();
        if(_shopItemData.realPrice != _shopItemData.originalPrice)
		{
			price = _shopItemData.realPrice;
			_textRealPrice.text = _shopItemData.realPrice.ToString();
            transform.GetComponent<Image>().sprite = onSaleBg;
        }
		else
		{
			price = _shopItemData.originalPrice;
			_textRealPrice.gameObject.SetActive(false);
            _imageRedTick.gameObject.SetActive(false);
            _imageOnSaleBg.gameObject.SetActive(false);
        }

		if(Singleton<GameData>.Instance.userData.numMetal < price)
		{
			_buttonExchange.interactable = false;
		}

		if(Singleton<GameData>.Instance.userData.pvpRecord.division >= _shopItemData.requireDivision)
		{
			_imageCover.gameObject.SetActive(false);
		}
		else
		{
			_textRequire.text = string.Format(K_Localization.Get("txtPvpShopItemRequire"), _shopItemData.requireDivision.ToString());
			_buttonExchange.interactable = false;
		}

		if(_shopItemData.itemType == PvpShopItemData.PvpShopItemType.kFootballer)
		{
			_iconBase.iconData = _shopItemData.footballer;
			_iconBase.canTriggerLongPress = true;
			_iconBase.clickCallback = IconButtonClick;
		}
		else
		{
			_iconBase.iconData = _shopItemData;
		}

		_textName.text = _shopItemData.title;
		_iconBase.ShowAmount(_shopItemData.amount);
    }

	public void IconButtonClick(IconBase iconBase)
	{
		
		Singleton<PopupManager>.Instance.showPopupSelectMenu((FootballerData)iconBase.iconData, "PvpShopItem", null, OnSelectMenuBtnClickedCallback);
	}

	private void OnSelectMenuBtnClickedCallback(Popup popup, Button button)
	{
		if(button.name == "ButtonConfirm")
		{
			if(popup.GetType() == typeof(PopupSelectMenu))
			{
				ButtonExcnhageClick();
			}
		}
		else if(button.name == "ButtonDetail")
		{
			if(popup.GetType() == typeof(PopupSelectMenu))
			{
				PopupSelectMenu pop = (PopupSelectMenu)popup;
				Singleton<PopupManager>.Instance.ShowFootballerDetail(pop.footballerData);
			}	
		}
	}

	public void ButtonExcnhageClick()
	{
		if(callback != null)
		{
			
			AnalyticsData_PurchaseData data = AnalyticsData_PurchaseData.NewPurchaseData("PvpItem" + _shopItemData.itemId);
			data.extraData = "ByMetal";

			int price = _shopItemData.realPrice != _shopItemData.originalPrice ? _shopItemData.realPrice : _shopItemData.originalPrice;
			if(Singleton<GameData>.Instance.userData.numMetal >= price)
			{
                Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");

                Dictionary<string, string> postData = new Dictionary<string, string>();
				postData.Add("pvp_shop_item_id", _shopItemData.instanceId.ToString());
				Singleton<Request>.Instance.CallAPI(Request.API_PVP_PURCHASE_ITEM, postData, ExchangeCallback);
			}
			else
			{
				data.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				data.SendData();

				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("txtMetalNotEnough"));
			}
			
		}
	}

	/// <summary>
	/// 校验金币钱数是否>-=换取多少钱数
	/// </summary>
	public void CheckButtonStatus()
	{
		int price = _shopItemData.realPrice != _shopItemData.originalPrice ? _shopItemData.realPrice : _shopItemData.originalPrice;
		if(Singleton<GameData>.Instance.userData.numMetal < price)
		{
			_buttonExchange.interactable = false;
		}
	}

	private void ExchangeCallback(JSONNode jsonNode)
	{
		if(callback != null)
		{
			AnalyticsData_PurchaseData data = AnalyticsData_PurchaseData.GetPurchaseData("PvpItem" + _shopItemData.itemId);
			if(jsonNode["error_code"].AsInt == 0)
			{
				data.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;

				string category = string.Empty;
				if(this._shopItemData.itemType == PvpShopItemData.PvpShopItemType.kFootballer)
				{
					category = "footballerId_" + this._shopItemData.footballer.footballerID;
				}
				else
				{
					category = AnalyticsData_Resource.GetResourceType(ItemData.IDToType(this._shopItemData.itemId)).ToString();
				}
				Singleton<TapjoyController>.Instance.TrackEvent("Purchase", "PvpShop", "itemId_" + _shopItemData.instanceId.ToString(), category, _shopItemData.realPrice);

				Dictionary<AnalyticsData_ResourceType, int> resourceDic = new Dictionary<AnalyticsData_ResourceType, int>();
				resourceDic.Add(AnalyticsData_ResourceType.Metal, -(_shopItemData.realPrice != _shopItemData.originalPrice ? _shopItemData.realPrice : _shopItemData.originalPrice));
				if(_shopItemData.itemType == PvpShopItemData.PvpShopItemType.kFootballer)
				{	
					resourceDic.Add(AnalyticsData_Resource.GetResourceType(_shopItemData.footballer), _shopItemData.amount);
				}
				else
				{
					resourceDic.Add(AnalyticsData_Resource.GetResourceType(ItemData.IDToType(_shopItemData.itemId)), _shopItemData.amount);
				}
				AnalyticsData_Resource.ResourceUpdate("PvpShopItem" + _shopItemData.instanceId, AnalyticsData_ItemTypes.PvpShop, resourceDic);

				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbPvpShopItemBuyOkTitle"), string.Format(K_Localization.Get("lbPvpShopItemBuyOkContent"), _shopItemData.title));
			}
			else
			{
				data.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
			}

			data.SendData();

			callback(jsonNode, _shopItemData);
		}
	}
#endif
}
