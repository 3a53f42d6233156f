using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A team bonus that is active while enough of the in-field footballers meet its requirement:
/// footballers from its list (kNormal), from one team (kTeam), or of one type (the three type
/// kinds). Server keys: id, name, type (the ChemistryType number), active_require,
/// selnenor_team_id, icon_id, footballer_arr[{name_key, footballer_id_arr[]}] and
/// effect_arr[{i effect id, v value}].
/// </summary>
public class ChemistryData
{
	public enum ChemistryType
	{
		kNormal,
		kTeam,
		kPowType,
		kSpeType,
		kTecType
	}

	/// <summary>
	/// One required footballer: any of the footballer ids counts for it.
	/// </summary>
	public class ChemistryFootballerData
	{
		public List<int> footballerIdList = new List<int>();
		public string nameKey;

		public ChemistryFootballerData(JSONNode jsonNode)
		{
			nameKey = (string)jsonNode["name_key"];
			foreach (JSONNode idNode in jsonNode["footballer_id_arr"].AsArray)
			{
				footballerIdList.Add(idNode.AsInt);
			}
		}
	}

	public class ChemistryEffectData
	{
		public int id;
		public float value;

		public ChemistryEffectData(JSONNode jsonNode)
		{
			id = jsonNode["i"].AsInt;
			value = jsonNode["v"].AsFloat;
		}
	}

	public int id;
	public string name;
	public int activeRequire;
	public ChemistryType type;
	public int selnenorTeamId;
	public int iconId;
	public List<ChemistryFootballerData> footballerList = new List<ChemistryFootballerData>();
	public List<ChemistryEffectData> chemistryEffectList = new List<ChemistryEffectData>();

	private static K_LanguageData _languageData = null;

	public static K_LanguageData languageData
	{
		get
		{
			if (_languageData == null)
			{
				_languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("ChemistryLanguageData", typeof(K_LanguageData)) as K_LanguageData;
			}
			return _languageData;
		}
	}

	public ChemistryData(JSONNode jsonNode)
	{
		id = jsonNode["id"].AsInt;
		name = (string)jsonNode["name"];
		type = (ChemistryType)jsonNode["type"].AsInt;
		activeRequire = jsonNode["active_require"].AsInt;
		selnenorTeamId = jsonNode["selnenor_team_id"].AsInt;
		iconId = jsonNode["icon_id"].AsInt;

		foreach (JSONNode footballerNode in jsonNode["footballer_arr"].AsArray)
		{
			footballerList.Add(new ChemistryFootballerData(footballerNode));
		}

		foreach (JSONNode effectNode in jsonNode["effect_arr"].AsArray)
		{
			chemistryEffectList.Add(new ChemistryEffectData(effectNode));
		}
	}

	/// <summary>
	/// How much of the requirement the footballers meet. kNormal counts the listed footballers
	/// that have at least one of their ids among them; kTeam counts the footballers of the team;
	/// the type kinds count the footballers of the type.
	/// </summary>
	public int CheckMeetRequireCount(List<FootballerData> listFootballer)
	{
		int count = 0;
		if (listFootballer == null)
		{
			return count;
		}

		switch (type)
		{
		case ChemistryType.kNormal:
			foreach (ChemistryFootballerData required in footballerList)
			{
				foreach (FootballerData footballerData in listFootballer)
				{
					if (footballerData != null && required.footballerIdList.Contains(footballerData.footballerID))
					{
						count++;
						break;
					}
				}
			}
			break;
		case ChemistryType.kTeam:
			foreach (FootballerData footballerData in listFootballer)
			{
				if (footballerData != null && footballerData.selnenorTeamID == selnenorTeamId)
				{
					count++;
				}
			}
			break;
		case ChemistryType.kPowType:
			count = CountType(listFootballer, FootballerData.Type.POW);
			break;
		case ChemistryType.kSpeType:
			count = CountType(listFootballer, FootballerData.Type.SPE);
			break;
		case ChemistryType.kTecType:
			count = CountType(listFootballer, FootballerData.Type.TEC);
			break;
		}

		return count;
	}

	/// <summary>
	/// True when the footballers meet at least activeRequire of the requirement.
	/// </summary>
	public bool IsMeetRequirment(List<FootballerData> inField)
	{
		return CheckMeetRequireCount(inField) >= activeRequire;
	}

	private static int CountType(List<FootballerData> listFootballer, FootballerData.Type footballerType)
	{
		int count = 0;
		foreach (FootballerData footballerData in listFootballer)
		{
			if (footballerData != null && footballerData.type == footballerType)
			{
				count++;
			}
		}
		return count;
	}
}
