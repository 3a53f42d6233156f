using SimpleJSON;

/// <summary>
/// Root of the game's data records: an id, read from "id". Subclasses that keep their id under
/// another key overwrite it after this constructor.
/// </summary>
[System.Serializable]
public class BaseData
{
	public int id;

	public BaseData()
	{
	}

	public BaseData(JSONNode jsonNode)
	{
		if (!object.ReferenceEquals(jsonNode, null))
		{
			id = jsonNode["id"].AsInt;
		}
	}

	/// <summary>
	/// A new JSON object holding the id; subclasses add their own keys to it.
	/// </summary>
	public virtual JSONNode GetJSONNode()
	{
		JSONNode jsonNode = JSON.Parse("{}");
		jsonNode["id"].AsInt = id;
		return jsonNode;
	}
}
