/*
 * A formation-field icon that snaps its drag ghost to a grid around its parent. On a drop that is
 * not a swap, it moves itself there, saves the position to the team data and refreshes the
 * coefficient label. It reads IconSwapable's drag state (_myDrag, _performSwap, _draggingIcon)
 * after the base handlers run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IconInfield : IconSwapable {

    /// <summary>
    /// Cached in Start, so dragging assumes Start has already run.
    /// </summary>
    protected RectTransform _rtParent;

    // 守門員是否在 Icon 上面
    public bool isGKIcon = false;

    protected override void Awake () {
        base.Awake ();
    }

    protected override void Start () {
        base.Start ();
        _rtParent = transform.parent as RectTransform;
    }

    protected override void Update () {
        base.Update ();
    }
    
    protected override void SetDraggedPosition(PointerEventData eventData){
        base.SetDraggedPosition(eventData);
        RectTransform rt = _draggingIcon.GetComponent<RectTransform>();
        
        // The cell size is scaled by the parent's x scale so that snapping matches the displayed
        // grid.
        float cellSize = TeamData.kCellSize * _rtParent.localScale.x;
        
        // The offset from the parent is clamped to ±6 cells horizontally and ±10 vertically, then
        // rounded to the nearest cell: with cellSize 50, an offset of 130 becomes 2.6, then 3,
        // then 150.
        Vector3 localPos = new Vector3(
            Mathf.RoundToInt(Mathf.Clamp(rt.localPosition.x - _rtParent.localPosition.x , -cellSize * 6, cellSize * 6) / cellSize) * cellSize,
            Mathf.RoundToInt(Mathf.Clamp(rt.localPosition.y - _rtParent.localPosition.y , -cellSize * 10, cellSize * 10) / cellSize) * cellSize,
            0f
        );
        
        rt.localPosition = _rtParent.localPosition + localPos;
    }
    
    public override void OnEndDrag (PointerEventData eventData)
    {
        base.OnEndDrag (eventData);

        // Only the icon that was dragged, and only when no swap happened, takes the ghost's
        // position.
        if(_myDrag && !_performSwap){
            transform.position = _draggingIcon.transform.position;
        
            _rt.SetAsLastSibling();

            if(teamData != null){
                // The stored position is the icon's local position rounded to whole units, and the
                // coefficient is recomputed from it.
                TeamFootballerData data = teamData.GetFootballerByInstanceId(((FootballerData)iconData).instanceID);
                data.position = new Vector2(
                    Mathf.RoundToInt(transform.localPosition.x),
                    Mathf.RoundToInt(transform.localPosition.y)
                );

                ((FootballerData)iconData).coefficientValue = ((FootballerData)iconData).GetCoefficientValue(data.position, isGKIcon);

                UpdateCoefficientEffect ();
                
                teamData.needSave = true;
            }
        }
        
        // The callback fires for every drag end, swap or not.
        if(endDragCallback != null)
            endDragCallback(this);
    }

    // 更新佈陣加成
    public void UpdateCoefficientEffect () {
        if(_textLv == null){
            // The label is created from a prefab once and reused on later updates.
            GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Common/IconTextLv"));
            
            go.transform.SetParent(_rt, false);
            
            _textLv = go.GetComponent<Text>();
        }
        
        if(_iconData.GetType() == typeof(FootballerData)){
            FootballerData data = (FootballerData)_iconData;
            // A coefficient of 0.15 shows as "15%".
            _textLv.text = (data.coefficientValue*100).ToString() + "%";
            _textLv.color = Color.white;
        }
    }

    // 清除佈陣加成
    public void ClearCoefficientEffect () {
        if(_textLv != null){
            Destroy(_textLv.gameObject);
            _textLv = null;
        }
    }
}
