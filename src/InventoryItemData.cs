using SimpleJSON;

/// <summary>
/// Something the player owns one copy of: an instance id from the server, a rarity and a kind.
/// </summary>
[System.Serializable]
public class InventoryItemData : IconData
{
	[System.Serializable]
	public enum DataType
	{
		Footballer,
		Expitem,
		EvoItem,
		Parts,
		Equpement,
		none
	}

	private int _instanceID;

	public int rarity;

	public DataType itemType;

	public int instanceID
	{
		get { return _instanceID; }
		set { _instanceID = value; }
	}

	public InventoryItemData()
		: base()
	{
	}

	public InventoryItemData(JSONNode jsonNode)
		: base(jsonNode)
	{
		instanceID = jsonNode["instance_id"].AsInt;
	}
}
