/*
 * Parses a friend-gift entry into its title and one RewardData per element of the gift_data array,
 * kept in array order.
 */
using System;
using System.Collections.Generic;
using Library.K_Collection;
using Library.K_Utility;
using SimpleJSON;

[Serializable]
public class FriendGiftData : BaseData
{
	public string title;
    public List<RewardData> listGift = new List<RewardData>(); 

	public FriendGiftData(JSONNode jsonNode) : base(jsonNode)
    {
		title = jsonNode["title"];

        foreach(JSONNode node in jsonNode["gift_data"].AsArray)
        {
            RewardData data = new RewardData(node);
            listGift.Add(data);
        }
	}
}
