/*
 * Parses one PvP shop entry, classifies it as a footballer or an item, and sets its display title
 * to match that classification.
 */
using SimpleJSON;

[System.Serializable]
public class PvpShopItemData : ItemData
{
	public enum PvpShopItemType
	{
		kFootballer = 1,
		kItem = 2,
	}

	public int instanceId;

	public string title;
	public int itemId;
	public int originalPrice;
	public int realPrice;
	public int amount;
	public int requireDivision;

	public FootballerData footballer;

	public bool isEvent;
	public float remainTime;

	public PvpShopItemType itemType;

	public PvpShopItemData(JSONNode jsonNode)
		:base(jsonNode)
	{
		instanceId = jsonNode["id"].AsInt;
		string itemTypeStr = jsonNode["item_type"];
		// Only the exact string "footballer" gives kFootballer; any other value, including a
		// missing one, is treated as an item.
		itemType = (itemTypeStr == "footballer") ? PvpShopItemType.kFootballer : PvpShopItemType.kItem;
		itemId = jsonNode["item_id"].AsInt;
		amount = jsonNode["amount"].AsInt;
		requireDivision = jsonNode["required_division"].AsInt;
		originalPrice = jsonNode["original_price"].AsInt;
		realPrice = jsonNode["real_price"].AsInt;
		isEvent = jsonNode["is_event"].AsBool;
		remainTime = jsonNode["remain_time"].AsFloat;

		// The footballer object is built only when the node is present.
		if (jsonNode["footballer"] != null)
		{
			footballer = new FootballerData(jsonNode["footballer"]);
		}

		// A footballer-type entry must carry a "footballer" node, because its title is read from
		// that object. Items take their name from the item id through the base class's lookup.
		title = (itemType == PvpShopItemType.kFootballer) ? footballer.name : GetName(IDToType(itemId));
	}
}
