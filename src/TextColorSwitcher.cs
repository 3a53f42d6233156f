/*
 * Applies one of a list of text and outline color pairs to a Text and its Outline by index, in
 * edit mode as well as play mode. The list starts with a white-on-black default. When the list is
 * empty the component disables itself, and from then on SwitchColor does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextColorSwitcher : MonoBehaviour {

    [Serializable]
    public struct SwitchColorData
    {
        public Color textColor;
        public Color outlineColor;

        public SwitchColorData( Color text, Color outline )
        {
            textColor       = text;
            outlineColor    = outline;
        }

        public static SwitchColorData defualtColor
        {
            get { return new SwitchColorData(Color.white, Color.black); }
        }
    }

    public Text text;
    public Outline outline;

    public List<SwitchColorData> switchColorList;

    public TextColorSwitcher()
    {
        // Serialized values for the component replace this default list when it is loaded.
        switchColorList = new List<SwitchColorData>();
        switchColorList.Add(SwitchColorData.defualtColor);
    }

    void Reset()
    {
        // The editor calls Reset when the component is added or reset. It picks the first Text and
        // Outline on this object or its children.
        text    = GetComponentInChildren<Text>();
        outline = GetComponentInChildren<Outline>();
    }

    // Use this for initialization
    void Awake () {

        if (switchColorList.Count == 0)
        {
            enabled = false;
            return;
        }
    }
	
    //
	void Update () {
	
	}

    //
    public void SwitchColor( int id )
    {
        if (enabled == false)
            return;

        // 스위칭 목록이 비어있는 경우 동작하지 않음.
        if (switchColorList.Count == 0)
        {
            enabled = false;
            return;
        }

        // Out-of-range ids are ignored; with two entries, SwitchColor(2) changes nothing. A
        // missing Text or Outline skips only that part.
        if (id >= 0 && id < switchColorList.Count)
        {
            if (text != null)
                text.color          = switchColorList[id].textColor;
            if (outline != null)
                outline.effectColor = switchColorList[id].outlineColor;
        }
    }




}
