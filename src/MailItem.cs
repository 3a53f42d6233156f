/*
 * Shows one gift in the mail list and lets the player claim it. Assigning giftData redraws the
 * title, description, icon and amount only when a different object is given, and the redraw needs
 * the child references Awake caches. The claim button sends the gift's instance id to the claim
 * API; a successful reply refreshes the owning MailPage set through mailPage, logs the resource
 * for some gift reasons, and destroys this row.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class MailItem : MonoBehaviour {

	private Text _textTitle;
	private Text _textDesc;
	private Text _textAmount;

	private IconBase _iconBase;
	
	private GiftData _giftData;
	private MailPage _mailPage;

	public GiftData giftData{
		get{
			return _giftData;
		}
		set{
			// This is a reference comparison: assigning the same GiftData again does not redraw,
			// so edits inside that object are not shown until another object is assigned.
			if (_giftData != value){
				_giftData = value;

				UpdateContent();
			}
		}
	}

	public MailPage mailPage{
		set{
			_mailPage = value;
		}
	}

	// Use this for initialization
	void Awake () {
		_textTitle = transform.Find ("TextTitle").GetComponent<Text>();
		_textDesc = transform.Find ("TextDesc").GetComponent<Text>();
		_textAmount = transform.Find ("IconBase/TextAmount").GetComponent<Text>();

		_iconBase = transform.Find ("IconBase").GetComponent<IconBase>();
	}

	void Start () {

	}
	
	void Update () {
	
	}

	private void UpdateContent(){
		_textTitle.text = giftData.title;

		if (giftData.type == GiftData.GiftType.kFootballer){
			_textDesc.text = FootballerData.languageData.GetText(giftData.content, K_Localization.language);
		}else{
			// Non-footballer content must be a numeric item ID; int.Parse throws on anything else.
			_textDesc.text = ItemData.GetName(ItemData.IDToType(int.Parse(giftData.content)));
		}

		_iconBase.iconData = giftData;

        // An amount of 3 shows as x3.
        _textAmount.text = "x" + _giftData.amount;
    }

    public void OnClaimBtnClicked()
    {
        if (_giftData != null)
        {
            // Only footballer gifts are checked, and only a count above inventorySize blocks the
            // claim; at exactly the limit the request still goes out.
            if (_giftData.type == GiftData.GiftType.kFootballer && Singleton<GameData>.Instance.userData.GetAllFootballerData().Count > Singleton<GameData>.Instance.userData.inventorySize){
                Singleton<PopupManager>.Instance.ShowPopupFullInventory(null);
            }else{
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("gift_id", _giftData.instanceID.ToString());
                Singleton<Request>.Instance.CallAPI(Request.API_CLAIM_GIFT, param, OnGetGift);
            }
        }
    }

    private void OnGetGift(SimpleJSON.JSONNode jsonNode)
    {
        // A null reply or a non-zero error_code leaves the row in place and does nothing.
        if (jsonNode != null && jsonNode["error_code"].AsInt == 0){
            _mailPage.UpdateContent();
            //Analytic
            AnalyticsData_ResourceType resourceType = AnalyticsData_ResourceType.Null;
            // Only the five listed reasons are logged; item gifts map their ID to an item type
            // first, while other gifts pass giftID directly.
            switch (giftData.reason)
            {
                case GiftData.ReasonType.kQuestComplete:
                case GiftData.ReasonType.kQuestClear:
                case GiftData.ReasonType.kSystem:
                case GiftData.ReasonType.kEventQuestComplete:
                case GiftData.ReasonType.kEventQuestClear:
                    if (giftData.type == GiftData.GiftType.kItem)
                    {
                        resourceType = AnalyticsData_Resource.GetResourceType(ItemData.IDToType(giftData.giftID));
                    }
                    else
                    {
                        resourceType = AnalyticsData_Resource.GetResourceType(giftData.giftID);
                    }

                    break;
            }

            if (resourceType != AnalyticsData_ResourceType.Null)
            {
                AnalyticsData_Resource.ResourceUpdate("Mail", AnalyticsData_ItemTypes.Server, resourceType, giftData.amount);
            }
            // The row removes itself only after the owning page has been refreshed.
            Destroy(gameObject);
        }
    }
}
