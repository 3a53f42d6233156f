using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PaymentUIElement : MonoBehaviour
{
	/// <summary>
	/// Handlers receive the product id of the row on which the purchase was confirmed.
	/// </summary>
	public delegate void OnConfirmPurchasePayment(string key);

	public delegate void OnCancelPurchasePayment();

	private string _paymentKey;

	private Image _paymentIconImg;

	private Text _paymentTitle;

	private Text _paymentCost;

	private Text _limitTime;

	private Product _product;

	public Sprite coinPack1;

	public Sprite coinPack2;

	public Sprite coinPack3;

	public Sprite coinPack4;

	public Sprite coinPack5;

	public Sprite coinPack6;

	public string paymentKey
	{
		get
		{
			return _paymentKey;
		}
		set
		{
			_paymentKey = value;
		}
	}

	public Image paymentIconImg => _paymentIconImg;

	public Sprite paymentIconSprite
	{
		set
		{
			if (paymentIconImg)
			{
				paymentIconImg.sprite = value;
			}
		}
	}

	public Text paymentTitle => _paymentTitle;

	public string paymentTitleText
	{
		get
		{
			if (paymentTitle)
			{
				return paymentTitle.text;
			}
			return string.Empty;
		}
		set
		{
			if (paymentTitle)
			{
				paymentTitle.text = value;
			}
		}
	}

	public Text paymentCost => _paymentCost;

	public string paymentCostText
	{
		get
		{
			if (paymentCost)
			{
				return paymentCost.text;
			}
			return string.Empty;
		}
		set
		{
			if (paymentCost)
			{
				paymentCost.text = value;
			}
		}
	}

	public Text limitTime => _limitTime;

	public string limitTimeText
	{
		get
		{
			if (_limitTime)
			{
				return _limitTime.text;
			}
			return string.Empty;
		}
		set
		{
			if (_limitTime)
			{
				// The parent object holds the whole time display, so an empty string hides it and
				// any other value shows it along with the new text.
				_limitTime.transform.parent.gameObject.SetActive(value != string.Empty);
				_limitTime.text = value;
			}
		}
	}

	public Product product
	{
		set
		{
			// A null product is stored, but the row keeps whatever it showed before; only a
			// non-null product refreshes the display.
			_product = value;
			if (_product != null)
			{
				UpdateDisplayContent();
			}
		}
	}

	public event OnConfirmPurchasePayment onConfirmPurchasePayment;

	public event OnCancelPurchasePayment onCancelPurchasePayment;

	private void Awake()
	{
		// Each child is found by path; if one is missing, Find returns null and the chained
		// GetComponent call throws, so the prefab must contain all four.
		_paymentIconImg = base.transform.Find("PaymentIcon").GetComponent<Image>();
		_paymentTitle = base.transform.Find("PaymentTitle").GetComponent<Text>();
		_paymentCost = base.transform.Find("PaymentCostText").GetComponent<Text>();
		_limitTime = base.transform.Find("LimitTime/Text").GetComponent<Text>();
	}

	private void OnDestroy()
	{
		this.onConfirmPurchasePayment = null;
	}

	private void UpdateDisplayContent()
	{
		// The product id becomes the key that confirm handlers receive, and it also picks the icon
		// and time label below.
		paymentKey = _product.definition.id;
		try
		{
			ProductMetadata metadata = _product.metadata;
			if (metadata != null)
			{
				paymentTitleText = metadata.localizedTitle;
				string localizedPriceString = metadata.localizedPriceString;
				if (!string.IsNullOrEmpty(localizedPriceString))
				{
					// Cuts everything after two digits past the first dot, e.g. "$4.999": the
					// index after the dot is 3, 3 + 2 = 5 < 6, so one char is removed, giving
					// "$4.99"; "$4.9" is left as is.
					if (localizedPriceString.Contains("."))
					{
						int num = localizedPriceString.IndexOf(".") + 1;
						if (num + 2 < localizedPriceString.Length)
						{
							localizedPriceString = localizedPriceString.Remove(num + 2, localizedPriceString.Length - (num + 2));
						}
					}
					paymentCostText = localizedPriceString;
				}
				else
				{
					// Used when the store gives no formatted price: the currency code (or "Null")
					// and the raw decimal, e.g. "USD 0.99".
					string isoCurrencyCode = metadata.isoCurrencyCode;
					decimal localizedPrice = metadata.localizedPrice;
					string text = ((!string.IsNullOrEmpty(isoCurrencyCode)) ? isoCurrencyCode : "Null");
					text = text + " " + localizedPrice;
					paymentCostText = text;
				}
			}
			else if (Debug.isDebugBuild)
			{
				paymentCostText = "Null metadata";
			}
			else
			{
				paymentCostText = "----";
			}
		}
		catch (Exception ex)
		{
			// Any failure while reading metadata puts the exception text in the title and dashes
			// in the price; the icon and time label are still set afterwards.
			paymentTitleText = "Error:" + ex;
			paymentCostText = "----";
		}
		// Cleared first so that only the one case that fills it shows the time label; every other
		// product keeps it hidden.
		limitTimeText = string.Empty;
		switch (paymentKey)
		{
		case "com.dorretra.selnenor.package.starter":
			limitTimeText = K_Localization.Get("reaminTime") + " " + Util.GetTimeToString(Singleton<GameData>.Instance.userData.monthlyPackRemainTime, false, true, true);
			paymentIconSprite = coinPack6;
			break;
		case "com.dorretra.selnenor.package.monthly":
		case "com.dorretra.selnenor.realcoin.340":
			paymentIconSprite = coinPack6;
			break;
		case "com.dorretra.selnenor.realcoin.24":
			paymentIconSprite = coinPack2;
			break;
		case "com.dorretra.selnenor.realcoin.48":
			paymentIconSprite = coinPack3;
			break;
		case "com.dorretra.selnenor.realcoin.120":
			paymentIconSprite = coinPack4;
			break;
		case "com.dorretra.selnenor.realcoin.240":
			paymentIconSprite = coinPack5;
			break;
		case "com.dorretra.selnenor.realcoin.4":
		// Any id not listed above also gets the first sprite.
		default:
			paymentIconSprite = coinPack1;
			break;
		}
	}

	public void OnBuyButtonClick()
	{
		// The dialog body joins title and price, e.g. "Gold/($4.99)"; PopupCallback gets the
		// pressed button when the user answers.
		Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("BtBuy"), paymentTitle.text + "/(" + paymentCostText + ")", null, PopupCallback, null);
	}

	private void PopupCallback(Popup popup, Button button)
	{
		Debug.Log("PaymentUIElement PopupCallback popup:" + popup.name + " button:" + button.name);
		// The choice rests on the button name alone: "ButtonYes" confirms, and any other button
		// raises cancel.
		if (button.name == "ButtonYes")
		{
			if (this.onConfirmPurchasePayment != null)
			{
				this.onConfirmPurchasePayment(paymentKey);
			}
		}
		else if (this.onCancelPurchasePayment != null)
		{
			this.onCancelPurchasePayment();
		}
	}
}
