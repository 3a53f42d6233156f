/*
 * Acts as one substitute entry in a match UI list. Awake finds the child labels and the
 * IconMatchSubsitute, makes the icon draggable with long press and normal drag start, and gives
 * the icon a link back to this item. OnFootballerDataChanged refreshes the name and level labels
 * from the icon's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchSubsituteItem : MonoBehaviour {

  private Text _textName;
  private Text _textLevel;
  private IconMatchSubsitute _iconMatchSubsitute;

  public IconMatchSubsitute iconMatchSubsitute {
    get {
      return _iconMatchSubsitute;
    }
  }

  // Use this for initialization
  void Awake() {
    // The children must be named exactly TextName, TextLevel and IconMatchSubsitute, or Find
    // returns null here.
    _textName = transform.Find("TextName").GetComponent<Text>();
    _textLevel = transform.Find("TextLevel").GetComponent<Text>();

    _iconMatchSubsitute = transform.Find("IconMatchSubsitute").GetComponent<IconMatchSubsitute>();
    _iconMatchSubsitute.isDraggable = true;
    _iconMatchSubsitute.canTriggerLongPress = true;
    _iconMatchSubsitute.startDragType = IconBase.StartDragType.kNormal;
    _iconMatchSubsitute.matchSubsituteItem = this;
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
  }

  private void UpdateContent() {
    // iconData must hold a FootballerData; otherwise `as` gives null and the next line throws.
    FootballerData content = _iconMatchSubsitute.iconData as FootballerData;
    _textName.text = content.name.ToString();
    _textLevel.text = content.level.ToString();
  }

  public void OnFootballerDataChanged() {
    UpdateContent();
  }
}
