/*
 * Fills up to three gift choice buttons from the friend gift list in GameData. Awake finds each
 * button's icon, title and amount text. Start blocks input and draws the content. Clicks are
 * ignored until OnShowAnimationFinish clears _disableInput. UpdateContent shows one button per
 * list entry, hides the buttons that have no entry, and passes only the first reward of each entry
 * to UpdateGiftContent, which sets the icon data, the amount label and the sprite.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [子頁面] －發送送禮物
/// </summary>
public class PopupSendFriendGift : Popup
{
	/// <summary>
	/// 送禮物的選項
	/// </summary>
	private List<FriendGiftData> _giftList;
	
	/// <summary>
	/// 「送禮物」選項1的按鈕
	/// </summary>
	private Button _giftBtn1;
	/// <summary>
	/// 「送禮物」選項1的Icon
	/// </summary>
	private IconBase _giftIconBase1;
	/// <summary>
	/// 「送禮物」選項1的標題
	/// </summary>
	private Text _textGiftTitle1;
    /// <summary>
    /// 「送禮物」選項1的數量
    /// </summary>
    private Text _textGiftAmount1;

    /// <summary>
    /// 「送禮物」選項2的按鈕
    /// </summary>
    private Button _giftBtn2;
    /// <summary>
    /// 「送禮物」選項2的Icon
    /// </summary>
    private IconBase _giftIconBase2;
    /// <summary>
    /// 「送禮物」選項2的標題
    /// </summary>
    private Text _textGiftTitle2;
    /// <summary>
    /// 「送禮物」選項2的數量
    /// </summary>
    private Text _textGiftAmount2;

    /// <summary>
    /// 「送禮物」選項3的按鈕
    /// </summary>
    private Button _giftBtn3;
    /// <summary>
    /// 「送禮物」選項3的Icon
    /// </summary>
    private IconBase _giftIconBase3;
    /// <summary>
    /// 「送禮物」選項3的標題
    /// </summary>
    private Text _textGiftTitle3;
    /// <summary>
    /// 「送禮物」選項3的數量
    /// </summary>
    private Text _textGiftAmount3;

    /// <summary>
    /// 不允許點擊按鈕
    /// </summary>
    private bool _disableInput;

    #region Button1
    /// <summary>
    /// 銀幣禮物的圖示
    /// </summary>
    public Sprite silverCoinSprite;
    /// <summary>
    /// 友情點數禮物的圖示
    /// </summary>
    public Sprite friendPointSprite;
    /// <summary>
    /// 體力禮物的圖示
    /// </summary>
    public Sprite energySprite;
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Each button is looked up by a fixed path under _animationContent. The amount label is
        // the first Text found under that button's IconBase, not under the button itself.
        _giftBtn1 = _animationContent.Find("GiftButtonsContainer/GiftBtn1").GetComponent<Button>();
	    _textGiftTitle1 = _giftBtn1.transform.Find("TextTitle").GetComponent<Text>();
	    _giftIconBase1 = _giftBtn1.GetComponentInChildren<IconBase>();
	    _textGiftAmount1 = _giftIconBase1.GetComponentInChildren<Text>();
	    
	    _giftBtn2 = _animationContent.Find("GiftButtonsContainer/GiftBtn2").GetComponent<Button>();
        _textGiftTitle2 = _giftBtn2.transform.Find("TextTitle").GetComponent<Text>();
        _giftIconBase2 = _giftBtn2.GetComponentInChildren<IconBase>();
        _textGiftAmount2 = _giftIconBase2.GetComponentInChildren<Text>();
	    
	    _giftBtn3 = _animationContent.Find("GiftButtonsContainer/GiftBtn3").GetComponent<Button>();
	    _textGiftTitle3 = _giftBtn3.transform.Find("TextTitle").GetComponent<Text>();
	    _giftIconBase3 = _giftBtn3.GetComponentInChildren<IconBase>();
	    _textGiftAmount3 = _giftIconBase3.GetComponentInChildren<Text>();
	}

	protected override void Start()
	{
		base.Start();
		
		// 動畫過場完成前不能按下按鈕
		_disableInput = true;
		
		// Start, not Awake, draws the content, so the list is read from GameData when the popup
		// starts.
		UpdateContent();
	}
	
	protected override void OnShowAnimationFinish()
	{
		base.OnShowAnimationFinish();
		
		// 開放按鈕點擊
		_disableInput = false;
	}
	
	/// <summary>
	/// While the show animation runs, clicks return before base.OnButtonClick, so the base popup
	/// never sees them.
	/// </summary>
	public override void OnButtonClick(Button button)
	{
		// 動畫過場時，不允許按鈕點擊
		if (_disableInput)
		{
			return;
		}
		
		base.OnButtonClick(button);
	}
	
	/// <summary>
	/// 更新內容
	/// </summary>
	private void UpdateContent()
	{
		// The list is GameData's own list, read again on every call, so it always reflects the
		// current gift options.
		_giftList = Singleton<GameData>.Instance.listFriendGiftData;
		
		// Entries beyond the third are never shown. The default case covers any count of three or
		// more.
		switch (_giftList.Count)
		{
			// An empty list hides all three buttons and leaves no gift to choose.
			case 0:
				_giftBtn1.gameObject.SetActive(false);
				_giftBtn2.gameObject.SetActive(false);
				_giftBtn3.gameObject.SetActive(false);
				break;
			case 1:
				// Only listGift[0] is used, so each entry's list of rewards needs at least one
				// item.
				UpdateGiftContent(_giftIconBase1, _textGiftAmount1, _giftList[0].listGift[0]);
				_textGiftTitle1.text = _giftList[0].title;
				_giftBtn2.gameObject.SetActive(false);
				_giftBtn3.gameObject.SetActive(false);
				break;
			case 2:
				UpdateGiftContent(_giftIconBase1, _textGiftAmount1, _giftList[0].listGift[0]);
				_textGiftTitle1.text = _giftList[0].title;
				
				UpdateGiftContent(_giftIconBase2, _textGiftAmount2, _giftList[1].listGift[0]);
				_textGiftTitle2.text = _giftList[1].title;
				
				_giftBtn3.gameObject.SetActive(false);
				break;
			default:
				UpdateGiftContent(_giftIconBase1, _textGiftAmount1, _giftList[0].listGift[0]);
				_textGiftTitle1.text = _giftList[0].title;
				
				UpdateGiftContent(_giftIconBase2, _textGiftAmount2, _giftList[1].listGift[0]);
				_textGiftTitle2.text = _giftList[1].title;
				
				UpdateGiftContent(_giftIconBase3, _textGiftAmount3, _giftList[2].listGift[0]);
				_textGiftTitle3.text = _giftList[2].title;
				break;
		}
	}
	
	/// <summary>
	/// 更新禮物內容
	/// </summary>
	/// <param name="iconBase">Icon物件</param>
	/// <param name="textAmount">數量Text</param>
	/// <param name="reward">禮物</param>
	private void UpdateGiftContent(IconBase iconBase, Text textAmount, RewardData reward)
	{
		// Icon data is set before the sprite, so the sprite chosen below is the last thing written
		// to the icon.
		iconBase.iconData = reward;
		
		// An amount of 5 shows "x 5". An amount of 1 or less leaves the label empty.
		if (reward.amount > 1)
		{
			textAmount.text = "x " + reward.amount;
		}
		else
		{
			textAmount.text = string.Empty;
		}

		// Ids 2, 4 and 6 pick silverCoinSprite, friendPointSprite and energySprite. Any other id
		// keeps whatever sprite the icon already had.
		switch (reward.id)
	    {
	        case 2:
				iconBase.sprite = silverCoinSprite;
				break;
            case 4:
                iconBase.sprite = friendPointSprite;
                break;
            case 6:
                iconBase.sprite = energySprite;
                break;
		}
	}
}
