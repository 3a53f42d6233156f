/*
 * Parses a gift entry from JSON on top of the base icon fields and turns its reason code into a
 * localized title. The gift kind is read from a text field and decides what content holds: a name
 * read from the payload for footballer gifts, or the gift id as text for every other kind.
 */
using System;
using SimpleJSON;

[Serializable]
public class GiftData : IconData
{
    /// <summary>
    /// Any type text other than "footballer", including a missing one, is read as kItem.
    /// </summary>
    public enum GiftType
    {
        kFootballer = 0,
        kItem, //revive item
    }

    /// <summary>
    /// The server sends these as integers; numbering starts at 1 and follows declaration order, so
    /// kPayment is 19. Reordering or inserting members shifts every later value.
    /// </summary>
    public enum ReasonType
    {
        kQuestComplete = 1,
        kQuestClear,
        kSystem,
        kLoginReward,
        kDailyMission,
        kMissionReward,
        kPvpShopPurchase,
        kEventMissionReward,
        kEventQuestComplete,
        kEventQuestClear,
        kPvpMissionReward,
        kPvpDivisionReward,
        kRedeemCode,
        kFriendGift,
        kAchievement,
        kHardMissionReward,
        kHardQuestComplete,
        kMonthlyPack,
        kPayment,
    }

    #region parseJson

    public GiftType type;
    public string user_id;
    public int giftID;
    public int claimedAt;
    public int instanceID;
    public string content;
    public int amount;
    public string senderName;
    public ReasonType reason;


    public GiftData(JSONNode jsonNode) : base(jsonNode) {
        user_id = jsonNode["user_id"];
        giftID = jsonNode["gift_id"].AsInt;
        claimedAt = jsonNode["claimed_at"].AsInt;
        instanceID = jsonNode["instance_id"].AsInt;
        amount = jsonNode["amount"].AsInt;
        // The cast does no range check: an unknown number is stored as is, and title then falls to
        // its default case.
        reason = (ReasonType)jsonNode["reason"].AsInt;
        string type_str = jsonNode["type"];
        // The match is exact and case-sensitive.
        type = (type_str == "footballer")?GiftType.kFootballer:GiftType.kItem;
        if(type == GiftType.kFootballer)
        {
            // Footballer gifts keep the text under the footballer_name86 key; item gifts keep
            // their id as text, so giftID 12 gives "12".
            content = jsonNode["footballer_name86"];
        }
        else
        {
            content = giftID.ToString();
        }
        // A missing sender becomes the empty string, so the friend-gift title still formats.
        senderName = jsonNode["sender_name"] == null ? string.Empty : (string)jsonNode["sender_name"];
    }
    #endregion
    
    /// <summary>
    /// Recomputed on each read from reason and the current localization. Only the friend-gift case
    /// inserts senderName into its localized pattern through string.Format. Values with no case,
    /// such as 0 or anything above 19, give the same text as kSystem.
    /// </summary>
    public string title
    {
        get { 
            switch (reason){
                case ReasonType.kQuestComplete:
                    return K_Localization.Get("txtCompleteReward");
                
                case ReasonType.kQuestClear:
                    return K_Localization.Get("txtClearReward");
                
                case ReasonType.kSystem:
                    return K_Localization.Get("systemReward");
                
                case ReasonType.kLoginReward:
                    return K_Localization.Get("lblDialyLoginPopup");
                
                case ReasonType.kDailyMission:
                    return K_Localization.Get("dailyMissionReward");
                
                case ReasonType.kMissionReward:
                    return K_Localization.Get("lblMissionReward");       
                
                case ReasonType.kPvpShopPurchase:
                    return K_Localization.Get("lblPvpShopPurchase");      
                
                case ReasonType.kEventMissionReward:
                    return K_Localization.Get("lblEventMissionReward");      
                
                case ReasonType.kEventQuestComplete:
                    return K_Localization.Get("lblEventQuestCompleteReward");      
                
                case ReasonType.kEventQuestClear:
                    return K_Localization.Get("lblEventQuestClearReward");      
                case ReasonType.kPvpMissionReward:
                    return K_Localization.Get("lblPvpMissionReward");      
                case ReasonType.kPvpDivisionReward:
                    return K_Localization.Get("lblPvpDivisonReward");          
                case ReasonType.kRedeemCode:
                    return K_Localization.Get("lblRedeemCodeReward");      
                case ReasonType.kFriendGift:
                    return string.Format(K_Localization.Get("lblFriendGift"), senderName);
                case ReasonType.kAchievement:
                    return K_Localization.Get("lblAchievementReward");      
                case ReasonType.kHardMissionReward:
                    return K_Localization.Get("lblHardMissionReward");      
                case ReasonType.kHardQuestComplete:
                    return K_Localization.Get("lblHardQuestCompleteReward");      
                case ReasonType.kMonthlyPack:
                    return K_Localization.Get("lblMonthlyPackReward");      
                case ReasonType.kPayment:
                    return K_Localization.Get("lblPaymentReward");
                default:
                    return K_Localization.Get("systemReward");       
            }
        }
    }
}
