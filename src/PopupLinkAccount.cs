using UnityEngine;
using System;

/// <summary>
/// Account link offer opened from a page; resultCallback receives the popup, a result code and
/// a text.
/// </summary>
public class PopupLinkAccount : Popup
{
	public string currPageName = string.Empty;
	public Action<Popup, int, string> resultCallback;

}
