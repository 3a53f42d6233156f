/*
 * Hides a scrollbar's GameObject when its handle size shows the content nearly fits the view, and
 * shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class ScrollbarAutoVisible : MonoBehaviour
{
    Scrollbar scrollBar;

    //
    void Awake()
    {
        scrollBar = GetComponent<Scrollbar>();

    }

    // Use this for initialization
    void Start () {

    }
	
    //
    void Update () {

    }

    //
    void CheckDisable()
    {
        // A size from 0.99 to 1 means at least 99% of the content is visible. For example, 0.995
        // hides the bar and 0.8 shows it.
        if (scrollBar.size >= 0.99f && scrollBar.size <= 1f)
        {
            scrollBar.gameObject.SetActive(false);
        }
        else
        {
            scrollBar.gameObject.SetActive(true);
        }
    }
}
