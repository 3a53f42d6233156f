using SimpleJSON;

/// <summary>
/// One reward line as the server writes it: "i" the footballer or item id, "t" the kind, "a" the
/// amount.
/// </summary>
public class RewardData : IconData
{
	/// <summary>
	/// The server's "t" values.
	/// </summary>
	public enum RewardType
	{
		kFootballer = 1,
		kItem = 2,
		// The footballer reward under the name the reward images use.
		kCharacter = kFootballer,
	}

	public RewardType type;
	public int amount;

	public RewardData(JSONNode jsonNode)
		: base(jsonNode)
	{
		id = jsonNode["i"].AsInt;
		type = (RewardType)jsonNode["t"].AsInt;
		amount = jsonNode["a"].AsInt;
	}

	protected override string GetSpriteName()
	{
		if (type == RewardType.kFootballer)
		{
			return "char_" + id.ToString("0000");
		}
		return "item_" + id.ToString("0000");
	}
}
