/*
 * Asset that lists cut-in ids with their asset names and looks them up in bulk by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCutInDataConfig : ScriptableObject
{
    public List<SkillCutInAssetData> assetDataList = new List<SkillCutInAssetData>();

    /// <summary>
    /// The result follows the order of cutinIdList, and every asset entry with a matching id is
    /// added, so repeated ids add repeated entries; ids [4, 2] yield the id-4 asset before the id-2
    /// asset. Null input or no match returns null, never an empty list.
    /// </summary>
    public List<SkillCutInAssetData> GetCutinDataList(List<int> cutinIdList)
    {
        if (cutinIdList == null)
            return null;

        List<SkillCutInAssetData> retVal = new List<SkillCutInAssetData>();

        for (int i = 0; i < cutinIdList.Count; i++)
        {
            for(int j = 0; j < assetDataList.Count; j++)
            {
                if(assetDataList[j].skillCutinID == cutinIdList[i])
                {
                    retVal.Add(assetDataList[j]);
                }
            }
        }

        if(retVal.Count == 0)
        {
            return null;
        }
        return retVal;
    }
}

[System.Serializable]
public class SkillCutInAssetData
{
    public int skillCutinID;
    public string assetName;
}
