using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Request.CallAPI against the game-server stand-in: the session, and how each kind of error_code is routed.
public class RequestTests
{
	static JSONNode Call(string url, Dictionary<string, string> parameters)
	{
		JSONNode reply = null;
		Singleton<Request>.Instance.CallAPI(url, parameters, delegate(JSONNode node) { reply = node; });
		EngineHost.Run(0.5f);
		return reply;
	}

	[Fact]
	public void NewAccountLoginCreateAndSecondLoginLandInGameData()
	{
		Play.Start();
		Assert.Equal(-1, Call(Request.API_USER_LOGIN, null)["error_code"].AsInt);

		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", "Keeper" }, { "emblem_id", "3" }, { "shirt_id", "2" }, { "shirt_color", "4" }, { "language", "English" } };
		JSONNode created = Call(Request.API_USER_CREATE, form);
		Assert.Equal(0, created["error_code"].AsInt);
		Assert.Equal("Keeper", Singleton<GameData>.Instance.userData.name);
		// As the confirm page does; the password is kept from the reply's user.pwd.
		PlayerPrefs.SetString("USER_ID_PREF", created["data"]["user"]["user_id"]);

		Singleton<GameData>.Instance.userData = null;
		Assert.Equal(0, Call(Request.API_USER_LOGIN, null)["error_code"].AsInt);
		Assert.Equal("Keeper", Singleton<GameData>.Instance.userData.name);
		Assert.Equal(3, Singleton<GameData>.Instance.userData.teamIconData.id);
	}

	[Fact]
	public void PositiveCodeShowsRetryPopupAndSkipsCallbackNegativeCodeReachesCallback()
	{
		Play.ReturningPlayer();
		// An address the server does not know answers a positive code: a popup, and the callback is not called.
		Assert.Null(Call(Request.API_BASE_PATH + "no/such/path", null));
		Assert.Contains("LbRequestError", GameHost.Show());

		// A game refusal (searching for oneself) reaches the callback.
		string self = PlayerPrefs.GetString("USER_ID_PREF");
		Assert.Equal((int)Request.RequestError.ERROR_FRIEND_SELF, Call(Request.API_FRIEND_SEARCH, new Dictionary<string, string> { { "friend_user_id", self } })["error_code"].AsInt);
	}

	[Fact]
	public void SessionRejectedWipesPrefsAndReturnsToTitle()
	{
		Play.ReturningPlayer();
		PlayerPrefs.SetString("USER_PW_PREF", "moved-to-another-device");
		Assert.Null(Call(Request.API_USER_LOGIN, null));
		Play.Do("call " + PopupPath() + " Popup.OnButtonClick " + PopupPath() + "/ButtonConfirm");
		EngineHost.Run(1f);
		Assert.Equal("LandingScene", Play.Scene);
		Assert.False(PlayerPrefs.HasKey("USER_ID_PREF"));
	}

	static string PopupPath()
	{
		return "Canvas/PopupConfirm(Clone)";
	}
}
