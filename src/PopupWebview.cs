/*
 * Base popup that hosts a WebView. Awake finds the WebView and registers the load-complete and
 * message callbacks. The view becomes visible once a page finishes loading and is hidden by
 * CloseWebView.
 */
using UnityEngine;

public class PopupWebview : Popup
{

	protected string _url;
	protected WebView _webView;

	public PopupWebview() { }

	protected override void Awake()
	{
		base.Awake();

		_webView = transform.Find("AnimationContent/Content/WebView").GetComponent<WebView>();
		// Registered in Awake, so subclasses that load a page in Start already have the visibility
		// handler in place.
		_webView.onLoadCompleteCallback = OnOpenWebViewLoadComplete;
		_webView.callback = WebViewCallback;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
	}

	protected virtual void OnOpenWebViewLoadComplete(WebView _webView)
	{
		// The parameter hides the field of the same name, but both point to the view registered in
		// Awake.
		_webView.visibility = true;
	}
	
	protected void CloseWebView()
	{
		_webView.visibility = false;
	}

	private void WebViewCallback(string msg)
	{
	}
}
