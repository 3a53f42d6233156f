/*
 * Shows one hard-quest mission as a list row and reports presses on it. Awake finds the child UI
 * elements by name and stores them. It must run before hardQuestMissionData is assigned, because
 * the setter calls UpdateContent at once to refill the title, TP, match count, lock state and
 * reward icons. OnButtonClick sends each press either to a condition popup or to clickCallback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HardMissionListItem : MonoBehaviour
{
    /// <summary>
    /// Receives this item when any button other than BtnCondition is pressed; it may be left null.
    /// </summary>
    public Action<HardMissionListItem> clickCallback;

    private Button _btnMissionItem;

    private Text _textTitle;
    private Text _textTP;
    private Text _textMatchCountNumber;
    private Image _imageLockMask;
    private RectTransform _rtIconBaseRewardContainer;
    private CanvasGroup _canvasGroup;
    private Button _btnOpenCondition;

    private HardQuestMissionData _hardQuestMissionData;

    /// <summary>
    /// Assigning a value refreshes the whole row straight away; reading it only returns the stored
    /// data.
    /// </summary>
    public HardQuestMissionData hardQuestMissionData
    {
        set
        {
            _hardQuestMissionData = value;
            UpdateContent();
        }

        get
        {
            return _hardQuestMissionData;
        }
    }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();

        _btnMissionItem = GetComponent<Button>();
        _textTitle = transform.Find("TextTitle").GetComponent<Text>();
        _textTP = transform.Find("TextTP").GetComponent<Text>();
        _textMatchCountNumber = transform.Find("TextMatchCountNumber").GetComponent<Text>();

        _imageLockMask = transform.Find("ImageMask").GetComponent<Image>();
        _rtIconBaseRewardContainer = transform.Find("HorizontalLayout").GetComponent<RectTransform>();
        _btnOpenCondition = transform.Find("BtnCondition").GetComponent<Button>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    private void UpdateContent()
    {
        // The types are compared exactly, so only objects whose runtime type is
        // EventQuestMissionData get the EventQuest_ prefix, and subclasses of it do not.
        if (_hardQuestMissionData.GetType() == typeof(EventQuestMissionData))
        {
            name = "EventQuest_" + _hardQuestMissionData.questId + "_" + _hardQuestMissionData.missionID;
        }
        else
        {
            name = "QuestMission_" + _hardQuestMissionData.questId + "_" + _hardQuestMissionData.missionID;
        }

        _textTitle.text = _hardQuestMissionData.title;
        _textTP.text = "TP " + _hardQuestMissionData.requiredTP;
        _textMatchCountNumber.text = _hardQuestMissionData.noOfMatch.ToString();

        // A locked mission shows the mask, stops the row from receiving raycasts and hides the
        // condition button; an unlocked mission reverses all three.
        _imageLockMask.gameObject.SetActive(!_hardQuestMissionData.isUnlocked);

        _canvasGroup.blocksRaycasts = _hardQuestMissionData.isUnlocked;
        _btnOpenCondition.gameObject.SetActive(_hardQuestMissionData.isUnlocked);

        // Destroy takes effect at the end of the frame, so the old icons stay children for a short
        // time while the new ones are added beside them.
        foreach (Transform t in _rtIconBaseRewardContainer)
        {
            Destroy(t.gameObject);
        }

        foreach (QuestMissionData.QuestMissionRewardData rewardData in _hardQuestMissionData.listRewardData)
        {
            var icon = rewardData.GetIcon();
            icon.isDraggable = false;
            var rt = icon.GetComponent<RectTransform>();
            rt.SetParent(_rtIconBaseRewardContainer, false);
            rt.GetComponent<LayoutElement>().preferredWidth = 88;
            rt.GetComponent<LayoutElement>().preferredHeight = 88;
            // Each icon is made non-interactive and transparent to raycasts, so the icon itself
            // takes no input.
            var canvasGroup = icon.GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    public void OnButtonClick(Button button)
    {
        // The branch is chosen by the pressed button's GameObject name. The click sound plays
        // after either branch, even when no callback is set.
        switch(button.name)
        {
            case "BtnCondition":
            {
                Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbCondition"), _hardQuestMissionData.GetConditionDesc());
            }
            break;

            default:
            {
                if (clickCallback != null)
                {
                    clickCallback(this);
                }
            }
            break;
        }

        Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
    }
}
