/*
 * Maps game items to analytics resource categories and fans resource changes out one resource at a
 * time. The dictionary form of ResourceUpdate calls the single-resource overload once per key. The
 * GetResourceType overloads classify a footballer id, a footballer's display position, an item
 * type or a reward. The reward overload delegates to the id overload or the item-type overload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AnalyticsData_Resource
{
    public AnalyticsData_Resource()
    {
    }

    public static void ResourceUpdate(string itemId, AnalyticsData_ItemTypes itemtype, Dictionary<AnalyticsData_ResourceType, int> resources)
    {
        // Each key is passed with its own amount; an empty dictionary produces no calls.
        foreach (AnalyticsData_ResourceType resource in resources.Keys)
        {
            ResourceUpdate(itemId, itemtype, resource, resources[resource]);
        }
    }

    public static void ResourceUpdate(string itemId, AnalyticsData_ItemTypes itemtype, AnalyticsData_ResourceType resource, int amount)
    {
    }

    public static AnalyticsData_ResourceType GetResourceType(int footballerId)
    {
        AnalyticsData_ResourceType resourceType = AnalyticsData_ResourceType.Null;
        // Id ranges decide the category, with the lower bound inclusive and the upper bound
        // exclusive. For example, 8500 gives ExpItem and 9999 gives EvoItem, while 10000 or 6999
        // fall through to Footballer.
        if (7000 <= footballerId && footballerId < 8000)
        {
            resourceType = AnalyticsData_ResourceType.Parts;
        }
        else if (8000 <= footballerId && footballerId < 9000)
        {
            resourceType = AnalyticsData_ResourceType.ExpItem;
        }
        else if (9000 <= footballerId && footballerId < 10000)
        {
            resourceType = AnalyticsData_ResourceType.EvoItem;
        }
        else
        {
            resourceType = AnalyticsData_ResourceType.Footballer;
        }

        return resourceType;
    }

    public static AnalyticsData_ResourceType GetResourceType(FootballerData footballer)
    {
        switch (footballer.displayPosition)
        {
            // Display positions without a case map to Null.
            default:
                return AnalyticsData_ResourceType.Null;
            case FootballerData.DisplayPosistion.FW:
            case FootballerData.DisplayPosistion.MF:
            case FootballerData.DisplayPosistion.DF:
            case FootballerData.DisplayPosistion.GK:
                return AnalyticsData_ResourceType.Footballer;
            case FootballerData.DisplayPosistion.EXP:
                return AnalyticsData_ResourceType.ExpItem;
            case FootballerData.DisplayPosistion.EVO:
                return AnalyticsData_ResourceType.EvoItem;
            case FootballerData.DisplayPosistion.PARTS_A:
            case FootballerData.DisplayPosistion.PARTS_B:
            case FootballerData.DisplayPosistion.PARTS_C:
            case FootballerData.DisplayPosistion.PARTS_D:
            case FootballerData.DisplayPosistion.PARTS_E:
                return AnalyticsData_ResourceType.Parts;
        }
    }

    public static AnalyticsData_ResourceType GetResourceType(ItemData.Type itemType)
    {
        // Item types without a case map to Null.
        switch (itemType)
        {
            default:
                return AnalyticsData_ResourceType.Null;
            case ItemData.Type.kMetal:
                return AnalyticsData_ResourceType.Metal;
            case ItemData.Type.kCoin:
                return AnalyticsData_ResourceType.Coin;
            case ItemData.Type.kRealCoin:
                return AnalyticsData_ResourceType.RealCoin;
            case ItemData.Type.kFP:
                return AnalyticsData_ResourceType.FriendPoint;
            case ItemData.Type.kPartsCoupon:
                return AnalyticsData_ResourceType.PartsCoupon;
            case ItemData.Type.kStaminaRecover:
                return AnalyticsData_ResourceType.RecoverStaminaCoupon;
            case ItemData.Type.kAddInventorySize:
                return AnalyticsData_ResourceType.AddInventoryCoupon;
            case ItemData.Type.kAddFriendSize:
                return AnalyticsData_ResourceType.AddFriendCoupon;
            case ItemData.Type.kRedCoupon:
                return AnalyticsData_ResourceType.RedCoupon;
            case ItemData.Type.kYellowCoupon:
                return AnalyticsData_ResourceType.YellowCoupon;
            case ItemData.Type.kGreenCoupon:
                return AnalyticsData_ResourceType.GreenCoupon;
            case ItemData.Type.kContinueCoupon:
                return AnalyticsData_ResourceType.ContinueCoupon;
            case ItemData.Type.kLimitMissionKey:
                return AnalyticsData_ResourceType.LimitMissionKey;
        }
    }
  
    public static AnalyticsData_ResourceType GetResourceType(RewardData rewardData)
    {
        AnalyticsData_ResourceType resourceType = AnalyticsData_ResourceType.Null;
        // Footballer rewards are classified by id range. Every other reward type first converts
        // its id to an item type, so a reward whose item type has no case returns Null.
        if (rewardData.type == RewardData.RewardType.kFootballer)
        {
            resourceType = GetResourceType(rewardData.id);
        }
        else
        {
            resourceType = GetResourceType(ItemData.IDToType(rewardData.id));
        }

        return resourceType;
    }
}
