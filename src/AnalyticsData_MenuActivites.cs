/*
 * Counts menu button clicks per page-and-button key and reports each count as an analytics event.
 * OnButtonClicked builds a "PageType:button" key and either increments the matching
 * ButtonClickData entry or adds a new one. SendData emits one event per entry, and ResetData
 * clears the list so the next batch starts from zero.
 */
using System.Collections.Generic;

[System.Serializable]
public class AnalyticsData_MenuActivites
{
    [System.Serializable]
    public class ButtonClickData
    {
        public string path;
        public int clickCount;
    }

    public string pageName;

    public List<ButtonClickData> clickedButtonsList = new List<ButtonClickData>();

    public void ResetData()
    {
        clickedButtonsList.Clear();
    }
    
    public void OnButtonClicked(Page page, string btnName)
    {
        // If the list has been set to null, it is recreated here so clicks are still recorded.
        if(clickedButtonsList == null)
            clickedButtonsList = new List<ButtonClickData>();
        
        string path = "NULL";
        string preButtonStr = btnName;
        if(page != null)
        {
            path = page.GetType().ToString();
        }

        // A null page gives the key "NULL:btnName". Otherwise a page of type MainPage and the
        // button "Play" give "MainPage:Play", namespace-qualified if the type has one.
        preButtonStr = path + ":" + preButtonStr;

        // bFoundBtn stays true until an entry with the same key is incremented. If it is still
        // true after the loop, a new entry with count 1 is added.
        bool bFoundBtn = true;
        for(int j = 0; j < clickedButtonsList.Count; ++j)
        {
            if(clickedButtonsList[j].path == preButtonStr)
            {
                ++clickedButtonsList[j].clickCount;
                bFoundBtn = false;
                break;
            }
        }
        if (bFoundBtn)
        {
            ButtonClickData newData = new ButtonClickData();
            newData.path       = preButtonStr;
            newData.clickCount = 1;
            clickedButtonsList.Add(newData);
        }
    }
    
    public void SendData()
    {
        if (clickedButtonsList != null && clickedButtonsList.Count > 0)
        {
            for(int i = 0; i < clickedButtonsList.Count; ++i)
            {
                if(clickedButtonsList[i] != null)
                {
                    // For example, three clicks send "MenuActivites:MainPage:Play" with value 3.
                    // Counts are not cleared here, so without ResetData the same totals are sent
                    // again next time.
                    AnalyticsManager.SendGameAnalyticsEvent("MenuActivites:" + clickedButtonsList[i].path, clickedButtonsList[i].clickCount);
                }
            }
        }
    }
}
