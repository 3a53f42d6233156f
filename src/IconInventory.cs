/*
 * An inventory icon whose iconData setter also swaps the sprite and, when the data is
 * FootballerData, notifies the owning TeamEditInventoryItem; the lifecycle overrides only call the
 * base versions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IconInventory : IconSwapable {

    public TeamEditInventoryItem teamEditInventoryItem;

    public override IconData iconData {
        get { return _iconData; }
        set { _iconData = value; 
            // The setter reads GetSprite from the new value, so it must not be given null.
            _imageIcon.sprite = _iconData.GetSprite(); 
            
            if(teamEditInventoryItem != null && value.GetType() == typeof(FootballerData)){
                teamEditInventoryItem.OnIconChanged();
            }
        }
    }
    
    protected override void Awake () {
        base.Awake ();
    }

    protected override void Start () {
        base.Start ();
    }

    protected override void Update () {
        base.Update ();
    }
}
