/*
 * Turns an icon into a swap slot: dragging one footballer icon onto another exchanges their
 * FootballerData. While dragging, the floating copy's "ImageChange" marker shows whenever the
 * pointer is over another eligible IconSwapable. On release, the swap is checked against teamData
 * for membership, duplicates and cost. A valid swap updates the team model first, then trades the
 * icons' data, recomputes each footballer's coefficient for its new slot, and raises SwapCallback.
 * A tutorial icon can neither be dragged onto another icon nor receive one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class IconSwapable : IconBase
{
    public TeamData teamData;
    /// <summary>
    /// Raised after a successful swap with the dragged icon first and the target icon second.
    /// </summary>
    public Action<IconSwapable, IconSwapable> SwapCallback;
    //false - you cant swap from a tutorial footballer. true - you can swap with a tutorial footballer.
    public bool tutorial = false;

    /// <summary>
    /// Cleared when each drag begins and set after a swap succeeds. Nothing in this class reads it.
    /// </summary>
    protected bool _performSwap = false;
    /// <summary>
    /// When false, the team cost limit is not checked.
    /// </summary>
    public bool validateCost = true;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        this._performSwap = false;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (this._myDrag == true)
        {
            // The raycast reaches the icon under the pointer because both the floating copy and
            // the hidden original let raycasts through.
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (this.gameObject != eventData.pointerCurrentRaycast.gameObject)
                {
                    if (eventData.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>() != null && !tutorial)
                    {
                        if (!eventData.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>().tutorial)
                        {
                            // Relies on the "ImageChange" child that the base OnBeginDrag built.
                            // The return keeps it shown for this frame.
                            _draggingIcon.transform.Find("ImageChange").gameObject.SetActive(true); return;
                        }
                    }
                }
            }
            _draggingIcon.transform.Find("ImageChange").gameObject.SetActive(false);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // The base runs first: it destroys the floating copy and shows the original again before
        // the drop target is examined.
        base.OnEndDrag(eventData);

        if (this._myDrag == true)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (this.gameObject != eventData.pointerCurrentRaycast.gameObject)
                {
                    if (eventData.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>() != null && !tutorial)
                    {
                        if (!eventData.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>().tutorial)
                        {
                            IconSwapable other = eventData.pointerCurrentRaycast.gameObject.GetComponent<IconSwapable>();
                            // Both sides must be exactly FootballerData. Anything else is logged
                            // as an error and nothing swaps.
                            if (other.iconData.GetType() == typeof(FootballerData) && this.iconData.GetType() == typeof(FootballerData))
                            {
                                // Arguments go in as (target, dragged), so the target fills the
                                // original role in the cost rules.
                                if (this.ValidateSwapFootballerData((other.iconData as FootballerData), (this.iconData as FootballerData)) == true)
                                {
                                    if (this.teamData != null)
                                    {
                                        this.teamData.SwapFootballer((other.iconData as FootballerData), (this.iconData as FootballerData));
                                    }

                                    this._performSwap = true;

                                    // Swaps through a temporary. Each setter also refreshes that
                                    // icon's sprite.
                                    IconData tI = other.iconData;
                                    other.iconData = this.iconData;
                                    this.iconData = tI;

                                    //檢查新位置的球員是否有coefficientValue
                                    if ((this.GetType() == typeof(IconInfield)) || (this.GetType().IsSubclassOf(typeof(IconInfield))) == true)
                                    {
                                        // Slot position is the local position rounded to whole
                                        // numbers, for example (123.6, -40.2) gives (124, -40),
                                        // and it is passed with the goalkeeper flag.
                                        Vector2 setPosition = new Vector2(Mathf.RoundToInt((this.transform.localPosition.x))
                                                                            , Mathf.RoundToInt((this.transform as RectTransform).localPosition.y));
                                        (this.iconData as FootballerData).coefficientValue = (this.iconData as FootballerData).GetCoefficientValue(setPosition, ((IconInfield)this).isGKIcon);
                                        ((IconInfield)this).UpdateCoefficientEffect();
                                    }
                                    else
                                    {
                                        //不在優化位置以外等於沒有影響力(clear)
                                        (this.iconData as FootballerData).coefficientValue = 1f;
                                    }
                                    //檢查原位置的球員是否有coefficientValue
                                    if ((other.GetType() == typeof(IconInfield)) || (other.GetType().IsSubclassOf(typeof(IconInfield))) == true)
                                    {
                                        Vector2 setPosition = new Vector2(Mathf.RoundToInt((other.transform.localPosition.x))
                                                                            , Mathf.RoundToInt((other.transform as RectTransform).localPosition.y));
                                        (other.iconData as FootballerData).coefficientValue = (other.iconData as FootballerData).GetCoefficientValue(setPosition, ((IconInfield)other).isGKIcon);
                                        ((IconInfield)other).UpdateCoefficientEffect();
                                    }
                                    else
                                    {
                                        //不在優化位置以外等於沒有影響力(clear)
                                        (other.iconData as FootballerData).coefficientValue = 1f;
                                    }

                                    if (this.SwapCallback != null)
                                    {
                                        // The sound only plays when a callback is registered.
                                        SoundManager.Instance.PlaySoundEffect("move_char");
                                        this.SwapCallback(this, other);
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogError("Error: Swap Data not FootballerData");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when teamData exists and at least one footballer is in the team. The pair
    /// must not count as a duplicate in the team, and when validateCost is set, the team cost after
    /// the swap must stay within the user's limit. A duplicate or cost failure shows a confirm
    /// popup before returning false.
    /// </summary>
    public bool ValidateSwapFootballerData(FootballerData originalFootballer, FootballerData newFootballer)
    {
        if (teamData != null)
        {
            if (teamData.IsInTeam(originalFootballer.instanceID) == false && teamData.IsInTeam(newFootballer.instanceID) == false)
            {
                // A swap between two footballers that are both outside the team is refused without
                // a popup.
                return false;
            }

            //validate is this footballer in team
            if (teamData.IsFootballerDuplicateInTeam(originalFootballer, newFootballer))
            {
                PopupManager.Instance.ShowConfirm(K_Localization.Get("popup_duplicate_footballer"), null, null, null, null);
                return false;
            }

            //validate team cost.
            if (this.validateCost)
            {
                bool validCost = false;
                // A swap inside the team leaves the total unchanged. Otherwise the one being
                // swapped out is replaced. For example, team 90, outgoing 10, incoming 25 and
                // limit 100 gives 105, so the swap is refused.
                if (this.teamData.IsInTeam(originalFootballer.instanceID) == true && this.teamData.IsInTeam(newFootballer.instanceID) == true)
                {
                    validCost = true;
                }
                else if (this.teamData.IsInTeam(originalFootballer.instanceID) == true && (this.teamData.GetTeamCost() - originalFootballer.cost + newFootballer.cost) <= GameData.Instance.userData.teamCost)
                {
                    validCost = true;
                }
                else if (this.teamData.IsInTeam(newFootballer.instanceID) == true && (this.teamData.GetTeamCost() - newFootballer.cost + originalFootballer.cost) <= GameData.Instance.userData.teamCost)
                {
                    validCost = true;
                }

                if (!validCost)
                {
                    PopupManager.Instance.ShowConfirm(K_Localization.Get("popup_over_team_cost"), null, null, null, null);
                    return false;
                }
            }
        }
        else
        {
            // Without a team model, every swap is refused.
            Debug.LogError("Error Occured");
            return false;
        }

        return true;
    }
}
