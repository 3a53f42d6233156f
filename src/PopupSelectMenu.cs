/*
 * Shows one footballer's name and icon in a popup whose confirm button label depends on the page
 * that opened it. Awake caches the text, image and button by their child paths under
 * AnimationContent, so the footballerData setter and UpdateButtonText work only after Awake has
 * run. Setting footballerData redraws the name and icon, and UpdateButtonText relabels or hides
 * the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectMenu : Popup
{
	private Text _textConfirm;
	private Text _textName;
	private Image _imageIcon;
	private Button _btnConfirm;
	private FootballerData _footballerData;

	/// <summary>
	/// Assigning a value redraws the popup at once; assigning null stores it but leaves the
	/// previous name and icon on screen.
	/// </summary>
	public FootballerData footballerData
	{
		get { return _footballerData; }
		set
		{
			_footballerData = value;
			UpdateContent();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_textConfirm = transform.Find("AnimationContent/ButtonContainer/ButtonConfirm/Text").GetComponent<Text>();
		_textName = transform.Find("AnimationContent/TextName").GetComponent<Text>();
		_imageIcon = transform.Find("AnimationContent/ImageIcon").GetComponent<Image>();
		_btnConfirm = transform.Find("AnimationContent/ButtonContainer/ButtonConfirm").GetComponent<Button>();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Page names are matched by substring in the order written, so the first branch that matches
	/// wins. The TeamViewPage branch reads footballerData, which must already be set. Names that
	/// match no branch get the confirm label.
	/// </summary>
	public void UpdateButtonText(string pageName)
	{
		if (pageName.Contains("TeamViewPage"))
		{
			// The label offers the opposite of the current state: a locked footballer shows
			// unlock.
			if (_footballerData.isLock)
			{
				_textConfirm.text = K_Localization.Get("unlockFootballer");
			}
			else
			{
				_textConfirm.text = K_Localization.Get("lockFootballer");
			}
		}
		else if (pageName.Contains("TeamCombinePage"))
		{
			_textConfirm.text = K_Localization.Get("LbConfirm");
		}
		else if (pageName.Contains("TeamEvoPage"))
		{
			_textConfirm.text = K_Localization.Get("LbConfirm");
		}
		else if (pageName.Contains("FriendItem"))
		{
			_textConfirm.text = K_Localization.Get("delFriend");
		}
		else if (pageName.Contains("PvpShopItem"))
		{
			_textConfirm.text = K_Localization.Get("BtBuy");
		}
		else if (pageName.Contains("FootballerGuidePage"))
		{
			// This branch hides the button instead of relabeling it, and no other branch shows it
			// again.
			_btnConfirm.gameObject.SetActive(false);
		}
		else
		{
			_textConfirm.text = K_Localization.Get("LbConfirm");
		}
	}

	private void UpdateContent()
	{
		if (_footballerData == null) { return; }
		_textName.text = _footballerData.name;
		_imageIcon.sprite = _footballerData.GetSprite(false);
	}
}
