/*
 * Keeps a single disk-backed footballer database in a static instance. UpdateFootballerDataBase
 * rebuilds it from a JSON array, groups footballers into teams and then saves it. Instance loads
 * it from the file on first use. Save and Release do anything only when the footballer list is
 * non-empty. The lookup methods read the footballer dictionary built during the update.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class SerializableFootballerDataBase 
{
	public static string filePath = Path.Combine(Application.persistentDataPath, "FootballerData.selnenor");
	private static SerializableFootballerDataBase _instance = null;

	public SerializableFootballerDataBase()
	{

	}

	public static SerializableFootballerDataBase Load()
	{
		// Replaces the cached instance with the file contents; this becomes null when the file is
		// missing or fails to load.
		_instance = (SerializableFootballerDataBase)SaveLoadSerializableFile.Load(filePath);

		return _instance;
	}

	public static bool Save()
	{
		if (hasFootballerDataLoaded)
		{
			return SaveLoadSerializableFile.Save(_instance, filePath);
		}
 
		return false;
	}

	public static void Release()
	{
		if (hasFootballerDataLoaded)
		{
			_instance = null;
		}
	}

	public List<SerializableFootballerData> footballerDatas = new List<SerializableFootballerData>();
	public Dictionary<int, SerializableFootballerData> dictFootballerDatas = new Dictionary<int, SerializableFootballerData>();
	public List<SELNENORTeamData> selnenorTeamDatas = new List<SELNENORTeamData>();

	public SELNENORTeamData GetSELNENORTeam(int id)
	{
		if (selnenorTeamDatas != null)
		{
			for (int i = 0; i < selnenorTeamDatas.Count; ++i)
			{
				if (selnenorTeamDatas[i].id == id)
				{
					return selnenorTeamDatas[i];
				}
			}
		}
		return null;
	}

	public static SerializableFootballerDataBase Instance
	{
		get {
			if (_instance == null)
			{
				Load();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Going through Instance can trigger a file load. The result is true only when at least one
	/// footballer is stored.
	/// </summary>
	private static bool hasFootballerDataLoaded
	{
		get
		{
			if (Instance != null)
			{
				return (Instance.footballerDatas != null) && (Instance.footballerDatas.Count > 0);
			}

			return false;
		}
	}

	public static void UpdateFootballerDataBase(JSONNode jsonNode)
	{
		// Builds a fresh instance, so data from any earlier load or update is discarded.
		_instance = new SerializableFootballerDataBase();
		Instance.footballerDatas = new List<SerializableFootballerData>();
		Instance.dictFootballerDatas = new Dictionary<int, SerializableFootballerData>();
		Instance.selnenorTeamDatas = new List<SELNENORTeamData>();
		foreach (JSONNode jsonItem in jsonNode.AsArray) {
			SerializableFootballerData serializableFootballerData  = new SerializableFootballerData(jsonItem);
			Instance.footballerDatas.Add(serializableFootballerData);

			switch (serializableFootballerData.displayPosition)
			{
			// Only footballers with display position FW, MF, DF or GK are grouped into teams; any
			// other position skips the grouping.
			case FootballerData.DisplayPosistion.FW:
			case FootballerData.DisplayPosistion.MF:
			case FootballerData.DisplayPosistion.DF:
			case FootballerData.DisplayPosistion.GK:
			{
				// The team's icon and name key come from the first footballer seen with that team
				// id. Later footballers only add their ids.
				SELNENORTeamData selnenorTeamData =  Instance.GetSELNENORTeam(serializableFootballerData.ggoteamId);
				if (selnenorTeamData == null)
				{
					selnenorTeamData = new SELNENORTeamData();
					selnenorTeamData.id = serializableFootballerData.ggoteamId;
					selnenorTeamData.iconId = jsonItem["selnenor_team_icon_id"].AsInt;
					selnenorTeamData.keyName = jsonItem["key_team_name"];
					selnenorTeamData.footballerIdList = new List<int> ();
					selnenorTeamData.footballerIdList.Add (serializableFootballerData.footballerId);
					selnenorTeamData.duplicateIdDatas = new List<SELNENORTeamData.DuplicateIdData> ();
					SELNENORTeamData.DuplicateIdData duplicateIdData = new SELNENORTeamData.DuplicateIdData ();
					duplicateIdData.id = serializableFootballerData.duplicateId;
					duplicateIdData.keyName = serializableFootballerData.nameKey;
					selnenorTeamData.duplicateIdDatas.Add (duplicateIdData);
					Instance.selnenorTeamDatas.Add (selnenorTeamData);
				}
				else
				{
					// Footballer ids and duplicate ids are each added at most once per team.
					if (!selnenorTeamData.footballerIdList.Contains(serializableFootballerData.footballerId))
					{
						selnenorTeamData.footballerIdList.Add(serializableFootballerData.footballerId);
					}
						
					if (!selnenorTeamData.IsInTeamByDuplicateId(serializableFootballerData.duplicateId))
					{
						SELNENORTeamData.DuplicateIdData duplicateIdData = new SELNENORTeamData.DuplicateIdData ();
						duplicateIdData.id = serializableFootballerData.duplicateId;
						duplicateIdData.keyName = serializableFootballerData.nameKey;
						selnenorTeamData.duplicateIdDatas.Add (duplicateIdData);
					}
				}
			}break;
			}
				
			// If two entries share a footballerId, the dictionary keeps the first one. The list
			// still holds both.
			if (!Instance.dictFootballerDatas.ContainsKey(serializableFootballerData.footballerId))
			{
				Instance.dictFootballerDatas.Add(serializableFootballerData.footballerId, serializableFootballerData);
			}
		}

		// Writes to disk only when the array produced at least one footballer.
		Save ();
	}

	/// <summary>
	/// Loads from disk if nothing is stored. It returns null for an unknown id; otherwise it builds
	/// a new SerializableFootballerData from the stored entry.
	/// </summary>
	public static SerializableFootballerData GetFootballerDataByFootballerId(int footballerId)
	{
		if (!hasFootballerDataLoaded)
		{
			Load ();
		}

		if (Instance.dictFootballerDatas.ContainsKey(footballerId))
		{
			return new SerializableFootballerData(Instance.dictFootballerDatas[footballerId]);
		}

		return null;
	}
}
