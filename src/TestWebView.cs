/*
 * Opens a WebView found by name and loads a page by POST with a set of form fields, then makes the
 * view visible; a button handler opens the news popup.
 */
using UnityEngine;

public class TestWebView : MonoBehaviour
{
	void  Start ()
	{
		WebView webView = GameObject.Find("WebView").GetComponent<WebView>();
		System.Collections.Generic.Dictionary<string, string> postBody = new System.Collections.Generic.Dictionary<string, string>();
		postBody["AppId"] = "YOUR_APP_ID";
		postBody["GameID"] = "161";
		postBody["UserID"] = "1";
		postBody["ServerID"] = "1";
		postBody["SystemType"] = "2";
		postBody["Sign"] = "YOUR_SIGN";
		// The dictionary is sent as the POST body fields of the request.
		webView.LoadPostURL("http://mapitest.payment-host.example/dpay/showNotify", postBody);
		webView.visibility = true;
	}
	
	// Update is called once per frame
	void  Update ()
	{
		
	}

	/// <summary>
	/// Opens the news popup, passing null as its argument.
	/// </summary>
	public void OnBtnClicked()
	{
		Singleton<PopupManager>.Instance.ShowPopupNews(null);
	}
}
