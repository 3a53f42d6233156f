/*
 * Shows one FootballerPlayer's icon, name and stamina bar; setting footballerPlayer fills in the
 * icon and name, and Update refreshes the bar every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchIconContainer : MonoBehaviour { 

    private IconBase _iconBase;
    private Text _textName;
    private Slider _sliderStamina;
    
    private FootballerPlayer _footballerPlayer;
    /// <summary>
    /// Write-only, and it must be set after Awake because UpdateContent uses the children Awake
    /// finds.
    /// </summary>
    public FootballerPlayer footballerPlayer{
        set{
            _footballerPlayer = value;
            UpdateContent();
        }
    }

    private void Awake(){
        _sliderStamina = transform.Find("Slider").GetComponent<Slider>();
        _iconBase = transform.Find("IconBase").GetComponent<IconBase>();
        _textName = transform.Find("TextName").GetComponent<Text>();
    }

    private void Start () {
    }

    private void Update () {
        // Runs from the first frame, so footballerPlayer must be set before then; stamina 45 of 90
        // shows as 0.5.
        _sliderStamina.value = _footballerPlayer.stamina/_footballerPlayer.totalStamina;
    }

    public void UpdateContent(){
        _iconBase.iconData = _footballerPlayer.footballerData;
        _textName.text = _footballerPlayer.footballerData.name;
        _sliderStamina.value = _footballerPlayer.stamina/_footballerPlayer.totalStamina;
    }
}
