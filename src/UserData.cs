/*
 * Holds the player's profile as parsed from server JSON: stats, currencies and coupons, plus owned
 * footballers, cores, teams, friends, quests and gifts. The constructor calls Update, and Update
 * can be called again with each new server payload. It overwrites the plain values, records deltas
 * for inventory size, friend size and stamina, and passes each array present to a ReplaceAll
 * method. Each ReplaceAll method rebuilds a list and its matching dictionaries together. Getters
 * return the lists or look items up by id, and Update also writes to PlayerPrefs, localization,
 * Tapjoy and the HomePage mail text.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class UserData
{
	public int userID;
	public string name;
	public int selectedTeam;
	public int coin;
	public int realCoin;
	public int friendPoint;
	public int inventorySize;
	public int deltaInventorySize;
	public int friendSize;
	public int deltaFriendSize;
	public int stamina;
	public int deltaStamina;
	public int exp;
	public int level;
	public TeamIconData teamIconData;
	public int shirtID;
	/// <summary>
	/// Cached shirt textures, filled lazily by the properties below or eagerly by Update when the
	/// shirt id changes.
	/// </summary>
	ShirtTextureData _shirtData;
	ShirtTextureData _gkShirtData;
	public int shirtColorID;	
	public int staminaMax;
	public int expRequiedToNextLv;
	public int teamCost;
	public int staminaRemainingTime; //seconds
	public int staminaRecoverTime; //seconds
	public FootballerData teamleader;
	public int monthlyPack;
	//for day data keep double
	public double monthlyPackRemainTime; //seconds
	public int lastLogin; //timestamp
	public string transferId;
	public string userToken;
	
	public int numPartsCoupon;
	public int numStaminaRecover;
	public int numAddInventorySize;
	public int numAddFriendSize;
	
	public int numRedCoupon;
	public int numYellowCoupon;
	public int numGreenCoupon;
	public int numMetal;
	public int numContinueCoupon;

    public int numLimitMissionKey;
    public int numFreeLimitMissionKey;

    public PvpRecordData pvpRecord;
    public PvpEventRecordData pvpEventRecord;

	/// <summary>
	/// Each collection is kept both as a list for ordered access and as one or more dictionaries
	/// keyed by an id for lookup; the ReplaceAll methods clear and refill both in the same loop so
	/// they hold the same objects.
	/// </summary>
	List<FootballerData> _listFootbllerData = new List<FootballerData>();
	List<CoreData> _listCoreData = new List<CoreData>();
	List<TeamData> _listTeamData = new List<TeamData>();
	
	List<FriendData> _listFriendData = new List<FriendData>();
	List<FriendData> _listRandomFriendData = new List<FriendData>();

	List<QuestData> _listQuestData = new List<QuestData>();
	List<HardQuestData> _listHardQuestData = new List<HardQuestData>();
	List<EventQuestData> _listEventQuestData = new List<EventQuestData>();
	
	List<GiftData> _listGiftData = new List<GiftData>();

	Dictionary<int, FootballerData> _dictFootballerData = new Dictionary<int, FootballerData>();
	Dictionary<int, CoreData> _dictCoreData = new Dictionary<int, CoreData>();
	Dictionary<int, TeamData> _dictTeamData = new Dictionary<int, TeamData>();
	
	Dictionary<int, FriendData> _dictFriendData = new Dictionary<int, FriendData>();
	Dictionary<int, FriendData> _dictRandomFriendData = new Dictionary<int, FriendData>();
	
	Dictionary<int, QuestData> _dictQuestData = new Dictionary<int, QuestData>();
	/// <summary>
	/// Quests are indexed twice, by quest id and by instance id, so the same object is reachable
	/// from either key.
	/// </summary>
	Dictionary<int, QuestData> _dictInstanceQuestData = new Dictionary<int, QuestData>();
	Dictionary<int, HardQuestData> _dictHardQuestData = new Dictionary<int, HardQuestData>();
	Dictionary<int, HardQuestData> _dictInstanceHardQuestData = new Dictionary<int, HardQuestData>();
  Dictionary<int, EventQuestData> _dictEventQuestData = new Dictionary<int, EventQuestData>();
	
	
	Dictionary<int, GiftData> _dictGiftData = new Dictionary<int, GiftData>();
	
	/// <summary>
	/// User ids read from used_friend_id_arr on each Update and checked by GetAllUnusedFriendData.
	/// </summary>
	List<int> _listUsedFriendID = new List<int>();
	
	/// <summary>
	/// Filled only by TutorialFootballerList and kept apart from the owned footballers, so it has
	/// no dictionary and Update never clears it.
	/// </summary>
	private List<FootballerData> _listTutorialFootballerData = new List<FootballerData>();
	
	public UserData(JSONNode jsonNode)
	{
		Update(jsonNode);
	}

	/// <summary>
	/// The texture key is "p_" followed by the shirt id, so shirt 7 gives "p_7"; the result is
	/// cached until Update loads a different shirt.
	/// </summary>
	public ShirtTextureData shirtData {
		get {
			if(_shirtData == null)
			{
				string id = "p_"+shirtID;
				_shirtData = ShirtDatasObject.Instance.GetShirtTextureData(id);
			}
			return _shirtData;
		}		
	}
	public ShirtTextureData gkShirtData {
		get {
			if(_gkShirtData == null)
			{
				string id = "gk_"+shirtID;
				_gkShirtData = ShirtDatasObject.Instance.GetShirtTextureData(id);
			}
			return _gkShirtData;
		}
	}
	
	public void Update(JSONNode jsonNode)
	{
		// Load Language
		if(GetType() != typeof(FriendData))
		{
			if(jsonNode["language"] != null)
			{
				// change language fit with string in user data from backend
				string language = (string)jsonNode["language"];
				
				// Server codes map as "vn" to Vietnam, "zh-cn" to Chinese and any other value to
				// English; the result is applied only if it differs from the current language and
				// is among the known languages.
				if(language == "vn")
				{
					language = "Vietnam";
				}
				else if(language == "zh-cn")
				{
					language = "Chinese";
				}
				else
				{
					language = "English";
				}
				
				if(K_Localization.language != language)
				{
					if(K_Localization.knownLanguages.Contains(language))
					{
						PlayerPrefs.SetString("Language", language);
						K_Localization.language = language;
						StoryLocalization.language = language;
						PlayerPrefs.Save();
					}
					else
					{
						Debug.Log ("Can not Update User Language to " + (string)jsonNode["language"]);
					}
				}
				
			}
		}
		
		// End Load Language
		
		userID = jsonNode["user_id"].AsInt;
		name = (string)jsonNode["user_name"];
		selectedTeam = jsonNode["selected_team"].AsInt;
		coin = jsonNode["coin"].AsInt;
		realCoin = jsonNode["real_coin"].AsInt;
		friendPoint = jsonNode["friend_point"].AsInt;
		// tinh delta
		deltaInventorySize = (jsonNode["inventory_size"].AsInt - inventorySize);
		inventorySize = jsonNode["inventory_size"].AsInt;
		deltaFriendSize = jsonNode["friend_size"].AsInt - friendSize;
		friendSize = jsonNode["friend_size"].AsInt;
		deltaStamina = (jsonNode["stamina"].AsInt - stamina);
		stamina = jsonNode["stamina"].AsInt;
		exp = jsonNode["exp"].AsInt;
		// Tapjoy is told only when the level actually changes, and only for a non-FriendData
		// instance once its controller is set up.
		if(level != jsonNode["level"].AsInt)
		{
			level = jsonNode["level"].AsInt;
			// update tapjoy user level
			if(GetType() != typeof(FriendData) && Singleton<TapjoyController>.Instance.isUserDataSetup)
			{
						Singleton<TapjoyController>.Instance.UpdateUserLevel(level);
			}
		}
		// A new TeamIconData is built on every call, even when the emblem id is unchanged.
		teamIconData = new TeamIconData(jsonNode["emblem_id"].AsInt);
		// Both shirt textures are reloaded only when the id changes to a positive value; an
		// unchanged id keeps the cached ones.
		if(shirtID != jsonNode["shirt_id"].AsInt)
		{
			shirtID = jsonNode["shirt_id"].AsInt;
			if(shirtID > 0)
			{
				string id = "p_"+shirtID;
				_shirtData =  ShirtDatasObject.Instance.GetShirtTextureData(id);
				id = "gk_"+shirtID;
				_gkShirtData =  ShirtDatasObject.Instance.GetShirtTextureData(id);
			}
		}
		// The password is written only when the payload carries one; otherwise the stored value is
		// kept.
		if(jsonNode["pwd"] != null)
		{
			PlayerPrefs.SetString("USER_PW_PREF", (string)jsonNode["pwd"]);
		}
		shirtColorID = jsonNode["shirt_color"].AsInt;
		staminaMax = jsonNode["stamina_max"].AsInt;
		expRequiedToNextLv = jsonNode["required_exp_to_next_lv"].AsInt;
		teamCost = jsonNode["team_cost"].AsInt;
		staminaRemainingTime = jsonNode["stamina_remain_time"].AsInt;
		staminaRecoverTime = jsonNode["stamina_recover_time"].AsInt;

		// Without a monthly_pack object the status falls back to 1 and the remaining time to -1.
		if(jsonNode["monthly_pack"] != null){
			monthlyPack = jsonNode["monthly_pack"]["status"].AsInt;
			monthlyPackRemainTime = jsonNode["monthly_pack"]["remain_time"].AsDouble;
		}else{
			monthlyPack = 1;
			monthlyPackRemainTime = -1f;
		}

		lastLogin = jsonNode["last_login"].AsInt;
		transferId = (string)jsonNode["transfer_id"];
		if(jsonNode["user_token"] != null){
			userToken = (string)jsonNode["user_token"];
		}else{
			userToken = string.Empty;
		}
		
		numPartsCoupon = jsonNode["parts_coupon"].AsInt;
		numStaminaRecover = jsonNode["stamina_recover"].AsInt;
		numAddInventorySize = jsonNode["add_inventory_size"].AsInt;
		numAddFriendSize = jsonNode["add_friend_size"].AsInt;
		
		numRedCoupon = jsonNode["red_coupon"].AsInt;
		numYellowCoupon = jsonNode["yellow_coupon"].AsInt;
		numGreenCoupon = jsonNode["green_coupon"].AsInt;
		numMetal = jsonNode["metal"].AsInt;
		numContinueCoupon = jsonNode["continue_coupon"].AsInt;
        numLimitMissionKey = jsonNode["key"].AsInt;

        // The boolean free_unlock is stored as a count of 0 or 1.
        numFreeLimitMissionKey = jsonNode["free_unlock"].AsBool ? 1 : 0;
		// Team leader and PVP record keep their previous objects when the key is absent, whereas
		// pvpEventRecord below is reset to null.
		if (jsonNode["team_leader"] != null)
		{
			teamleader = new FootballerData(jsonNode["team_leader"]);
		}
		
		if(jsonNode["pvp_record"] != null)
        {
            pvpRecord = new PvpRecordData(jsonNode["pvp_record"]);
        }
		
		// Each array present in the payload replaces that whole collection; an absent array leaves
		// the current one as it is, so a partial payload updates only what it carries.
		if(jsonNode["footballer_arr"] != null)
		{
            ReplaceAllFootballerData(jsonNode["footballer_arr"]);
        }
		
		if(jsonNode["core_arr"] != null)
		{
			ReplaceAllCoreData(jsonNode["core_arr"]);
		}
		
		if(jsonNode["team_arr"] != null)
		{
	        ReplaceAllTeamData(jsonNode["team_arr"]);
		}
		
		
		if(jsonNode["friend_arr"] != null)
		{
			ReplaceAllFriendData(jsonNode["friend_arr"]);
		}
		
		if(jsonNode["rand_friend_arr"] != null)
		{
			ReplaceAllRandomFriendData(jsonNode["rand_friend_arr"]);
		}
		
		
		if(jsonNode["quest_arr"] != null)
		{
			ReplaceAllQuestData(jsonNode["quest_arr"]);
		}

		if(jsonNode["event_quest_arr"] != null)
		{
			ReplaceAllEventQuestData(jsonNode["event_quest_arr"]);
		}
		
		if(jsonNode["hard_quest_arr"] != null)
		{
			ReplaceAllHardQuestData(jsonNode["hard_quest_arr"]);
		}
		
		if(jsonNode["gift_arr"] != null)
		{
			ReplaceAllGiftData(jsonNode["gift_arr"]);
		}

        if (jsonNode["pvp_event_record"] != null)
        {
            pvpEventRecord = new PvpEventRecordData(jsonNode["pvp_event_record"]);
        }
        else
        {
            pvpEventRecord = null;
        }
        // Cleared first so the used-friend ids reflect only the latest payload.
        _listUsedFriendID.Clear();
		foreach(JSONNode node in jsonNode["used_friend_id_arr"].AsArray)
		{
			_listUsedFriendID.Add(node.AsInt);
		}
	}
	
	/// <summary>
	/// Writes a subset of the profile to JSON: ids, name, currencies, stamina, level, selected
	/// team, shirt, emblem and friend points. It reads teamIconData, which the constructor's Update
	/// always sets.
	/// </summary>
	public JSONNode GetJSONNode()
	{
		JSONNode node = JSON.Parse("{}");
		node["user_id"].AsInt = userID;
		node["user_name"] = name;
		node["coin"].AsInt = coin;
		node["real_coin"].AsInt = realCoin;
		node["stamina"].AsInt = stamina;
		node["stamina_max"].AsInt = staminaMax;
		node["exp"].AsInt = exp;
		node["level"].AsInt = level;
		node["selected_team"].AsInt = selectedTeam;
		
		node["shirt_id"].AsInt = shirtID;
		node["shirt_color"].AsInt = shirtColorID;		
		node["emblem_id"].AsInt = teamIconData.id;
		node["friend_point"].AsInt = friendPoint;
		return node;
	}
	
	/// <summary>
	/// Dictionary.Add throws ArgumentException if two entries share an instance id, leaving the
	/// collections partly filled.
	/// </summary>
	public void ReplaceAllFootballerData(JSONNode jsonNode)
	{
		_listFootbllerData.Clear();
		_dictFootballerData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			FootballerData data = new FootballerData(node);
			_listFootbllerData.Add(data);
			_dictFootballerData.Add(data.instanceID, data);
		}
		// Only the list is sorted, using FootballerData's own comparison; the dictionary lookups
		// are unaffected.
		_listFootbllerData.Sort();
	}
	
	public void TutorialFootballerList(JSONNode jsonNode)
	{
		_listTutorialFootballerData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			FootballerData data = new FootballerData(node);
			_listTutorialFootballerData.Add(data);
		}
	}
	
	public void ReplaceAllCoreData(JSONNode jsonNode)
	{
		_listCoreData.Clear();
		_dictCoreData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			CoreData data = new CoreData(node);
			_listCoreData.Add(data);
			_dictCoreData.Add(data.instanceID, data);
		}
	}
	
	public void ReplaceAllTeamData(JSONNode jsonNode)
	{
		_listTeamData.Clear();
		_dictTeamData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			TeamData data= new TeamData(node);
			_listTeamData.Add(data);
			_dictTeamData.Add(data.teamID, data);
		}
	}
	
	public void ReplaceAllFriendData(JSONNode jsonNode)
	{
		_listFriendData.Clear();
		_dictFriendData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			FriendData data= new FriendData(node);
			_listFriendData.Add(data);
			_dictFriendData.Add(data.userID, data);
		}
	}
	
	public void ReplaceAllRandomFriendData(JSONNode jsonNode)
	{
		_listRandomFriendData.Clear();
		_dictRandomFriendData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			FriendData data= new FriendData(node);
			_listRandomFriendData.Add(data);
			_dictRandomFriendData.Add(data.userID, data);
		}
	}

  /// <summary>
  /// questID and instanceID must each be unique across the array, since both dictionaries are
  /// filled with Add.
  /// </summary>
  public void ReplaceAllQuestData(JSONNode jsonNode)
  {
		_listQuestData.Clear();
		_dictQuestData.Clear();
		_dictInstanceQuestData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			QuestData data= new QuestData(node);
			_listQuestData.Add(data);
			_dictQuestData.Add(data.questID, data);
			_dictInstanceQuestData.Add(data.instanceID, data);
		}
  }

  public void ReplaceAllHardQuestData(JSONNode jsonNode)
  {
		_listHardQuestData.Clear();
		_dictHardQuestData.Clear();
		_dictInstanceHardQuestData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			HardQuestData data= new HardQuestData(node);
			_listHardQuestData.Add(data);
			_dictHardQuestData.Add(data.questID, data);
			_dictInstanceHardQuestData.Add(data.instanceID, data);
		}
  }

  public void ReplaceAllEventQuestData(JSONNode jsonNode)
  {
		_listEventQuestData.Clear();
		_dictEventQuestData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			EventQuestData data= new EventQuestData(node);
			_listEventQuestData.Add(data);
			_dictEventQuestData.Add(data.questID, data);
		}
  }

	public void ReplaceAllGiftData(JSONNode jsonNode)
	{
		_listGiftData.Clear();
		_dictGiftData.Clear();
		foreach(JSONNode node in jsonNode.AsArray)
		{
			GiftData data= new GiftData(node);
			_listGiftData.Add(data);
			_dictGiftData.Add(data.instanceID, data);
		}
		//reverse list
		_listGiftData.Reverse();
	
		// FindObjectOfType returns null when no HomePage is in the scene, and the mail text
		// refresh is then skipped.
		var hp = GameObject.FindObjectOfType<HomePage>();
		if(hp != null){
			hp.UpdateMailText();
		}

	}
	
	public List<FootballerData> GetAllFootballerData()
	{
		return _listFootbllerData;
	}

	/// <summary>
	/// If ALL is among the arguments, the method returns the stored list itself, so changes to that
	/// list change this object's state. Otherwise it builds a new filtered list, and a call with no
	/// arguments returns an empty list.
	/// </summary>
	public List<FootballerData> GetAllFootballerData(params FootballerData.DisplayPosistion[] displayPositions)
	{
		var dps = new List<FootballerData.DisplayPosistion>(displayPositions);
		if(dps.Contains(FootballerData.DisplayPosistion.ALL))
		{
			return _listFootbllerData;
		}
		var listFB = new List<FootballerData>(); 
		foreach(FootballerData fd in _listFootbllerData)
		{
			if(dps.Contains(fd.displayPosition))
			{
				listFB.Add(fd);
			}
		}
		return listFB;
	}
	
	
	/// <summary>
	/// Returns null for an unknown instance id instead of throwing.
	/// </summary>
	public FootballerData GetFootballerData(int instanceID)
	{
		if(_dictFootballerData.ContainsKey(instanceID))
		{
			return _dictFootballerData[instanceID];
		}
		return null;
	}

	public List<FootballerData> GetTutorialList(){
		return  _listTutorialFootballerData;
	}

	/// <summary>
	/// Scans the list by footballer id, which several owned instances may share, and returns true
	/// at the first match.
	/// </summary>
	public bool IsFootballerIdExist(int footballerId)
	{
		foreach(FootballerData fd in _listFootbllerData)
		{
			if(fd.footballerID == footballerId)
			{
				return true;
			}
		}
		return false;
	}
	
	public List<CoreData> GetAllCoreData()
	{
		return _listCoreData;
	}
	
	/// <summary>
	/// An equipped-footballer instance id of -1 marks a core as not equipped.
	/// </summary>
	public List<CoreData> GetNotEquipCoreData()
	{
		List<CoreData> list = new List<CoreData>();
		
		foreach(CoreData data in _listCoreData)
		{
			if(data.instanceIdOfEquipedFootballer == -1)
			{
				list.Add(data);
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// Searches the list linearly and returns the first core with that instance id, or null.
	/// </summary>
	public CoreData GetCoreData(int instanceId)
	{
		foreach(CoreData data in _listCoreData)
		{
			if(data.instanceID == instanceId)
			{
				return data;
			}
		}
		return null;
	}
	
	
	
	public List<TeamData> GetAllTeamData()
	{
		return _listTeamData;
	}
	
	
	public List<FriendData> GetAllFriendData()
	{
		return _listFriendData;
	}

	/// <summary>
	/// If ERROR is among the arguments, the whole stored list is returned. Otherwise each friend is
	/// added once when its state matches any given status, and the inner break prevents duplicates
	/// when a status is passed twice.
	/// </summary>
	public List<FriendData> GetAllFriendData(params FriendData.FD_STATUS[] fdStatus)
	{
		var fds = new List<FriendData.FD_STATUS>(fdStatus);
		if(fds.Contains(FriendData.FD_STATUS.ERROR))
		{
			return _listFriendData;
		}
		var listFD = new List<FriendData>();
		
		foreach(FriendData fd in _listFriendData)
		{
			foreach(FriendData.FD_STATUS state in fds)
			{
				if(fd.fdState == state)
				{
					listFD.Add(fd);
					break;
				}
			}
			
		}
		
		return listFD;
	}
	
	/// <summary>
	/// Keeps friends whose userID is not among the used ids from the latest Update; with used ids
	/// [5], the friend with userID 5 is left out.
	/// </summary>
	public List<FriendData> GetAllUnusedFriendData()
	{
		var listFD = new List<FriendData>();
		
		foreach(FriendData fd in _listFriendData)
		{
			if(!_listUsedFriendID.Contains(fd.userID))
			{
				listFD.Add(fd);
			}
		}
		
		return listFD;
	}
	
	/// <summary>
	/// Matches on the friend's id field, not on userID, which is the key of the friend dictionary.
	/// </summary>
	public FriendData GetFriendData(int fdId)
	{
		foreach(FriendData data in _listFriendData)
		{
			if(data.id == fdId)
			{
				return data;
			}
		}
		return null;
	}
	
	public List<FriendData> GetAllRandomFriendData()
	{
		return _listRandomFriendData;
	}
	
	
	public List<QuestData> GetAllQuestData()
	{
		return _listQuestData;
	}
	
	public QuestData GetQuestDataByQuestId(int questID)
	{
		if(!_dictQuestData.ContainsKey(questID))
		{
			return null;
		}
		return _dictQuestData[questID];
	}
	
  /// <summary>
  /// The instance id must be present; a missing id is logged, and the dictionary indexer then
  /// throws KeyNotFoundException.
  /// </summary>
  public QuestData GetQuestDataByInstanceId(int instanceID)
  {
		if(!_dictInstanceQuestData.ContainsKey(instanceID))
		{
			Debug.LogError("Error: " + instanceID);
		}
		return _dictInstanceQuestData[instanceID];
  }
	
  public List<HardQuestData> GetAllHardQuestData()
  {
		return _listHardQuestData;
  }

	public HardQuestData GetHardQuestDataByQuestId(int questID)
	{
		if(!_dictHardQuestData.ContainsKey(questID))
		{
			return null;
		}
		return _dictHardQuestData[questID];
	}
	
  public HardQuestData GetHardQuestDataByInstanceId(int instanceID)
  {
		if(!_dictInstanceHardQuestData.ContainsKey(instanceID))
		{
			Debug.LogError("Error: " + instanceID);
		}
		return _dictInstanceHardQuestData[instanceID];
  }

  public List<EventQuestData> GetAllEventQuestData()
  {
		return _listEventQuestData;
  }

  /// <summary>
  /// There is no presence check, so an unknown id throws KeyNotFoundException from the dictionary
  /// indexer.
  /// </summary>
  public EventQuestData GetEventQuestData(int id){
    return _dictEventQuestData[id];
  }

	
	
	public List<GiftData> GetAllGiftData()
	{
		return _listGiftData;
	}
	
	/// <summary>
	/// Returns the team whose teamID equals selectedTeam, or null when no loaded team matches.
	/// </summary>
	public TeamData GetSelectedTeamData(){
		
		if(_dictTeamData.ContainsKey(selectedTeam))
			return _dictTeamData[selectedTeam];
		else{
			return null;
		}
		
	}

	/// <summary>
	/// Suit codes 1 through 10 map to fixed opaque colors; any other code, including 0, returns
	/// Color.clear, which is fully transparent.
	/// </summary>
	public static Color GetColorFromSuitCode(int suitCode)
	{
		switch(suitCode)
		{
		case 1: // đỏ
			return new Color32(204, 2, 2, 255);
		case 2: // cam
			return new Color32(253, 130, 2, 255);
		case 3:// vàng
			return new Color32(255, 234, 1, 255);
		case 4:// vàng xanh đậm
			return new Color32(4, 138, 2, 255);
		case 5:// xanh lá
			return new Color32(2, 191, 118, 255);
		case 6:// xanh đậm
			return new Color32(39, 61, 144, 255);
		case 7:// tím
			return new Color32(103, 59, 151, 255);		
		case 8: // trắng
			return new Color32(255, 255, 255, 255);
		case 9:// xám
			return new Color32(172, 172, 172, 255);
		case 10: // đen
			return new Color32(0, 0, 0, 255);
		default: // không có
			return Color.clear;
		}
	}
}
