/*
 * Tracks in-app purchase attempts that are waiting for analytics reporting, keyed by purchase name
 * in a static list and a static dictionary that hold the pending entries. NewPurchaseData
 * registers an entry or reuses an existing one, and callers then fill in its result and extra
 * data. An entry is reported either on its own with SendData, which also drops it, or together
 * with the rest through SendAll, which empties both collections. Each static method creates the
 * collections on first use, so no setup call is needed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnalyticsData_PurchaseData
{
    /// <summary>
    /// The list keeps creation order for SendAll; the dictionary gives lookup by name. New and
    /// removed entries go through both collections.
    /// </summary>
    public static List<AnalyticsData_PurchaseData> unsendPurchaseDataList = null;
    public static Dictionary<string, AnalyticsData_PurchaseData> dictUnsendPurchaseData;

    public enum PurchaseResult
    {
        Init = 0,
        Ok,
        Fail,
        Fail_Cancel,
        Fail_NotEnough,
        Fail_Full,
        Fail_Deferred,
    }

    public string purchaseName = string.Empty;
    public PurchaseResult result;
    public string extraData = string.Empty;

    public AnalyticsData_PurchaseData()
    {
    }

    /// <summary>
    /// Returns the existing entry when the name is already pending, so a second call with the same
    /// name logs a message and hands back the same object instead of adding a duplicate key.
    /// </summary>
    public static AnalyticsData_PurchaseData NewPurchaseData(string name)
    {
        if (unsendPurchaseDataList == null)
        {
            unsendPurchaseDataList = new List<AnalyticsData_PurchaseData>();
        }
        if (dictUnsendPurchaseData == null)
        {
            dictUnsendPurchaseData = new Dictionary<string, AnalyticsData_PurchaseData>();
        }

        AnalyticsData_PurchaseData purchaseData = null;

        purchaseData = GetPurchaseData(name);
        if (purchaseData == null)
        {
            purchaseData = new AnalyticsData_PurchaseData();
            purchaseData.purchaseName = name;
            purchaseData.extraData = string.Empty;
            purchaseData.result = PurchaseResult.Init;
            unsendPurchaseDataList.Add(purchaseData);
            dictUnsendPurchaseData.Add(name, purchaseData);
        }
        else
        {
            Debug.Log("PurchaseData_" + name + " has already created, return the created data");
        }

        return purchaseData;
    }

    public static AnalyticsData_PurchaseData GetPurchaseData(string name)
    {
        if (unsendPurchaseDataList == null)
        {
            unsendPurchaseDataList = new List<AnalyticsData_PurchaseData>();
        }
        if (dictUnsendPurchaseData == null)
        {
            dictUnsendPurchaseData = new Dictionary<string, AnalyticsData_PurchaseData>();
        }

        if (dictUnsendPurchaseData.ContainsKey(name))
        {
            return dictUnsendPurchaseData[name];
        }

        return null;
    }

    /// <summary>
    /// Replaces the dictionary entry only when the name is already registered; an unknown name is
    /// ignored, and the list is left as it is.
    /// </summary>
    public static void SetPurchaseData(AnalyticsData_PurchaseData purchaseData)
    {
        if (unsendPurchaseDataList == null)
        {
            unsendPurchaseDataList = new List<AnalyticsData_PurchaseData>();
        }
        if (dictUnsendPurchaseData == null)
        {
            dictUnsendPurchaseData = new Dictionary<string, AnalyticsData_PurchaseData>();
        }

        if (dictUnsendPurchaseData.ContainsKey(purchaseData.purchaseName))
        {
            dictUnsendPurchaseData[purchaseData.purchaseName] = purchaseData;
        }
    }

    public static void RemovePurchaseData(string name)
    {
        if (unsendPurchaseDataList == null)
        {
            unsendPurchaseDataList = new List<AnalyticsData_PurchaseData>();
        }
        if (dictUnsendPurchaseData == null)
        {
            dictUnsendPurchaseData = new Dictionary<string, AnalyticsData_PurchaseData>();
        }

        if (dictUnsendPurchaseData.ContainsKey(name))
        {
            unsendPurchaseDataList.Remove(dictUnsendPurchaseData[name]);
            dictUnsendPurchaseData.Remove(name);
        }
    }

    public static void SendAll()
    {
        if (unsendPurchaseDataList == null)
        {
            unsendPurchaseDataList = new List<AnalyticsData_PurchaseData>();
        }

        if (unsendPurchaseDataList.Count > 0)
        {
            // Each pending entry is sent twice: once as a colon-joined event, and once as a
            // category, action and label event whose label joins result and extra data with an
            // underscore. Null entries are skipped.
            for (int i = 0, iMax = unsendPurchaseDataList.Count; i < iMax; i++)
            {
                if (unsendPurchaseDataList[i] != null)
                {
                    AnalyticsManager.SendGameAnalyticsEvent("Purchase:" + unsendPurchaseDataList[i].purchaseName + ":" + unsendPurchaseDataList[i].result.ToString() + ":" + unsendPurchaseDataList[i].extraData);

                    // GA - Purchase
                    AnalyticsManager.SendGoogleAnalyticsEvent("Purchase", unsendPurchaseDataList[i].purchaseName,
                                                              unsendPurchaseDataList[i].result.ToString() + "_" +
                                                              unsendPurchaseDataList[i].extraData);
                }
            }
            // Clearing afterwards means each entry is reported once; entries added later wait for
            // the next call.
            unsendPurchaseDataList.Clear();
            dictUnsendPurchaseData.Clear();
        }
    }

    public void SendData()
    {
        // Sends only the colon-joined event, such as "Purchase:gem_pack:Ok:" when the extra data
        // is empty, then removes the entry so SendAll will not report it again.
        AnalyticsManager.SendGameAnalyticsEvent("Purchase:" + purchaseName + ":" + result.ToString() + ":" + extraData);

        RemovePurchaseData(purchaseName);
    }
}
