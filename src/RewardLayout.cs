/*
 * Shows a reward icon and an "X amount" label for either a RewardData or a PvpShopItemData.
 * Setting either property redraws at once using components cached in Awake, so the setters must
 * run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class RewardLayout : MonoBehaviour
{
    Image       _imageIcon;
    Text        _textAmount;

    RewardData  _rewardData;
    PvpShopItemData _pvpShopItemData;

    public RewardData rewardData
    {
        set
        {
            _rewardData = value;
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

    void Awake()
    {
        _imageIcon  = transform.Find("ImageIcon").GetComponent<Image>();
        _textAmount = transform.Find("TextAmount").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void UpdateContent()
    {
        // RewardData wins when both are set, so assigning pvpShopItemData after a reward leaves
        // the reward shown. For example, an amount of 5 reads "X 5". If neither is set, the view
        // stays unchanged.
        if ( _rewardData != null)
        {
            _imageIcon.sprite = _rewardData.GetSprite();
            _textAmount.text = "X " + _rewardData.amount;
        }
        else if( _pvpShopItemData != null)
        {
            _imageIcon.sprite   = _pvpShopItemData.GetSprite();
            _textAmount.text    = "X " + _pvpShopItemData.amount;
        }
            
    }
}
