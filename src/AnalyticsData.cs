/*
 * Declares two plain enums for analytics records: one for the game area an item event comes from,
 * such as shop, missions or server, and one for the resource kind, starting with Null.
 */
using UnityEngine;

public enum AnalyticsData_ItemTypes
{
    Tutorial,
    Shop,
    QuestMission,
    EventMission,
    PvpShop,
    PvpMission,
    TeamPage,
    Server
}

public enum AnalyticsData_ResourceType
{
    Null,
    RealCoin,
    Coin,
    FriendPoint,
    Metal,
    Footballer,
    Parts,
    Core,
    ExpItem,
    EvoItem,
    Stamina,
    InventorySize,
    FriendSize,
    PartsCoupon,
    RecoverStaminaCoupon,
    AddInventoryCoupon,
    AddFriendCoupon,
    ContinueCoupon,
    RedCoupon,
    YellowCoupon,
    GreenCoupon,
    LimitMissionKey
}
