/*
 * Draws one animated arrow per linked footballer icon to show how that player plays. UpdateData
 * reads each icon's FootballerData and picks where the arrow starts, the point it aims at, its
 * colour and its rotation. It also sets maxLength to the distance to that point, never less than
 * minLength. Update then grows each active arrow's height from minLength toward maxLength once
 * every loopDuration seconds and wraps it back, so UpdateData must run before the loop shows the
 * right reach. Start and ShowAndPlayAni reset every arrow to minLength so the loop restarts from
 * the short end.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootballerPlayStyleDisplay : MonoBehaviour
{
    /// <summary>
    /// Per-arrow settings and state. targetPos and maxLength are overwritten by UpdateData on each
    /// call, while minLength is the fixed short end of the loop.
    /// </summary>
    [System.Serializable]
    public class UiArrowData
    {
        public RectTransform arrowRt;
        public UnityEngine.UI.Image arrowImage;
        /// <summary>
        /// End point the arrow aims at, in the same anchored space as the icon. Only UpdateData
        /// writes it.
        /// </summary>
        public Vector2 targetPos;
        public float minLength;
        /// <summary>
        /// After UpdateData this is the distance from the arrow's start to targetPos, never below
        /// minLength.
        /// </summary>
        public float maxLength;
        public IconBase iconbase;
    }

    /// <summary>
    /// Seconds one grow cycle takes. Update divides by it every frame.
    /// </summary>
    public float loopDuration = 2f;
    /// <summary>
    /// Half-width of the central band for attackers that are not SIDE. Those inside the band shoot
    /// straight up; those outside aim at x = 0.
    /// </summary>
    public float verticalCenterOffset = 80f;
    public List<UiArrowData> arrowsData = new List<UiArrowData>();

    void Start()
    {
        for (int i = 0; i < arrowsData.Count; i++)
        {
            arrowsData[i].arrowRt.sizeDelta = new Vector2(arrowsData[i].arrowRt.sizeDelta.x, arrowsData[i].minLength);
        }
    }

    void Update()
    {
        for (int i = 0; i < arrowsData.Count; i++)
        {
            if (arrowsData[i].arrowRt.gameObject.activeSelf == true)
            {
                Vector2 tempSize = arrowsData[i].arrowRt.sizeDelta;
                float tempLength = arrowsData[i].maxLength - arrowsData[i].minLength;
                // Grows the arrow by (max - min) * deltaTime / loopDuration. With min 40, max 140,
                // loopDuration 2 and a 0.02 s frame, that is 1 unit per frame, so the full 100
                // units take 2 seconds.
                tempSize.y = tempSize.y + (tempLength * (Time.deltaTime / loopDuration));
                if (tempSize.y > arrowsData[i].maxLength)
                {
                    // Wraps the arrow by one full span instead of snapping it to minLength, so any
                    // overshoot carries over. For example, 141 becomes 41 with min 40 and max 140.
                    tempSize.y -= arrowsData[i].maxLength - arrowsData[i].minLength;
                }
                arrowsData[i].arrowRt.sizeDelta = tempSize;
            }
        }
    }

    public void UpdateData()
    {
        for (int i = 0; i < arrowsData.Count; i++)
        {
            if (arrowsData[i].iconbase != null)
            {
                // A null iconData gives null here, and the arrow is hidden below.
                var footballerData = (FootballerData)arrowsData[i].iconbase.iconData;
                if (footballerData != null)
                {
                    var playStyle = footballerData.playingStyle;
                    var attackDir = footballerData.attackDirection;

                    Vector2 startPos = ((RectTransform)arrowsData[i].iconbase.transform).anchoredPosition;
                    // Starts the arrow above the icon by half its height plus 10. For example, an
                    // icon at y 100 with height 120 gives a start at y 170.
                    startPos.y += ((RectTransform)arrowsData[i].iconbase.transform).sizeDelta.y / 2 + 10;
                    // The attack target line is y 250. An icon this high starts from its own y
                    // instead of above it.
                    if (startPos.y >= 250)
                    {
                        startPos.y = ((RectTransform)arrowsData[i].iconbase.transform).anchoredPosition.y;
                    }

                    RectTransform arrowRt = arrowsData[i].arrowRt;
                    arrowRt.gameObject.SetActive(true);
                    arrowRt.anchoredPosition = startPos;
                    // ATTACK aims red at y 250. DEFEND aims blue straight down to y -210 from the
                    // icon itself. Any other style aims white 100 units above the start, capped at
                    // 250.
                    switch (playStyle)
                    {
                        case FootballerData.PlayingStyle.ATTACK:
                            {
                                // SIDE attackers aim at x ±120 on their own side. x = 0 counts as
                                // the right side.
                                if (attackDir == FootballerData.AttackDirection.SIDE)
                                {
                                    if (startPos.x >= 0f)
                                    {
                                        arrowsData[i].targetPos.x = 120f;
                                    }
                                    else
                                    {
                                        arrowsData[i].targetPos.x = -120f;
                                    }
                                }
                                else
                                {
                                    // With the offset at 80, an icon at x 150 aims diagonally at x
                                    // 0, and an icon at x 40 aims straight up at x 40.
                                    if (startPos.x > verticalCenterOffset || startPos.x < -verticalCenterOffset)
                                    {
                                        arrowsData[i].targetPos.x = 0;
                                    }
                                    else
                                    {
                                        arrowsData[i].targetPos.x = startPos.x;
                                    }
                                }
                                arrowsData[i].targetPos.y = 250f;
                                arrowsData[i].arrowImage.color = new Color(1f, 0f, 0f, 1f);
                                break;
                            }
                        case FootballerData.PlayingStyle.DEFEND:
                            {
                                // Defenders drop the raised start and begin at the icon's own
                                // anchored position, so the arrow is moved again here.
                                startPos = ((RectTransform)arrowsData[i].iconbase.transform).anchoredPosition;
                                arrowRt.anchoredPosition = startPos;
                                arrowsData[i].targetPos.x = startPos.x;
                                arrowsData[i].targetPos.y = -210f;
                                arrowsData[i].arrowImage.color = new Color(0f, 0f, 1f, 1f);
                                break;
                            }
                        default:
                            {
                                if (attackDir == FootballerData.AttackDirection.SIDE)
                                {
                                    if (startPos.x >= 0f)
                                    {
                                        arrowsData[i].targetPos.x = 120f;
                                    }
                                    else
                                    {
                                        arrowsData[i].targetPos.x = -120f;
                                    }
                                }
                                else
                                {
                                    arrowsData[i].targetPos.x = startPos.x;
                                }
                                // For example, a start at y 200 gives 300, which the check below
                                // caps to 250.
                                arrowsData[i].targetPos.y = startPos.y + 100f;
                                if (arrowsData[i].targetPos.y > 250f)
                                {
                                    arrowsData[i].targetPos.y = 250f;
                                }

                                arrowsData[i].arrowImage.color = new Color(1f, 1f, 1f, 1f);
                                break;
                            }
                    }
                    var direction = arrowsData[i].targetPos - startPos;
                    // Atan2 gives the angle from the +x axis. Subtracting 90 turns the arrow's
                    // local +y toward the target, so a target straight above gives 90 - 90 = 0
                    // degrees.
                    var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    arrowRt.transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
                    // arrowRt was set to startPos in every branch, so this is the start-to-target
                    // distance. A distance of 30 with minLength 40 still loops at 40.
                    var distance = Vector2.Distance(arrowRt.anchoredPosition, arrowsData[i].targetPos);
                    if (distance < arrowsData[i].minLength)
                    {
                        arrowsData[i].maxLength = arrowsData[i].minLength;
                    }
                    else
                    {
                        arrowsData[i].maxLength = distance;
                    }
                }
                else
                {
                    // Icons that carry no footballer get no arrow.
                    arrowsData[i].arrowRt.gameObject.SetActive(false);
                }    
            }
            else
            {
                arrowsData[i].arrowRt.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the display and puts every arrow back at minLength so the grow loop starts over from
    /// the short end.
    /// </summary>
    public void ShowAndPlayAni()
    {
        Debug.Log("ShowAndPlayAni");
        gameObject.SetActive(true);
        for (int i = 0; i < arrowsData.Count; i++)
        {
            arrowsData[i].arrowRt.sizeDelta = new Vector2(arrowsData[i].arrowRt.sizeDelta.x, arrowsData[i].minLength);
        }
    }

    public void Hide()
    {
        Debug.Log("Hide");
        gameObject.SetActive(false);
    }
}
