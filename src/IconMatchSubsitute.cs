/*
 * A substitute icon for the match screen that keeps stamina and skill-point values. Setting
 * stamina moves the slider, and setting iconData swaps the sprite and tells the owning
 * MatchSubsituteItem that the footballer changed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IconMatchSubsitute : IconSwapable, IconMatchinfo {

    public MatchSubsituteItem matchSubsituteItem;

    private Slider _sliderStamina;
    private Image _imageStatus;

    private float _stamina;
    public float stamina{
        get{
            return _stamina;
        }
        set{
            _stamina = value;
            // The slider shows stamina over the footballer's total, so iconData must be
            // FootballerData before stamina is set.
            _sliderStamina.value = _stamina / ((FootballerData)iconData).totalStamina;
        }
    }

    private float _skillPoint;
    public float skillPoint{
        get{
            return _skillPoint;
        }
        set{
            _skillPoint = value;
        }
    }
    
    public override IconData iconData {
        get { return _iconData; }
        set { _iconData = value; 
            // The sprite comes from the new data, so null is not accepted here.
            _imageIcon.sprite = _iconData.GetSprite();

            // The item is notified for every data change, after the sprite is updated.
            if(matchSubsituteItem != null){
                 matchSubsituteItem.OnFootballerDataChanged();
            }
        }
    }
    
    protected override void Awake () {
        base.Awake ();
        
        _sliderStamina = transform.Find("SliderStamina").GetComponent<Slider>();
        _imageStatus = transform.Find("ImageStatus").GetComponent<Image>();
    }

    protected override void Start () {
        base.Start ();
    }

    protected override void Update () {
        base.Update ();
    }
}
