/*
 * Shows a reward list for one of three sources: a daily mission, a PVP shop item or an
 * achievement. Awake caches the vertical layout and title text. Setting any source property stores
 * it and runs UpdateContent, which instantiates a RewardLayout prefab under the layout for each
 * reward. Setters must run after Awake, since they use the cached layout. isClaimed switches the
 * title between two localized strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyMissionReward : Popup
{
    private RectTransform _rtVerticalLayout;

    private DailyMissionData _dailyMissionData;

    private PvpShopItemData _pvpShopItemData;

    private AchievementData _achievementData;

    private Text _textTitle;
    #region Function

    /// <summary>
    /// Each of the three setters calls UpdateContent at once. Each call adds layouts without
    /// removing earlier ones.
    /// </summary>
    public DailyMissionData dailyMissionData
    {
        set
        {
            _dailyMissionData = value;
            UpdateContent();
        }
    }

    public PvpShopItemData pvpShopItemData
    {
        set
        {
            _pvpShopItemData = value;
            UpdateContent();
        }
    }

    public AchievementData achievementData
    {
        set
        {
            _achievementData = value;
            UpdateContent();
        }
    }

    /// <summary>
    /// Needs Awake to have cached _textTitle. The keys are passed to K_Localization.Get exactly as
    /// written.
    /// </summary>
    public bool isClaimed
    {
        set
        {
            if (value)
            {
                _textTitle.text = K_Localization.Get("alreayGet");
            }
            else
            {
                _textTitle.text = K_Localization.Get("rewardList");
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _rtVerticalLayout = transform.Find("AnimationContent/VerticalLayout").GetComponent<RectTransform>();
        _textTitle = transform.Find("AnimationContent/TextTitle").GetComponent<Text>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void UpdateContent()
    {
        // The prefab is loaded once per call and shared by every instantiated layout.
        GameObject rewardLayoutPrefab = Resources.Load<GameObject>("Prefab/Popup/RewardLayout");
        // Only the first non-null source is shown, in this order: mission, then PVP item, then
        // achievement. If mission data is set, a later PVP or achievement assignment adds the
        // mission rewards again.
        if (_dailyMissionData != null)
        {
            foreach (var reward in _dailyMissionData.listReward)
            {
                RewardLayout rewardLayout = GameObject.Instantiate(rewardLayoutPrefab).GetComponent<RewardLayout>();
                if (rewardLayout != null)
                {
                    rewardLayout.rewardData = reward;
                    RectTransform rt = rewardLayout.GetComponent<RectTransform>();
                    rt.SetParent(_rtVerticalLayout, false);
                }
            }
        }
        else if (_pvpShopItemData != null)
        {
            // A PVP shop item yields exactly one layout, which is given the whole item rather than
            // a reward entry.
            RewardLayout rewardLayout = GameObject.Instantiate(rewardLayoutPrefab).GetComponent<RewardLayout>();
            if (rewardLayout != null)
            {
                rewardLayout.pvpShopItemData = _pvpShopItemData;
                RectTransform rt = rewardLayout.GetComponent<RectTransform>();
                rt.SetParent(_rtVerticalLayout, false);
            }
        }

        else if (_achievementData != null)
        {
            foreach (var reward in _achievementData.listReward)
            {
                RewardLayout rewardLayout = GameObject.Instantiate(rewardLayoutPrefab).GetComponent<RewardLayout>();
                if (rewardLayout != null)
                {
                    rewardLayout.rewardData = reward;
                    RectTransform rt = rewardLayout.GetComponent<RectTransform>();
                    rt.SetParent(_rtVerticalLayout, false);
                }
            }
        }
    }
    #endregion
}
