using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One achievement: done once progress reaches amount, then its rewards can be claimed. Server
/// keys, as the daily missions have them: achievement_id, key_title, key_desc, amount, progress,
/// reward_data[{i, t, a}]. Title and description are keys of the achievement text table.
/// </summary>
public class AchievementData
{
	public int id;
	public string titleKey;
	public string descKey;
	public int amount;
	public int progress;
	public List<RewardData> listReward = new List<RewardData>();

	private static K_LanguageData _languageData = null;

	public static K_LanguageData languageData
	{
		get
		{
			if (_languageData == null)
			{
				_languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("AchievementLanguageData", typeof(K_LanguageData)) as K_LanguageData;
			}
			return _languageData;
		}
	}

	public AchievementData(JSONNode jsonNode)
	{
		id = jsonNode["achievement_id"].AsInt;
		titleKey = (string)jsonNode["key_title"];
		descKey = (string)jsonNode["key_desc"];
		amount = jsonNode["amount"].AsInt;
		progress = jsonNode["progress"].AsInt;
		foreach (JSONNode rewardNode in jsonNode["reward_data"].AsArray)
		{
			listReward.Add(new RewardData(rewardNode));
		}
	}
}
