/*
 * Lets the player pick up to two footballer sort criteria and saves them as ints in PlayerPrefs
 * under FootballerSortReq1 and FootballerSortReq2. Start loads the saved pair, marks the matching
 * buttons with sprite 1 or 2 and a numbered badge, then refreshes the two criterion labels.
 * OnButtonClick maps button names to SortReqType values and passes them to ClickSortReqBtn, which
 * toggles each criterion into or out of the first free slot. Reset reloads the saved pair. OK
 * fills an empty first slot and writes both slots back to PlayerPrefs. Each SortReqType value is
 * also the index of its button in _listButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSorting : Popup
{
	/// <summary>
	/// Each value except NULL is used as an index into _listButton and is the int written to
	/// PlayerPrefs. NULL (-1) marks an empty slot.
	/// </summary>
	public enum SortReqType
	{
		NULL = -1,
		ID = 0,
		Level = 1,
		Cost = 2,
		ObtainAt = 3,
		DisplayPosition = 4,
		Rarity = 5,
		SELNENORTeam = 6,
        FootballerType = 7,
	}

	// 選單的按鈕
    private List<Button> _listButton;

    // 選中表現
    public Sprite selectedSprite1;
    // 選中表現
    public Sprite selectedSprite2;
    // 未選中表現
    public Sprite unselectedSprite;

    // 第一排序條件UI
    private Button firstReqBtn;
    private Text firstReqText;

    // 第二排序條件UI
    private Button secReqBtn;
    private Text secReqText;

    // 選擇的排序條件
	private SortReqType[] selectSortReqList = new SortReqType[2];

	protected override void Awake()
	{
		base.Awake();

        _listButton = new List<Button>(transform.Find("AnimationContent/SortButtonContainer").GetComponentsInChildren<Button>());

        firstReqBtn = transform.Find("AnimationContent/SortReqBtnContainer/FirstSortReqBtn").GetComponent<Button>();
        firstReqText = transform.Find("AnimationContent/SortReqBtnContainer/FirstSortReqBtn/ReqText").GetComponent<Text>();

        secReqBtn = transform.Find("AnimationContent/SortReqBtnContainer/SecSortReqBtn").GetComponent<Button>();
        secReqText = transform.Find("AnimationContent/SortReqBtnContainer/SecSortReqBtn/ReqText").GetComponent<Text>();
	}

	protected override void Start()
	{
		base.Start();

	    // Every badge starts hidden. Only the saved criteria are switched back on below.
	    for (var i = 0; i < _listButton.Count; i++)
	    {
            _listButton[i].transform.Find("TextCount").GetComponent<Text>().enabled = false;
            _listButton[i].transform.Find("ImageCount").GetComponent<Image>().enabled = false;
	    }
        
        // 讀取排序條件
	    var sort1 = PlayerPrefs.GetInt("FootballerSortReq1");
	    selectSortReqList[0] = (SortReqType)sort1;
	    // A negative value means the slot is empty, so no button is marked and no index into
	    // _listButton is used.
	    if (sort1 >= 0)
	    {
            _listButton[sort1].GetComponent<Image>().sprite = selectedSprite1;
            _listButton[sort1].transform.Find("TextCount").GetComponent<Text>().enabled = true;
            _listButton[sort1].transform.Find("TextCount").GetComponent<Text>().text = "1";
            _listButton[sort1].transform.Find("ImageCount").GetComponent<Image>().enabled = true;
	    }

	    var sort2 = PlayerPrefs.GetInt("FootballerSortReq2", -1);
	    selectSortReqList[1] = (SortReqType)sort2;
	    if (sort2 >= 0)
	    {
            _listButton[sort2].GetComponent<Image>().sprite = selectedSprite2;
            _listButton[sort2].transform.Find("TextCount").GetComponent<Text>().enabled = true;
            _listButton[sort2].transform.Find("TextCount").GetComponent<Text>().text = "2";
            _listButton[sort2].transform.Find("ImageCount").GetComponent<Image>().enabled = true;
	    }

        // The two criterion buttons and their labels follow the slots just loaded.
        UpdateSortReqDisplayContent();
        
	}
	
	protected override void Update()
	{
		base.Update();
	}

    /// <summary>
    /// 點擊到排序要求按鈕
    /// </summary>
	private void ClickSortReqBtn(SortReqType reqType)
	{
	    // Clicking FirstSortReqBtn or SecSortReqBtn on an empty slot ends here. Those buttons are
	    // also made non-interactable while their slot is NULL.
	    if (reqType == SortReqType.NULL)
	    {
	        return;
	    }

	    // The branch order matters: a type that is already selected is cleared first, and only
	    // then is it placed into the first free slot.
	    if (selectSortReqList[0] == reqType)
	    {
            _listButton[(int)reqType].GetComponent<Image>().sprite = unselectedSprite;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().enabled = false;
            _listButton[(int)reqType].transform.Find("ImageCount").GetComponent<Image>().enabled = false;

            selectSortReqList[0] = SortReqType.NULL;
	    }
        else if (selectSortReqList[1] == reqType)
        {
            _listButton[(int)reqType].GetComponent<Image>().sprite = unselectedSprite;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().enabled = false;
            _listButton[(int)reqType].transform.Find("ImageCount").GetComponent<Image>().enabled = false;

            selectSortReqList[1] = SortReqType.NULL;
        }
	    else if (selectSortReqList[0] == SortReqType.NULL)
	    {
            _listButton[(int)reqType].GetComponent<Image>().sprite = selectedSprite1;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().enabled = true;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().text = "1";
            _listButton[(int)reqType].transform.Find("ImageCount").GetComponent<Image>().enabled = true;

            selectSortReqList[0] = reqType;
        }
	    else if (selectSortReqList[1] == SortReqType.NULL)
	    {
            _listButton[(int)reqType].GetComponent<Image>().sprite = selectedSprite2;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().enabled = true;
            _listButton[(int)reqType].transform.Find("TextCount").GetComponent<Text>().text = "2";
            _listButton[(int)reqType].transform.Find("ImageCount").GetComponent<Image>().enabled = true;

            selectSortReqList[1] = reqType;
        }

	    UpdateSortReqDisplayContent();

    }

    /// <summary>
    /// 更新排序條件顯示
    /// </summary>
    private void UpdateSortReqDisplayContent()
    {
        // Each slot's type is mapped to a localization key for its label. An empty slot disables
        // its button so it cannot be clicked.
        switch (selectSortReqList[0])
        {
            case SortReqType.NULL:
                firstReqBtn.interactable = false;
                firstReqText.text = K_Localization.Get("lbSortNull");
                break;
            case SortReqType.ID:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortId");
                break;
            case SortReqType.Level:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortLv");
                break;
            case SortReqType.Cost:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortCost");
                break;
            case SortReqType.ObtainAt:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortObtainAt");
                break;
            case SortReqType.DisplayPosition:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortPosition");
                break;
            case SortReqType.Rarity:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortRare");
                break;
            case SortReqType.SELNENORTeam:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortSELNENORTeam");
                break;
            case SortReqType.FootballerType:
                firstReqBtn.interactable = true;
                firstReqText.text = K_Localization.Get("lbSortType");
                break;
            // A value outside the enum, such as an int read from prefs, leaves the button state
            // and label as they were.
            default:
                break;
        }

        switch (selectSortReqList[1])
        {
            case SortReqType.NULL:
                secReqBtn.interactable = false;
                secReqText.text = K_Localization.Get("lbSortNull");
                break;
            case SortReqType.ID:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortId");
                break;
            case SortReqType.Level:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortLv");
                break;
            case SortReqType.Cost:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortCost");
                break;
            case SortReqType.ObtainAt:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortObtainAt");
                break;
            case SortReqType.DisplayPosition:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortPosition");
                break;
            case SortReqType.Rarity:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortRare");
                break;
            case SortReqType.SELNENORTeam:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortSELNENORTeam");
                break;
            case SortReqType.FootballerType:
                secReqBtn.interactable = true;
                secReqText.text = K_Localization.Get("lbSortType");
                break;
            default:
                break;
        }
    }

	public override void OnButtonClick(Button button)
	{
        switch (button.name)
        {
            case "ButtonId":
                ClickSortReqBtn(SortReqType.ID);
                break;
            case "ButtonLevel":
                ClickSortReqBtn(SortReqType.Level);
                break;
            case "ButtonCost":
                ClickSortReqBtn(SortReqType.Cost);
                break;
            case "ButtonObtainTime":
                ClickSortReqBtn(SortReqType.ObtainAt);
                break;                
            case "ButtonPosition":
                ClickSortReqBtn(SortReqType.DisplayPosition);
                break;                
            case "ButtonRare":
                ClickSortReqBtn(SortReqType.Rarity);
                break;
            case "ButtonSELNENORTeam":
                ClickSortReqBtn(SortReqType.SELNENORTeam);
                break;
            case "ButtonType":
                ClickSortReqBtn(SortReqType.FootballerType);
                break;
            // The button for a slot passes that slot's own type, which is found by the first two
            // branches of ClickSortReqBtn and cleared.
            case "FirstSortReqBtn":
                ClickSortReqBtn(selectSortReqList[0]);
                break;
            case "SecSortReqBtn":
                ClickSortReqBtn(selectSortReqList[1]);
                break;                
            // Reset goes back to the last saved pair, not to a fixed default. All highlights are
            // cleared first, then the saved ones are marked again.
            case "ButtonReset":
                foreach (var b in _listButton)
                {
                    b.GetComponent<Image>().sprite = unselectedSprite;
                    b.transform.Find("TextCount").GetComponent<Text>().enabled = false;
                    b.transform.Find("ImageCount").GetComponent<Image>().enabled = false;
                }
                
                // 讀取排序條件
                var sort1 = PlayerPrefs.GetInt("FootballerSortReq1");
                selectSortReqList[0] = (SortReqType)sort1;
                if (sort1 >= 0)
                {
                    _listButton[sort1].GetComponent<Image>().sprite = selectedSprite1;
                    _listButton[sort1].transform.Find("TextCount").GetComponent<Text>().enabled = true;
                    _listButton[sort1].transform.Find("TextCount").GetComponent<Text>().text = "1";
                    _listButton[sort1].transform.Find("ImageCount").GetComponent<Image>().enabled = true;
                }

                var sort2 = PlayerPrefs.GetInt("FootballerSortReq2", -1);
                selectSortReqList[1] = (SortReqType)sort2;
                if (sort2 >= 0)
                {
                    _listButton[sort2].GetComponent<Image>().sprite = selectedSprite2;
                    _listButton[sort2].transform.Find("TextCount").GetComponent<Text>().enabled = true;
                    _listButton[sort2].transform.Find("TextCount").GetComponent<Text>().text = "2";
                    _listButton[sort2].transform.Find("ImageCount").GetComponent<Image>().enabled = true;
                }

                UpdateSortReqDisplayContent();
                break;
            // If the first slot is empty, the second one is moved up into it, or ID is used when
            // both are empty. For example, NULL with Cost becomes Cost with NULL, and NULL with
            // NULL becomes ID with NULL.
            case "ButtonOK":
                // 整理設定
                if (selectSortReqList[0] == SortReqType.NULL)
                {
                    if (selectSortReqList[1] == SortReqType.NULL)
                    {
                        selectSortReqList[0] = SortReqType.ID;
                    }
                    else
                    {
                        selectSortReqList[0] = selectSortReqList[1];
                        selectSortReqList[1] = SortReqType.NULL;
                    }
                }

                // The second slot may be saved as -1. Start and Reset read -1 back as an empty
                // slot.
                PlayerPrefs.SetInt("FootballerSortReq1", (int)selectSortReqList[0]);
                PlayerPrefs.SetInt("FootballerSortReq2", (int)selectSortReqList[1]);
                PlayerPrefs.Save();
                // The base popup handles OK only after the prefs are saved.
                base.OnButtonClick(button);
                break;
            default:
                // Any other button name, such as a close button, goes to the base popup.
                base.OnButtonClick(button);
                break;
        }
	}
}
