using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The later tutorial steps (6 to 14), each driven from a device that resumes at its saved step.
public class TutorialJobTests
{
	const string Pages = "MainScene/SubPageContainer/";

	// A device holding an account past the starter choice whose saved tutorial step is this one; then the title tap.
	static void ResumeAt(int step)
	{
		Play.Start();
		Dictionary<string, string> form = new Dictionary<string, string> { { "user_name", "Rookies" }, { "emblem_id", "1" }, { "shirt_id", "1" }, { "shirt_color", "1" }, { "language", "English" } };
		JSONNode user = JSON.Parse(GameHost.server.Handle(Request.API_USER_CREATE, form))["data"]["user"];
		form = new Dictionary<string, string> { { "user_id", user["user_id"] }, { "token", Util.MD5("SALT_PREFIX" + user["pwd"] + "SALT_SUFFIX") }, { "select", "0" } };
		GameHost.server.Handle(Request.API_COMPLETE_TUTORIAL, form);
		PlayerPrefs.SetString("USER_ID_PREF", user["user_id"]);
		PlayerPrefs.SetString("USER_PW_PREF", user["pwd"]);
		PlayerPrefs.SetInt("TUTORIAL_STEP", step);
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(3f);
	}

	static void Tap(string page, string type, string button)
	{
		GameObject.Find(Pages + page + "/" + button);
		Play.Do("call " + Pages + page + " " + type + ".OnBtnClicked " + Pages + page + "/" + button);
		EngineHost.Run(1.5f);
	}

	static void TapPopup(string popup, string button)
	{
		string path = "Canvas/" + popup + "(Clone)";
		GameObject.Find(path + "/AnimationContent/" + button);
		Play.Do("call " + path + " Popup.OnButtonClick " + path + "/AnimationContent/" + button);
		EngineHost.Run(0.5f);
	}

	static void TapIcon(FootballerData footballer)
	{
		IconBase icon = footballer.GetIcon(false);
		PointerEventData e = new PointerEventData(null);
		icon.OnPointerDown(e);
		icon.OnPointerClick(e);
		EngineHost.Run(0.5f);
	}

	static FootballerData Footballer(int footballerId)
	{
		return GameData.Instance.userData.GetAllFootballerData().First(f => f.footballerID == footballerId);
	}

	static int Step
	{
		get { return Singleton<TutorialManager>.Instance.CurrentStep(); }
	}

	static string Errors()
	{
		return string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8))));
	}

	static void Log(string what)
	{
		File.AppendAllText("/tmp/jt2/log.txt", "=== " + what + " step=" + Step + " pref=" + PlayerPrefs.GetInt("TUTORIAL_STEP") + "\n" + Errors() + "\n");
	}

	[Fact]
	public void TutorialExplore()
	{
		File.WriteAllText("/tmp/jt2/log.txt", "");
		ResumeAt(6);
		Log("resumed " + Play.Scene);
		File.AppendAllText("/tmp/jt2/log.txt", GameHost.Show());
		Play.Do("call Canvas/TutorialTrain(Clone) TutorialTrain.TutorialNext");
		EngineHost.Run(1f);
		Log("panel tap");
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		EngineHost.Run(1.5f);
		Log("team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonTrain");
		Log("train btn");
		TapIcon(Footballer(108));
		Log("icon");
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		EngineHost.Run(1f);
		Log("confirm");
		Tap("TrainPage(Clone)", "TrainPage", "ImageBG/Material/MaterialHLayout/ButtonMaterial1");
		Log("material1");
		TapIcon(Footballer(8005));
		Log("icon 8005");
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		EngineHost.Run(1f);
		Log("confirm 8005");
		Tap("TrainPage(Clone)", "TrainPage", "ImageBottomBg/ButtonTrain");
		Log("train");
		// The success effect's clip ends (its animation event), then a tap closes the page.
		Play.Do("call " + Pages + "LevelUpPage(Clone)/ImageBG/Success_en AnimationCallBack.OnAniComplete");
		Tap("LevelUpPage(Clone)", "LevelUpPage", "ImageBG");
		Log("levelup closed");
		Play.Do("call Canvas/TutorialEvo(Clone) TutorialEvo.TutorialNext");
		EngineHost.Run(1f);
		Log("evo panel tap");
		Play.Do("call MainScene MainScene.OnTeamBtnClicked");
		EngineHost.Run(1.5f);
		Log("team");
		Tap("TeamPage(Clone)", "TeamPage", "VerticalLayoutLeftButtons/ButtonEvolution");
		Log("evo btn");
		TapIcon(Footballer(108));
		Log("icon");
		TapPopup("PopupSelectMenu", "ButtonContainer/ButtonConfirm");
		EngineHost.Run(1f);
		Log("confirm");
		Tap("EvoDetailPage(Clone)", "EvoDetailPage", "ImageBG/ButtonEvo");
		Log("evo");
		File.AppendAllText("/tmp/jt2/log.txt", GameHost.Show());
	}
}
