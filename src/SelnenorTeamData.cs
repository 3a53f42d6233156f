/*
 * Describes one team by id, name key and icon, with its member footballer ids and a list of extra
 * id and name-key pairs. It offers membership checks on both lists and a language table shared by
 * all teams.
 */
using System;
using System.Collections.Generic;
using Library.DataTable;
using Library.K_Collection;
using UnityEngine;

[Serializable]
public class SELNENORTeamData
{
    /// <summary>
    /// Shared by all instances, loaded on the first read of languageData and reused after that; a
    /// load that yields null is tried again on the next read.
    /// </summary>
    static K_LanguageData _languageData = null;
	
	public int id = -1;
	public string keyName = string.Empty;
	public int iconId = -1;
	
	public List<int> footballerIdList = new List<int>();
	
	public List<DuplicateIdData> duplicateIdDatas = new List<DuplicateIdData>();

	[Serializable]
	public class DuplicateIdData
	{
		public int id;
		public string keyName = string.Empty;
	}

    public static K_LanguageData languageData
    {
        get
        {
            if (_languageData == null)
            {
                _languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("SELNENORTeamLanguageData", typeof(K_LanguageData)) as K_LanguageData;
            }
            return _languageData;
        }
    }
	
	/// <summary>
	/// A null list counts as not a member.
	/// </summary>
	public bool IsInTeamByFootballerId(int footballerId)
	{
		if(footballerIdList != null)
		{
			return footballerIdList.Contains(footballerId);
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear scan that returns true on the first matching id.
	/// </summary>
	public bool IsInTeamByDuplicateId(int duplicateId)
	{
		if(duplicateIdDatas != null)
		{
			for(int i = 0;i < duplicateIdDatas.Count;i++)
			{
				if(duplicateIdDatas[i].id == duplicateId)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first entry with that id, or null when nothing matches or the list is null.
	/// </summary>
	public DuplicateIdData GetDuplicateIdData(int duplicateId)
	{
		if(duplicateIdDatas != null)
		{
			for(int i = 0;i < duplicateIdDatas.Count;i++)
			{
				if(duplicateIdDatas[i].id == duplicateId)
				{
					return duplicateIdDatas[i];
				}
			}
		}
		
		return null;
	}
}
