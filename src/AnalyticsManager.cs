/*
 * Static entry point for analytics events. The Send methods take an event name, optionally with a
 * value, or a category, action and label. The social-platform helpers build names from their
 * arguments and pass each occurrence to both the event-name method and the category-style method.
 * UserGender and the two setters carry user profile fields.
 */
using UnityEngine;

public class AnalyticsManager
{
    public enum UserGender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }

    public AnalyticsManager()
    {
    }

    public static void SendGameAnalyticsEvent(string eventName, float eventValue)
    {
    }

    public static void SendGameAnalyticsEvent(string eventName)
    {
    }

    public static void SendGoogleAnalyticsEvent(string category, string action, string label, long value)
    { 
    }

    public static void SendGoogleAnalyticsEvent(string category, string action, string label)
    { 
    }

    public static void SendGoogleAnalyticsEvent(string category, string action, long value)
    { 
    }

    public static void SendGoogleAnalyticsEvent(string category, string action)
    { 
    }

    public static void SendGoogleTransaction(string transactionId, string affiliation, double revenue, double tax = 0, double shipping = 0)
    {
    }

    /// <summary>
    /// Index 1 maps to Facebook and 2 to GooglePlus. Any other index is reported with the tag
    /// "error", so index 3 on page "Shop" gives "LinkAccount:error:Shop".
    /// </summary>
    public static void OnLinkAccountSuccess(int linkTypeIndex, string pageName)
    {
        string tag = "error";
        switch (linkTypeIndex)
        {
            case 1:
                tag = "Facebook";
                break;
            case 2:
                tag = "GooglePlus";
                break;
        }

        // For GameAnalytics
        SendGameAnalyticsEvent("LinkAccount:" + tag + ":" + pageName);

        // For Google Analytics
        SendGoogleAnalyticsEvent("LinkAccountToSocialPlatform", tag, pageName);
    }

    public static void OnFbShareFeedSuccess(string tag)
    {
        // GA
        SendGameAnalyticsEvent("SocialPlatform:ShareFacebook:" + tag);

        // GA - SocialPlatform
        SendGoogleAnalyticsEvent("SocialPlatform", "ShareFacebook", tag);
    }

    public static void SetUserGender(UserGender gender)
    {
    }

    public static void SetBirthyear(int birthYear)
    {
    }
}
