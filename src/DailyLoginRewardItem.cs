/*
 * Shows one day slot of a daily login reward strip: the day number, the reward icon and amount,
 * and a tick once the day is claimed. Each property setter writes straight into the UI elements
 * cached in Awake, so set the properties only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginRewardItem : MonoBehaviour
{
    Text _textDay;
    Text _textAmount;
    Image _imageIcon;
    Image _imageTick;
    /// <summary>
    /// Starts at 1, but the label changes only when the day property is assigned.
    /// </summary>
    int _day = 1;
    bool _isComplete;
    RewardData _loginReward;

    public int day
    {
        get
        {
            return _day;
        }
        set
        {
            _day = value;
            _textDay.text = _day.ToString();
        }
    }

    public bool isComplete
    {
        get
        {
            return _isComplete;
        }
        set
        {
            _isComplete = value;
            _imageTick.gameObject.SetActive(_isComplete);
        }
    }

    public RewardData loginReward
    {
        get
        {
            return _loginReward;
        }
        set
        {
            // Assigning the same reward object again skips the refresh. Otherwise the label reads
            // "x" followed by the amount, for example "x50".
            if (_loginReward != value)
            {
                _loginReward = value;
                _imageIcon.sprite = _loginReward.GetSprite(false);
                _textAmount.text = "x" + _loginReward.amount;
            }
        }
    }


    void Awake()
    {
        _textDay = transform.Find("TextDay").GetComponent<Text>();
        _textAmount = transform.Find("ImageIcon/IconAmount").GetComponent<Text>();
        _imageIcon = transform.Find("ImageIcon").GetComponent<Image>();
        _imageTick = transform.Find("ImageTick").GetComponent<Image>();
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
