/*
 * Shows one post-match reward icon. Setting rewardData loads a placeholder sprite for the reward's
 * rarity from a shared asset bundle. StartAnimation fades a white overlay in over 0.25 s, swaps in
 * the real character or item sprite, then fades the overlay out. Awake must run before rewardData
 * is set, since it finds the child images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PostMatchRewardImage : MonoBehaviour 
{
    private Image _imageIcon;
    private Image _imageWhite;
    private Text _textAmount;
    private PostMatchScene.RewardItem _rewardData;
    /// <summary>
    /// Null and the same reference are ignored, so content reloads only for a new reward.
    /// </summary>
    public PostMatchScene.RewardItem rewardData { set { if (_rewardData != value && value != null) { _rewardData = value; UpdateContent(); } } }

	private void Awake()
	{
        _imageIcon = GetComponent<Image>();
        _imageWhite = transform.Find("WhiteImage").GetComponent<Image>();
        _textAmount = transform.Find("IconAmount").GetComponent<Text>();
	}

    void Start()
    {
    }

    void Update()
    {
    }

    private void UpdateContent()
    {
        // Rarity is appended to the name, so rarity 3 loads "item_reward3".
        Sprite sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("item_reward" + _rewardData.rarity, typeof(Sprite)) as Sprite;
        _imageIcon.sprite = sprite;
    }

    public void StartAnimation(float delay = 0)
    {
        _imageWhite.DOFade(1, .25f).SetDelay(delay).OnComplete(()=>ChangeIcon());
    }

    private void ChangeIcon()
    {
        string iconName = string.Empty;
        switch (_rewardData.type)
        {
            case RewardData.RewardType.kCharacter:
                // The id is padded to four digits, so id 7 gives "char_0007".
                iconName += "char_" + _rewardData.id.ToString("0000");
                break;

            case RewardData.RewardType.kItem:
                iconName += "item_" + _rewardData.id.ToString("0000");
                // Only item rewards set the amount text.
                _textAmount.text = "x " + _rewardData.amount;
                break;
        }

        // For other reward types iconName stays empty.
        Sprite sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(iconName, typeof(Sprite)) as Sprite;
        _imageIcon.sprite = sprite;
        // Fading the overlay out reveals the new sprite.
        _imageWhite.DOFade(0, .25f);
    }

}
