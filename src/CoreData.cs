using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// An equipment core built from five parts. It adds fixed amounts to some of a footballer's
/// stats (keys sta, pow, sht, dri, pas, blk, spd, gk_sav, gk_pk_sav, gk_rsd, gk_pas) and is worn
/// by at most one footballer. Server keys: instance_id, core_id, name, footballer_instance_id
/// (absent, 0 or -1 when nobody wears it) and one key per stat it adds to.
/// </summary>
public class CoreData : IconData
{
	private static readonly string[] kStatKeys = { "sta", "pow", "sht", "dri", "pas", "blk", "spd", "gk_sav", "gk_pk_sav", "gk_rsd", "gk_pas" };

	public int instanceID;

	/// <summary>
	/// The instance id of the footballer wearing this core, or -1.
	/// </summary>
	public int instanceIdOfEquipedFootballer = -1;

	public string name;

	/// <summary>
	/// Each stat the core adds to, with the amount, in the order of the stat keys above.
	/// </summary>
	public Dictionary<string, int> dictCoreDeatil = new Dictionary<string, int>();

	public CoreData(JSONNode jsonNode)
		: base(jsonNode)
	{
		id = jsonNode["core_id"].AsInt;
		instanceID = jsonNode["instance_id"].AsInt;
		name = (string)jsonNode["name"];

		instanceIdOfEquipedFootballer = -1;
		if (jsonNode["footballer_instance_id"] != null && jsonNode["footballer_instance_id"].AsInt > 0)
		{
			instanceIdOfEquipedFootballer = jsonNode["footballer_instance_id"].AsInt;
		}

		foreach (string key in kStatKeys)
		{
			int value = jsonNode[key].AsInt;
			if (value != 0)
			{
				dictCoreDeatil.Add(key, value);
			}
		}
	}

	/// <summary>
	/// A copy of the stat bonuses, stat key to amount.
	/// </summary>
	public Dictionary<string, int> getAddtionalDataDict()
	{
		return new Dictionary<string, int>(dictCoreDeatil);
	}

	protected override string GetSpriteName()
	{
		return "core_" + id.ToString("0000");
	}
}
