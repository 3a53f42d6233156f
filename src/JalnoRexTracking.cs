/*
 * Tracking helper held as a singleton. WaitForRequest waits for a web request and, only in debug
 * builds, logs either the response body with line breaks stripped or the error. GetBaseParam
 * assembles common identifying fields: user, game, device, platform code and app version.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class JalnoRexTracking : Singleton<JalnoRexTracking>
{
	public static string JALNOREX_TRACKING_PATH = "http://tracking.example/tracking";

	public void SendLoginEvent()
	{
	}

	public void SendFinishTutorial()
	{
	}

	public void SendPurchaseIapSuccess(string packageId) {
	}

	protected IEnumerator WaitForRequest(WWW www) {
		yield return www;
		if (www.error == null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("JalnoRexTracking RequestSuccess text.Length: " + www.text.Length + "  test: " + www.text);
				
				string str = www.text;
				str = str.Replace("\n", string.Empty);
				str = str.Replace("\r", string.Empty);
				Debug.Log("JalnoRexTracking RequestSuccess msg: " + str);
			}
		}
		else
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("JalnoRexTracking RequestFail: " + www.error);
			}
		}
	}

	private Dictionary<string, string> GetBaseParam
	{
		get {
			// The user id falls back to "-1" when none is saved. When the API base path contains
			// "devel", "(devel)" is appended, so id 42 becomes "42(devel)".
			string userId = PlayerPrefs.GetString("USER_ID_PREF", "-1");
			if (Request.API_BASE_PATH.Contains("devel"))
			{
				userId += "(devel)";
			}
			
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("userid", userId);
			param.Add("gameid", "YOUR_GAME_ID");
			param.Add("devicename", SystemInfo.deviceModel);
			param.Add("platform", GetAPIPlatformFromUnityPlatform().ToString());
			param.Add("imei", SystemInfo.deviceUniqueIdentifier);
			param.Add("version", Util.GetAppVersion());
			return param;
		}
	}

	// 각 게임마다 플렛폼 코드가 틀리기 때문에 별도의 처리가 필요하다
	private int GetAPIPlatformFromUnityPlatform() {
		// Returns 1 on Android, 2 on iPhone and -1 on every other platform, including the editor.
		if (Application.platform == RuntimePlatform.Android) {
			return 1;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return 2;
		}
		
		return -1;
	}
}
