/*
 * Pairs an inventory icon with a level label. Awake sets the icon up for horizontal dragging and
 * long press, and gives it a reference back to this item. OnIconChanged then refreshes the label
 * from the icon's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamEditInventoryItem : MonoBehaviour
{
    private Text _textLevel;
    private IconInventory _iconInventory;

    public IconInventory iconInventory { get { return _iconInventory; } }

    private void Awake()
    {
        _textLevel = transform.Find("TextLevel").GetComponent<Text>();

        _iconInventory = transform.Find("IconInventory").GetComponent<IconInventory>();
        _iconInventory.isDraggable = true;
        _iconInventory.canTriggerLongPress = true;
        _iconInventory.startDragType = IconBase.StartDragType.kHorizontal;
        // The icon holds this back reference so it can call OnIconChanged when its data changes.
        _iconInventory.teamEditInventoryItem = this;
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    private void UpdateContent()
    {
        // The cast assumes the icon's data is a FootballerData. Any other type throws here.
        _textLevel.text = ((FootballerData)_iconInventory.iconData).level.ToString();
    }

    public void OnIconChanged()
    {
        UpdateContent();
    }
}
