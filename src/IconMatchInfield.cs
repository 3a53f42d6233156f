/*
 * A field icon for the match screen that adds stamina and skill-point values to IconInfield's drag
 * behaviour; setting stamina also updates the slider as a fraction of the footballer's total
 * stamina.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconMatchInfield : IconInfield, IconMatchinfo {

    private Slider _sliderStamina;
    private Image _imageStatus;

    private float _stamina;
    public float stamina{
         get{
            return _stamina;
        }
        set{
            _stamina = value;
            // iconData must be FootballerData: a stamina of 300 with a total of 600 sets the
            // slider to 0.5.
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

    protected override void Awake () {
        base.Awake ();
        
        // The children are looked up after base.Awake, so they exist before stamina is first set.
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
