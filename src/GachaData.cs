/*
 * Parses a gacha offer from JSON: banner and detail links, a title, and its payment options, each
 * read from short keys into a GachaRequireData.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

[Serializable]
public class GachaData
{
    public enum GACHA_TYPE:int
    {
        COIN_GACHA = 1,
        REAL_COIN_GACHA = 2,
        FRIEND_GACHA = 3,
        RED_COUPON_GACHA = 4,
        YELLOW_COUPON_GACHA = 5,
        GREEN_COUPON_GACHA = 6,
    }

    [Serializable]
    public class GachaRequireData
    {
        public GACHA_TYPE payType;
        public int amount;
        public int gachaNum;

        public GachaRequireData(JSONNode jsonNode)
        {
            payType = (GACHA_TYPE)jsonNode["t"].AsInt;
            amount = jsonNode["a"].AsInt;
            gachaNum = jsonNode["g"].AsInt;
        }

        /// <summary>
        /// Integer division truncates the price per pull: an amount of 250 for 3 pulls gives 83.
        /// gachaNum must not be zero.
        /// </summary>
        public int singleCost
        {
            get { return amount/gachaNum; }
        }
    }

    public int instanceId;
    public string gachaBannerUrl;
    public string detailUrl;
    public string title;

    public List<GachaRequireData> requiredDatas = new List<GachaRequireData>();

    public GachaData(JSONNode jsonNode)
    {
        instanceId = jsonNode["id"].AsInt;
        gachaBannerUrl = jsonNode["banner_url"];
        detailUrl = jsonNode["detail_url"];
        // Options are kept in payload order up to and including the first friend-gacha option; any
        // entries after it are dropped.
        foreach (JSONNode node in jsonNode["require"].AsArray)
        {
            var requiredData = new GachaRequireData(node);
            requiredDatas.Add(requiredData);
            if (requiredData.payType == GACHA_TYPE.FRIEND_GACHA)
                break;
        }

        title = jsonNode["title"];
    }
}
