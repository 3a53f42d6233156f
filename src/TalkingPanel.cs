/*
 * Reveals dialogue text one character at a time on a UI Text. It runs on unscaled time, so typing
 * goes on while Time.timeScale is zero. InputText loads a string and picks one of three portraits.
 * Update then calls UpdateText about every 1/30 second of real time, which adds one character to
 * the visible length and uses CheckForRichText to jump past any rich-text tags at that point. Tags
 * opened but not yet closed are kept in richTextElementList, and their closing tags are added to
 * each visible prefix so the partial markup stays balanced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalkingPanel : MonoBehaviour
{
    /// <summary>
    /// Kinds of rich-text tag that CheckForRichText tracks; each maps to the closing tag UpdateText
    /// appends.
    /// </summary>
    public enum RichTextType
    {
        TextBold,
        TextItalic,
        TextSize,
        TextColor,
    }

    /// <summary>
    /// Real time gathered since the last typing tick; it is set back to zero, not reduced, when a
    /// tick fires, so any time past duration is dropped.
    /// </summary>
    private float _timePassed;
    private Text _text;
    private Image _imageArrow;
    /// <summary>
    /// True from InputText until the tick after the full string is shown; callers read it to wait
    /// for typing to finish.
    /// </summary>
    private bool _isUpdateText;public bool isUpdateText{get{return _isUpdateText;}}
    /// <summary>
    /// Number of characters of _stringText currently shown, tags included; CheckForRichText leaves
    /// it just past any tags at that point.
    /// </summary>
    private int lenght;
    private string _stringText;
    private Image _imageGirl1, _imageGirl2, _imageGirl3;
    /// <summary>
    /// Time between typing ticks in unscaled seconds, about 1/30 s.
    /// </summary>
    float duration = 0.033333335f;
    /// <summary>
    /// Tags open at the current position, in the order they were opened; the last entry is the
    /// innermost and is closed first.
    /// </summary>
    public List<RichTextType> richTextElementList = new List<RichTextType>();

    void Awake()
    {
        // Children are found by name, so the object must have Text, ImageArrow and GirlImage1 to
        // GirlImage3 as children; if one is missing, Find returns null and calling GetComponent on
        // it throws.
        _text = transform.Find("Text").GetComponent<Text>();
        _imageArrow = transform.Find("ImageArrow").GetComponent<Image>();
        _imageGirl1 = transform.Find("GirlImage1").GetComponent<Image>();
        _imageGirl2 = transform.Find("GirlImage2").GetComponent<Image>();
        _imageGirl3 = transform.Find("GirlImage3").GetComponent<Image>();

        // Only the first portrait is visible until InputText picks another.
        _imageGirl2.gameObject.SetActive(false);
        _imageGirl3.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        // The arrow moves from a local y of -60 back to its placed y every half second, looping
        // forever; SetUpdate(true) keeps it moving when the game is paused.
        _imageArrow.transform.DOLocalMoveY(-60f, 0.5f, false).From().SetUpdate(true).SetLoops(-1);
    }
    // Update is called once per frame
    void Update()
    {
        // A tick fires on the first frame after the gathered time reaches duration.
        if (_timePassed < duration)
        {
            _timePassed += Time.unscaledDeltaTime;
        }
        else
        {
            _timePassed = 0;
            UpdateText();
        }
    }

    void UpdateText()
    {
        
        if (_isUpdateText)
        {
            // Each tick reveals one more character, then CheckForRichText skips any tags that
            // start right after it, so a tag is never shown half typed and costs no tick. For
            // "<b>Hi</b>", InputText leaves lenght at 3, the first tick shows "<b>H</b>", and the
            // second moves to 5, skips "</b>" to reach 9 and ends.
            lenght += 1;
            CheckForRichText();
            // The value is clamped because the step can pass the end: with an empty string lenght
            // goes to 1 and is set back to 0. The tag list is cleared because the full string
            // already holds its own closing tags.
            if (lenght >= _stringText.Length)
            {
                lenght = _stringText.Length;
                _isUpdateText = false;
                richTextElementList.Clear();

                _imageArrow.gameObject.SetActive(true);
            }
            _text.text = _stringText.Substring(0,lenght);
            // Closing tags are added innermost first, walking the list backwards, so nested markup
            // in the prefix stays well formed.
            for (int i = richTextElementList.Count - 1; i >= 0; --i)
            {
                switch (richTextElementList[i])
                {
                    case RichTextType.TextBold:
                        _text.text += "</b>";
                        break;
                    case RichTextType.TextItalic:
                        _text.text += "</i>";
                        break;
                    case RichTextType.TextSize:
                        _text.text += "</size>";
                        break;
                    case RichTextType.TextColor:
                        _text.text += "</color>";
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Starts typing a new line. An imageIndex of 2 or 3 shows that portrait, and any other value
    /// shows the first. Leading tags are skipped at once, so the first tick shows a real character.
    /// </summary>
    public void InputText(string text, int imageIndex = 1)
    {
        _stringText = text;
        lenght = 0;
        _isUpdateText = true;
        // A new list replaces the old one, dropping tags left open by a previous line.
        richTextElementList = new List<RichTextType>();
        CheckForRichText();
        // The arrow stays hidden until UpdateText reaches the end.
        _imageArrow.gameObject.SetActive(false);
        
        switch (imageIndex)
        {
            case 1:
                _imageGirl1.gameObject.SetActive(true);
                _imageGirl2.gameObject.SetActive(false);
                _imageGirl3.gameObject.SetActive(false);
                break;
            case 2:
                _imageGirl1.gameObject.SetActive(false);
                _imageGirl2.gameObject.SetActive(true);
                _imageGirl3.gameObject.SetActive(false);
                break;
            case 3:
                _imageGirl1.gameObject.SetActive(false);
                _imageGirl2.gameObject.SetActive(false);
                _imageGirl3.gameObject.SetActive(true);
                break;
            default:
                _imageGirl1.gameObject.SetActive(true);
                _imageGirl2.gameObject.SetActive(false);
                _imageGirl3.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Shows the whole string at once. isUpdateText stays true until the next tick, when UpdateText
    /// finds lenght at the end, clears the flag and shows the arrow.
    /// </summary>
    public void SkipText()
    {
        richTextElementList.Clear();
        _text.text = _stringText;
        lenght = _stringText.Length;
    }

    /// <summary>
    /// Moves lenght past every tag that starts at it, repeating until none matches, so runs like
    /// "&lt;b&gt;&lt;i&gt;" are skipped together. An opening tag pushes its type, a closing tag
    /// removes the latest entry of the same type, and a closing tag with no match is just skipped.
    /// </summary>
    void CheckForRichText()
    {
        if (lenght < _stringText.Length)
        {
            bool flag = true;
            while (flag)
            {
                flag = false;
                if (_stringText.Substring(lenght).StartsWith("<b>"))
                {
                    richTextElementList.Add(RichTextType.TextBold);
                    lenght += 3;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("</b>"))
                {
                    for (int i = richTextElementList.Count - 1; i >= 0; --i)
                    {
                        if (richTextElementList[i] == RichTextType.TextBold)
                        {
                            richTextElementList.RemoveAt(i);
                            break;
                        }
                    }
                    lenght += 4;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("<i>"))
                {
                    richTextElementList.Add(RichTextType.TextItalic);
                    lenght += 3;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("</i>"))
                {
                    for (int i = richTextElementList.Count - 1; i >= 0; --i)
                    {
                        if (richTextElementList[i] == RichTextType.TextItalic)
                        {
                            richTextElementList.RemoveAt(i);
                            break;
                        }
                    }
                    lenght += 4;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("<size="))
                {
                    // The scan for '>' starts at index 5 of the remaining text, and lenght moves
                    // to just past it. For "<size=40>" the '>' is at index 8, so lenght grows by
                    // 9.
                    int currentIndex = 5;
                    for (int i = currentIndex; i < _stringText.Substring(lenght).Length; ++i)
                    {
                        if (_stringText.Substring(lenght)[i] == '>')
                        {
                            currentIndex = i;
                            break;
                        }
                    }
                    richTextElementList.Add(RichTextType.TextSize);
                    lenght += currentIndex + 1;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("</size>"))
                {
                    for (int i = richTextElementList.Count - 1; i >= 0; --i)
                    {
                        if (richTextElementList[i] == RichTextType.TextSize)
                        {
                            richTextElementList.RemoveAt(i);
                            break;
                        }
                    }
                    lenght += 7;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("<color="))
                {
                    // Same scan for color tags. For "<color=red>" the '>' is at index 10, so
                    // lenght grows by 11.
                    int currentIndex = 5;
                    for (int i = currentIndex; i < _stringText.Substring(lenght).Length; ++i)
                    {
                        if (_stringText.Substring(lenght)[i] == '>')
                        {
                            currentIndex = i;
                            break;
                        }
                    }
                    richTextElementList.Add(RichTextType.TextColor);
                    lenght += currentIndex + 1;
                    flag = true;
                }
                else if (_stringText.Substring(lenght).StartsWith("</color>"))
                {
                    for (int i = richTextElementList.Count - 1; i >= 0; --i)
                    {
                        if (richTextElementList[i] == RichTextType.TextColor)
                        {
                            richTextElementList.RemoveAt(i);
                            break;
                        }
                    }
                    lenght += 8;
                    flag = true;
                }
            }
        }
    }
}
