/*
 * Displays one PvP division reward as an icon with its amount and required points. It can also
 * mark the reward as claimed by dimming it and overlaying a "get" image that scales in. Assigning
 * divisionRewardData refreshes the display at once, so it must happen after Awake has cached the
 * child Text and Image components.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PvpPrizeIcon : MonoBehaviour
{
    Text    _textAmount;
    Text    _textPoint;
    Image   _imageIcon;
    bool    _isGet = false;

    PvpRecordData.DivisionRewardData _divisionRewardData = default(PvpRecordData.DivisionRewardData);

    public PvpRecordData.DivisionRewardData divisionRewardData
    {
        set
        {
            _divisionRewardData = value;
            UpdateContent();
        }
        get
        {
            return _divisionRewardData;
        }
    }

    public bool isGet
    {
        get
        {
            return _isGet;
        }
    }

    //
    void Awake()
    {
        _textAmount     = transform.Find("TextAmount").GetComponent<Text>();
        _textPoint     = transform.Find("TextPoint").GetComponent<Text>();
        _imageIcon      = GetComponent<Image>();
    }

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
        
    }

    void UpdateContent()
    {
        _imageIcon.sprite       = _divisionRewardData.GetSprite();
        // For example, amount 3 and requirePoints 100 show "x3" and "100 pts".
        _textAmount.text        = "x" + _divisionRewardData.amount;
        _textPoint.text       = _divisionRewardData.requirePoints + " pts";
    }

    public void AddGetImage(bool animation = false)
    {
        _isGet = true;
        // Tints the icon to about half grey; alpha stays at 1.
        _imageIcon.color = new Color( 0.5019608f, 0.5019608f, 0.5019608f );


        // render
        GameObject imageGet = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Common/ImageGet"));
        RectTransform imageGet_rtf = imageGet.GetComponent<RectTransform>();

        // Parented to the icon with worldPositionStays false, so the overlay keeps its prefab
        // layout relative to the icon.
        imageGet_rtf.SetParent(_imageIcon.GetComponent<RectTransform>(), false);

        if (animation == true)
        {
            // From() makes the overlay start at scale 2 and shrink to its own scale over 0.5
            // seconds.
            imageGet_rtf.DOScale(new Vector3(2f, 2f, 2f), 0.5f)
            .From();
        }
    }
}
