/*
 * Shows one quest mission as a list row, like the hard-mission row but without a condition button.
 * Awake finds the child UI elements by name and must run before questMissionData is assigned,
 * because the setter calls UpdateContent at once to refill the texts, lock mask and reward icons.
 * OnClick passes the press on to clickCallback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MissionListItem : MonoBehaviour
{
    public Action<MissionListItem> clickCallback;

    private Text _textTitle;
    private Text _textTP;
    private Text _textMatchCountNumber;
    private Image _imageLockMask;
    private RectTransform _rtIconBaseRewardContainer;
    private CanvasGroup _canvasGroup;

    private QuestMissionData _questMissionData;

    public QuestMissionData questMissionData
    {
        set
        {
            _questMissionData = value;
            UpdateContent();
        }

        get
        {
            return _questMissionData;
        }
    }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _textTitle = transform.Find("TextTitle").GetComponent<Text>();
        _textTP = transform.Find("TextTP").GetComponent<Text>();
        _textMatchCountNumber = transform.Find("TextMatchCountNumber").GetComponent<Text>();

        _imageLockMask = transform.Find("ImageMask").GetComponent<Image>();
        _rtIconBaseRewardContainer = transform.Find("HorizontalLayout").GetComponent<RectTransform>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    private void UpdateContent()
    {
        // Only an exact EventQuestMissionData runtime type gets the EventQuest_ prefix; any other
        // data with questId 3 and missionID 7 is named QuestMission_3_7.
        if (_questMissionData.GetType() == typeof(EventQuestMissionData))
        {
            name = "EventQuest_" + _questMissionData.questId + "_" + _questMissionData.missionID;
        }
        else
        {
            name = "QuestMission_" + _questMissionData.questId + "_" + _questMissionData.missionID;
        }

        _textTitle.text = _questMissionData.title;
        _textTP.text = "TP " + _questMissionData.requiredTP;
        _textMatchCountNumber.text = _questMissionData.noOfMatch.ToString();

        // When the mission is locked, the mask is shown and the row ignores raycasts, so it cannot
        // be clicked.
        _imageLockMask.gameObject.SetActive(!_questMissionData.isUnlocked);
        _canvasGroup.blocksRaycasts = _questMissionData.isUnlocked;

        foreach (Transform t in _rtIconBaseRewardContainer)
        {
            Destroy(t.gameObject);
        }

        // Each reward icon is parented without keeping its world position, sized to 88 by 88
        // through its LayoutElement, and made non-interactive.
        foreach (QuestMissionData.QuestMissionRewardData rewardData in _questMissionData.listRewardData)
        {
            var icon = rewardData.GetIcon();
            icon.isDraggable = false;
            var rt = icon.GetComponent<RectTransform>();
            rt.SetParent(_rtIconBaseRewardContainer, false);
            rt.GetComponent<LayoutElement>().preferredWidth = 88;
            rt.GetComponent<LayoutElement>().preferredHeight = 88;
            var canvasGroup = icon.GetComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// The sound plays only when a callback is registered, unlike the hard-mission row, which plays
    /// it on every press.
    /// </summary>
    public void OnClick()
    {
        if (clickCallback != null)
        {
            Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
            clickCallback(this);
        }
    }
}
