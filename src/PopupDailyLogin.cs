/*
 * Shows a daily-login reward popup. Awake caches the background, date text and reward grid and
 * picks a background sprite by K_Localization.language. Start then reads the shared GameData
 * singleton's daily-login data and builds the list. It adds one reward item per listed reward,
 * numbered by login day, and shows the event's date range.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyLogin : Popup
{
    public Sprite dailyLoginBg_zh;
    public Sprite dailyLoginBg_en;
    public Sprite dailyLoginBg_viet;

    private Image _imageBg;

    private RectTransform _rewardItemContainer;

    private Text _textDuration;

    private DailyLoginData _dailyLoginData;

    #region Function
    protected override void Awake()
    {
        base.Awake();

        // Awake runs before Start, so these lookups are ready when UpdateContent fills the grid
        // and date text.
        _imageBg = transform.Find("AnimationContent").GetComponent<Image>();
        _textDuration = transform.Find("AnimationContent/TextDuration").GetComponent<Text>();
        _rewardItemContainer = transform.Find("AnimationContent/ScrollRect/Grid").GetComponent<RectTransform>();
        if (K_Localization.language == "Vietnam")
        {
            _imageBg.sprite = dailyLoginBg_viet;
        }
        else if (K_Localization.language == "Chinese")
        {
            _imageBg.sprite = dailyLoginBg_zh;
        }
        else
        {
            // Any language other than "Vietnam" or "Chinese" uses the English background and moves
            // the date text up by 10 units.
            _imageBg.sprite = dailyLoginBg_en;
            _textDuration.GetComponent<RectTransform>().anchoredPosition = new Vector2(_textDuration.GetComponent<RectTransform>().anchoredPosition.x, _textDuration.GetComponent<RectTransform>().anchoredPosition.y + 10);
        }
    }

    protected override void Start()
    {
        base.Start();

        _dailyLoginData = Singleton<GameData>.Instance.dailyLoginData;

        UpdateContent();
    }


    protected override void Update()
    {
        base.Update();
    }

    private void UpdateContent()
    {
        if (_dailyLoginData != null)
        {
            // Days are counted from 1, so with progress 3 the first three items are marked
            // complete and the fourth is not.
            int day = 1;
            foreach (RewardData rewardData in _dailyLoginData.listLoginReward)
            {
                DailyLoginRewardItem dailyLoginRewardItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Home/DailyLogin/DailyLoginRewardItem")).GetComponent<DailyLoginRewardItem>();
                RectTransform rt = dailyLoginRewardItem.GetComponent<RectTransform>();
                rt.SetParent(_rewardItemContainer, false);
                dailyLoginRewardItem.isComplete = day <= _dailyLoginData.progress;
                dailyLoginRewardItem.day = day;
                dailyLoginRewardItem.loginReward = rewardData;
                ++day;
            }
            // With null login data this line is skipped, and the date text keeps its prefab
            // content.
            _textDuration.text = string.Format("{0} -- {1}", _dailyLoginData.startDate, _dailyLoginData.endDate);
        }
    }
    #endregion
}
