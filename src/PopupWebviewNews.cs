/*
 * Shows a news popup made of a language-specific banner image and a scrolling list of news items
 * built from the game data. Each item can open its URL in the inherited web view. While a page is
 * loaded, the list's scroll area is hidden. The Yes button first closes a visible web view and
 * only falls through to the base popup handling when no page is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWebviewNews : PopupWebview
{
    public Sprite newsInfo_en;
    public Sprite newsInfo_zh;
    public Sprite newsInfo_viet;

    Image   _imageNewsInfo;
    RawImage _rawImage;

    RectTransform   _rtVerticalLayout;
    
    //
    protected override void Awake()
    {
        base.Awake();

        // These child paths must exist in the prefab, or Awake throws. UpdateContent relies on
        // both references from Start onward.
        _imageNewsInfo  = transform.Find("AnimationContent/Image").GetComponent<Image>();
        _rtVerticalLayout = transform.Find("AnimationContent/Content/ScrollRect/VerticalLayout") as RectTransform;
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();

        UpdateContent();
    }
	
    //
    protected override void Update ()
    {
        base.Update();
    }

    public override void OnButtonClick(Button button)
    {
        switch (button.name)
        {
            case "ButtonYes":
                {
                    // When a page is visible, Yes only closes it and returns to the news list
                    // instead of acting on the popup.
                    if (_webView.visibility == true)
                        CloseWebView();
                    else
                    {
                        base.OnButtonClick(button);
                    }

                    break;
                }
            default:
                {
                    base.OnButtonClick(button);
                    break;
                }
        }
    }

    //
    void UpdateContent()
    {
        // Vietnamese and Chinese get their own banner; every other language falls back to the
        // English sprite.
        if ( K_Localization.language == "Vietnam" )
        {
            _imageNewsInfo.sprite   = newsInfo_viet;
        }
        else if (K_Localization.language == "Chinese")
        {
            _imageNewsInfo.sprite   = newsInfo_zh;
        }
        else
        {
            _imageNewsInfo.sprite   = newsInfo_en;
        }

        // clear
        foreach (Transform toDelete in _rtVerticalLayout)
            GameObject.Destroy(toDelete.gameObject);

        //
        GameObject prefabItem = Resources.Load("Prefab/Popup/NewsItem") as GameObject;

        // data
        foreach (NewsData data in Singleton<GameData>.Instance.newsDataList)
        {
            // Destroy only takes effect at the end of the frame, so the old rows removed above
            // still sit beside these new rows until then.
            GameObject obj      = GameObject.Instantiate(prefabItem);
            RectTransform rt    = obj.transform as RectTransform;
            NewsItem item       = obj.GetComponent<NewsItem>();

            // Passing worldPositionStays false keeps the prefab's local layout values, so the
            // vertical layout can place the row.
            rt.SetParent(_rtVerticalLayout, false);

            // Each row reports clicks back through this callback and carries its own NewsData.
            item.btnClickCallback   = OnNewsItemClick;
            item.newsData           = data;
        }
    }

    //
    void OnNewsItemClick( NewsItem newsItem )
    {
        // An item with an empty direct URL loads nothing when clicked.
        if (newsItem.newsData.directUrl == string.Empty)
            return;

        _webView.LoadURL(newsItem.newsData.directUrl);
    }

    protected override void OnOpenWebViewLoadComplete(WebView _webView)
    {
        base.OnOpenWebViewLoadComplete(_webView);
        // Hides the ScrollRect object, the parent of the layout, so the list does not cover the
        // loaded page. CloseWebView shows it again.
        _rtVerticalLayout.parent.gameObject.SetActive(false);
    }
    protected void CloseWebView()
    {
        base.CloseWebView();

        _rtVerticalLayout.parent.gameObject.SetActive(true);
    }

    void WebViewCallback( string msg )
    {
    }
}
