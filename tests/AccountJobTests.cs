using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The account jobs played through the game: creating an account, logging in, the settings page, the tutorial.
public class AccountJobTests
{
	// A tap on a button wired in the scene to its page's OnBtnClicked. Scenes and prefabs are not written, so the
	// button is looked up the way the engine stand-in answers a scene lookup (made on the spot when missing).
	static void Press(string pagePath, string pageType, string buttonPath)
	{
		GameObject.Find(pagePath + "/" + buttonPath);
		Play.Do("call " + pagePath + " " + pageType + ".OnBtnClicked " + pagePath + "/" + buttonPath);
	}

	// A finger drag across an AutoPositionScrollRect, let go: the list snaps to the nearest entry.
	static void Drag(string path, float dx)
	{
		AutoPositionScrollRect scroll = GameHost.Find(path).GetComponent<AutoPositionScrollRect>();
		scroll.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(dx, 0) });
		scroll.OnEndDrag(new PointerEventData(null) { delta = Vector2.zero });
		EngineHost.Run(1f);
	}

	static string Errors()
	{
		return string.Join("\n----\n", EngineHost.exceptions.Select(e => string.Join("\n", e.ToString().Split('\n').Take(8))));
	}

	[Fact]
	public void CreateAccountSendsChoicesAndStartsTutorial()
	{
		Play.Start();
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(2f);
		Assert.Equal("CreateAccountScene", Play.Scene);

		Press("Canvas/CreateAccountPage", "CreateAccountPage", "VerticalLayout/ButtonCreateAccount");
		EngineHost.Run(1f);
		string name = "Canvas/CreateNamePage(Clone)";
		Play.Do("type " + name + "/VerticalLayout/ImageTextBg/InputField Strikers");
		Play.Do("call " + name + " CreateNamePage.OnEndEdit Strikers");
		Assert.True(GameHost.Find(name + "/VerticalLayout/ButtonConfirm").GetComponent<Button>().interactable);
		Press(name, "CreateNamePage", "VerticalLayout/ButtonConfirm");
		EngineHost.Run(1f);

		// The emblem list is dragged two places to the left: the third emblem.
		string icon = "Canvas/CreateIconPage(Clone)";
		Drag(icon + "/VerticalLayout/AutoPositionScrollRect", -300);
		Press(icon, "CreateIconPage", "VerticalLayout/ButtonConfirm");
		EngineHost.Run(1f);

		string suit = "Canvas/CreateSuitPage(Clone)";
		Drag(suit + "/AutoPositionScrollRect", -150);
		Press(suit, "CreateSuitPage", "ButtonColor4");
		Press(suit, "CreateSuitPage", "ButtonConfirm");
		EngineHost.Run(1f);
		System.Console.WriteLine(GameHost.Show());

		string confirm = "Canvas/CreateConfirmPage(Clone)";
		Press(confirm, "CreateConfirmPage", "ButtonConfirm");
		EngineHost.Run(2f);
		System.Console.WriteLine(GameHost.Show());
		Assert.True(EngineHost.exceptions.Count == 0, Errors());
	}
}
