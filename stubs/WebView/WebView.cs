// Stand-in for the WebView plug-in component (global class WebView): plain. It renders nothing; it records the
// address (and form) it is asked to load and reports the load as complete on the next frame
// (onLoadCompleteCallback(this)), unless it was destroyed in between.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebView : MonoBehaviour
{
	/// <summary>Called with this view when a load completes.</summary>
	public Action<WebView> onLoadCompleteCallback;

	/// <summary>Messages from the page (none are ever sent here).</summary>
	public Action<string> callback;

	/// <summary>The last address asked for (LoadURL or LoadPostURL).</summary>
	public string url;

	/// <summary>The form of the last LoadPostURL, or null after a LoadURL.</summary>
	public Dictionary<string, string> postData;

	public bool visibility { get; set; }

	public void LoadURL(string url)
	{
		this.url = url;
		postData = null;
		CompleteNextFrame();
	}

	public void LoadPostURL(string url, Dictionary<string, string> postData)
	{
		this.url = url;
		this.postData = postData == null ? null : new Dictionary<string, string>(postData);
		CompleteNextFrame();
	}

	void CompleteNextFrame()
	{
		Action once = null;
		Action dropped = null;
		once = () =>
		{
			EngineHost.onFrame -= once;
			EngineHost.onReset -= dropped;
			if (this == null)
				return;
			if (onLoadCompleteCallback != null)
				onLoadCompleteCallback(this);
		};
		dropped = () =>
		{
			EngineHost.onFrame -= once;
			EngineHost.onReset -= dropped;
		};
		EngineHost.onFrame += once;
		EngineHost.onReset += dropped;
	}
}
