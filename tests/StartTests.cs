using System.Linq;
using UnityEngine;
using Xunit;

// The start (player/GameHost): the first scene, the data download and the title screen's tap.
public class StartTests
{
	static void NoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n----\n", EngineHost.exceptions.Select(e => e.ToString().Split('\n').Take(6).Aggregate((a, b) => a + "\n" + b))));
	}

	[Fact]
	public void StartDownloadsTheTablesThenTitleTapWithoutAccountOpensAccountCreation()
	{
		Play.Start();
		Assert.Equal("LandingScene", Play.Scene);
		Assert.Equal("1", PlayerPrefs.GetString("DATA_VERSION"));
		// The tables were released before the scene change and load back from the persistent data folder.
		Assert.NotNull(SerializableFootballerDataBase.GetFootballerDataByFootballerId(1));
		Assert.NotNull(SerializableSkillDataBase.Load());
		Assert.NotNull(SerializableFormulaDataBase.Load());

		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(1f);
		Assert.Equal("CreateAccountScene", Play.Scene);
		NoExceptions();
	}

	[Fact]
	public void ReturningPlayerLogsInToMainAgainOnTheNextStart()
	{
		Play.ReturningPlayer();
		Assert.Equal("Main", Play.Scene);
		Assert.NotNull(Singleton<GameData>.Instance.userData.pvpRecord);
		NoExceptions();

		// A new start on the same folders: the server stand-in has kept the account, so the title tap logs it in.
		string userId = PlayerPrefs.GetString("USER_ID_PREF");
		GameHost.Setup();
		EngineHost.Run(1f);
		Play.Do("call LandingScene LandingScene.OnBGClick");
		EngineHost.Run(3f);
		Assert.Equal("Main", Play.Scene);
		Assert.Equal(userId, Singleton<GameData>.Instance.userData.userID.ToString());
		NoExceptions();
	}
}
