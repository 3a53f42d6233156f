/*
 * Shows a block of story text in a scrolling area. Callers set the text through UpdateContent
 * after Awake has found the text field. The other overrides only forward to Popup.
 */
using UnityEngine.UI;

/// <summary>
/// 故事視窗
/// </summary>
public class PopupStory : Popup
{
    /// <summary>
    /// 內容文字
    /// </summary>
    private Text _textStory;

    protected override void Awake()
    {
        base.Awake();

        _textStory = transform.Find("AnimationContent/ScrollRect/TextStory").GetComponent<Text>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
    }

    /// <summary>
    /// 更新顯示內容
    /// </summary>
    /// <param name="content">內容文字</param>
    public void UpdateContent(string content)
    {
        // Replaces the whole text each time. Nothing is appended.
        _textStory.text = content;
    }
}
