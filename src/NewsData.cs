/*
 * Parses one news entry; display_type selects which fields are filled.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 1 : Banner, 2 : New
/// </summary>
[System.Serializable]
public class NewsData : BaseData
{
	public enum NewsType
	{
		NEW = 1,
		EVENT = 2,
		SHOP = 3,
		MAINTENANCE = 4
	}


	public int displayType;
	public NewsType newsType;               // 뉴스 타입. 1:new / 2:이벤트 / 3:상점 / 4:점검
	public string directUrl;
	public string title;
	public string desc;

	public string bannerUrl;

	public NewsData(JSONNode jsonNode)
		: base(jsonNode)
	{
		displayType = jsonNode["display_type"].AsInt;
		newsType = (NewsType)jsonNode["news_icon"].AsInt;
		directUrl = jsonNode["direct_url"];
		// Display type 1 fills only bannerUrl, 2 fills only title and desc, and any other value
		// leaves all three null.
		switch (displayType)
		{
		case 1:
			bannerUrl		= jsonNode["banner_url"];
			break;
		case 2:
			title			= jsonNode["title"];
			desc			= jsonNode["desc"];
			break;
		}
	}
}
