/*
 * A quest list row: Awake finds its child labels and two reward icons by name, UpdateContent fills
 * them from either the normal or the hard quest data, and OnClick passes the row to whoever set
 * clickCallback. The row keeps no stage number of its own; it lives only as label text. Awake runs
 * inside Instantiate for an active object, so a caller may set stageNumber and call UpdateContent
 * right after instantiating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItem : MonoBehaviour
{
	/// <summary>
	/// Assigned by the owning page. While it is null, OnClick does nothing, not even the click
	/// sound.
	/// </summary>
	public Action<QuestListItem> clickCallback;

	private Text _textTitle;
	private Text _textStageNumber;
	private Text _textCompleteRatePercentage;

	private IconBase _iconBaseComplete;
	private IconBase _iconBaseClear;

    /// <summary>
    /// Both data objects are kept whichever mode is shown, so a click handler can read either one
    /// from the row.
    /// </summary>
    private QuestData _questData;
    private HardQuestData _hardQuestData;
    private Boolean _showAsHardMode;

    public QuestData questData
    {
        get
        {
            return this._questData;
        }
    }

    public HardQuestData hardQuestData
    {
        get
        {
            return this._hardQuestData;
        }
    }

    /// <summary>
    /// The label text is the only storage. The getter parses it back with Int32.Parse, which throws
    /// on text that is not an integer, so set the number before reading it.
    /// </summary>
    public int stageNumber
    {
        get
        {
            return Int32.Parse(this._textStageNumber.text);
        }
				set
				{
						this._textStageNumber.text = value.ToString();
				}
    }


    /// <summary>
    /// Each lookup needs a direct child with exactly this name. Renaming a child in the prefab
    /// makes Find return null here.
    /// </summary>
    private void Awake()
    {
			this._textTitle = transform.Find ("TextTitle").GetComponent<Text> ();
			this._textStageNumber = transform.Find ("TextStageNumber").GetComponent<Text> ();
			this._textCompleteRatePercentage = transform.Find ("TextCompleteRatePercentage").GetComponent<Text> ();

			this._iconBaseComplete = transform.Find("IconBaseComplete").GetComponent<IconBase>();
			this._iconBaseClear = transform.Find("IconBaseClear").GetComponent<IconBase>();
    }

	private void Start ()
	{
	}
	
	private void Update ()
	{
	}

    /// <summary>
    /// The mode flag picks the data source. Normal mode reads only quest and hard mode reads only
    /// hardQuestData, so the unused one may be null. A completeRate of 75 is shown as "75%".
    /// </summary>
    public void UpdateContent(QuestData quest, HardQuestData hardQuestData, Boolean isHardMode)
    {
        this._questData = quest;
        this._hardQuestData = hardQuestData;
        _showAsHardMode = isHardMode;

        if (!_showAsHardMode)
        {
            _textTitle.text = this._questData.title;
            _textCompleteRatePercentage.text = this._questData.completeRate + "%";

            _iconBaseComplete.iconData = this._questData.rewardDataComplete;
            _iconBaseComplete.ShowAmount(this._questData.rewardDataComplete.amount);
            _iconBaseClear.iconData = this._questData.rewardDataClear;
            _iconBaseClear.ShowAmount(this._questData.rewardDataClear.amount);

            // A claimed reward has its icon tinted grey and gets a marker prefab as a child. The
            // false argument keeps the prefab's own local layout instead of its world position.
            if (this._questData.rewardDataComplete.isClaimed)
            {
                _iconBaseComplete.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
                GameObject singleToggle = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet"));
                singleToggle.GetComponent<RectTransform>().SetParent(_iconBaseComplete.GetComponent<RectTransform>(), false);
            }

            if (this._questData.rewardDataClear.isClaimed)
            {
                _iconBaseClear.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
                GameObject singleToggle = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet"));
                singleToggle.GetComponent<RectTransform>().SetParent(_iconBaseClear.GetComponent<RectTransform>(), false);
            }
        }

        else
        {
            _textTitle.text = this._hardQuestData.title;
            _textCompleteRatePercentage.text = this._hardQuestData.completeRate + "%";

            _iconBaseComplete.iconData = this._hardQuestData.rewardDataComplete;
            _iconBaseComplete.ShowAmount(this._hardQuestData.rewardDataComplete.amount);
            _iconBaseClear.iconData = this._hardQuestData.rewardDataClear;
            _iconBaseClear.ShowAmount(this._hardQuestData.rewardDataClear.amount);

            if (this._hardQuestData.rewardDataComplete.isClaimed)
            {
                _iconBaseComplete.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
                GameObject singleToggle = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet"));
                singleToggle.GetComponent<RectTransform>().SetParent(_iconBaseComplete.GetComponent<RectTransform>(), false);
            }

            if (this._hardQuestData.rewardDataClear.isClaimed)
            {
                _iconBaseClear.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
                GameObject singleToggle = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet"));
                singleToggle.GetComponent<RectTransform>().SetParent(_iconBaseClear.GetComponent<RectTransform>(), false);
            }
        }
    }

    public void OnClick()
	{
		if (this.clickCallback != null) 
		{
			// The sound plays only when a callback exists, and it plays before the callback runs.
			Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
			this.clickCallback (this);
		}
	}
}
