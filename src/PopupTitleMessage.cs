/*
 * Base popup with a title and a message. Awake looks for an optional TextTitle and an optional
 * TextMessage under AnimationContent. The write-only title and message properties set their text
 * and hide the field when the new text is empty. If a field is missing, its setter does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 標題+訊息視窗
/// </summary>
public class PopupTitleMessage : Popup
{
    #region Parameter
    /// <summary>
    /// 標題欄位
    /// </summary>
    protected Text _textTitle;

    /// <summary>
    /// 訊息欄位
    /// </summary>
    protected Text _textMessage;

    /// <summary>
    /// 標題文字
    /// </summary>
    public string title
    {
        // Set this after Awake. Before Awake, _textTitle is still null and the value is dropped.
        set
        {
            if (_textTitle != null)
            {
                _textTitle.text = value;

                // Setting "" hides the title object. This setter never shows it again.
                if (this._textTitle.text.Length <= 0)
                {
                    _textTitle.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 訊息文字
    /// </summary>
    public string message
    {
        set
        {
            if (_textMessage != null)
            {
                _textMessage.text = value;

                // Works like the title: empty text hides the message object, and nothing here
                // makes it visible again.
                if (_textMessage.text.Length <= 0)
                {
                    _textMessage.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Either child may be absent, so each lookup is checked and the field stays null when its
        // child is missing.
        var textTitle = transform.Find("AnimationContent/TextTitle");
        if (textTitle != null)
        {
            _textTitle = textTitle.GetComponent<Text>();
        }

        var textMessage = transform.Find("AnimationContent/TextMessage");
        if (textMessage != null)
        {
            _textMessage = textMessage.GetComponent<Text>();
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
}
