using UnityEngine.UI;

/// <summary>
/// The daily login reward that this day's first login claimed (GameData.dailyLoginData.claimedData): the
/// day and the reward. Any button closes it.
/// </summary>
public class PopupLoginReward : Popup
{
	protected override void Awake()
	{
		base.Awake();

		DailyLoginData dailyLoginData = Singleton<GameData>.Instance.dailyLoginData;
		transform.Find("AnimationContent/TextDay").GetComponent<Text>().text = dailyLoginData.progress.ToString();
		transform.Find("AnimationContent/ImageIcon").GetComponent<Image>().sprite = ((IconData)dailyLoginData.claimedData.data).GetSprite();
		transform.Find("AnimationContent/TextAmount").GetComponent<Text>().text = "x" + dailyLoginData.claimedData.amount;
		// Shown once: MainScene shows this popup on each start while a claim is held.
		dailyLoginData.claimedData = null;
	}
}
