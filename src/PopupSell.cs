/*
 * Builds a grid of icons for the footballers about to be sold, each with a level label. Assigning
 * sellList fills the GridLayout that Awake caches, so it must happen after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSell : Popup
{
    private List<FootballerData> _sellList;
    private RectTransform _rtGridLayout;

    public List<FootballerData> sellList
    {
        set
        {
            _sellList = value;
            UpdateContent();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _rtGridLayout = transform.Find("AnimationContent/GridLayout").GetComponent<RectTransform>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void UpdateContent()
    {
        // Icons are only added, never removed, so assigning a list twice leaves both sets in the
        // grid. A null list throws here.
        foreach (FootballerData i in _sellList)
        {
            // icon
            GameObject icon = new GameObject();
            Image iconImage = icon.AddComponent<Image>();
            iconImage.sprite = i.GetSprite(false);
            // Passing false keeps the icon's local values, so the grid layout can position it.
            icon.GetComponent<RectTransform>().SetParent(_rtGridLayout, false);

            // lv
            GameObject icon_lv = Instantiate(Resources.Load<GameObject>("Prefab/Common/IconTextLv"));
            icon_lv.GetComponent<RectTransform>().SetParent(icon.GetComponent<RectTransform>(), false);

            Text icon_lv_text = icon_lv.GetComponent<Text>();
            // A footballer at max level shows "Lv. MAX" in yellow-orange (1, 0.82, 0); otherwise
            // level 7 shows "Lv. 7" in the prefab's own color.
            if (i.max_level == i.level)
            {
                icon_lv_text.text = "Lv. MAX";
                icon_lv_text.color = new Color(1f, 0.8235294f, 0f);
            }
            else
            {
                icon_lv_text.text = "Lv. " + i.level;
            }
        }
    }
}
