/*
 * Reports tutorial progress: every call sends a step event such as "Tutorial:Intro_Step:3", and a
 * finishing call follows it with "Tutorial:Intro_Finish".
 */
using UnityEngine;

[System.Serializable]
public class AnalyticsData_Tutorial
{
    public AnalyticsData_Tutorial()
    {
    }

    public static void CompleteStep(string tutorialName, int step, bool isFinish = false)
    {
        if (isFinish)
        {
            AnalyticsManager.SendGameAnalyticsEvent("Tutorial:" + tutorialName + "_Step:" + step.ToString());
            AnalyticsManager.SendGameAnalyticsEvent("Tutorial:" + tutorialName + "_Finish");
        }
        else
        {
            AnalyticsManager.SendGameAnalyticsEvent("Tutorial:" + tutorialName + "_Step:" + step.ToString());
        }
    }
}
