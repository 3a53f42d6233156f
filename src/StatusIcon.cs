/*
 * Shows a chemistry effect as a sprite on the attached Image, chosen by the effect's id. Assigning
 * a non-null chemistryEffectData stores it and swaps the sprite, while null assignments are
 * ignored and the previous effect stays. Awake caches the Image, so it must run before any
 * assignment.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class StatusIcon:MonoBehaviour {

  public Sprite statusUp;
  public Sprite staminaUseReduce;
  public Sprite tackleMark;
  public Sprite skillEffectDown;
  public Sprite staminaUp;
  public Sprite staminaUseIncrease;
  public Sprite skillBlock;

  private Image _image;
  private ChemistryData.ChemistryEffectData _chemistryEffectData;
  public ChemistryData.ChemistryEffectData chemistryEffectData {
    get {
      return _chemistryEffectData;
    }
    set {
      // A null value is dropped here, so the property cannot be cleared back to null.
      if (value != null) {
        _chemistryEffectData = value;
        UpdateContent();
      }
    }
  }

  // Use this for initialization
  void Awake () {
    _image = GetComponent<Image>();
  }
	
	// Use this for initialization
  void Start () {
    
  }
	
	// Update is called once per frame
  void Update () {
	
  }

  private void UpdateContent() {
    if (_chemistryEffectData != null) {
      // Two pairs of ids share a sprite, and an id with no case leaves the current sprite
      // unchanged.
      switch (_chemistryEffectData.id) {
        case 4:
        case 12:
          _image.sprite = statusUp;
          break;
        case 5:
          _image.sprite = staminaUseReduce;
          break;
        case 11:
          _image.sprite = tackleMark;
          break;
        case 15:
          _image.sprite = skillEffectDown;
          break;
        case 16:
          _image.sprite = staminaUp;
          break;
        case 17:
        case 18:
          _image.sprite = skillBlock;
          break;
        case 24:
          _image.sprite = staminaUseIncrease;
          break;
        default:
          break;
      }
    }
  }
}
