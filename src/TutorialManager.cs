/*
 * Singleton that drives the tutorial flow. The step saved in PlayerPrefs picks a tutorial prefab,
 * which ShowTutorial loads, instantiates and parents under the scene's Canvas. Later calls forward
 * step changes, notice-box placement and step queries to that instance's TutorialPanel.
 * PassTutorial stores -1 to end the tutorial, and a lazily loaded per-language text table serves
 * tutorial strings.
 */
using UnityEngine;
using System.Collections.Generic;
using K_MultipleLanguage;

public class TutorialManager : Singleton<TutorialManager> {
    /// <summary>
    /// Cached step. Once it holds -1, the getter stops reading PlayerPrefs, so the finished state
    /// sticks for this instance.
    /// </summary>
    private int _index = 0;
    public int tutorialIndex 
    {
        get 
        {
            if (_index != -1)
            {
                // With no saved key the step is 1, which ShowTutorial maps to TutorialStart.
                _index = PlayerPrefs.GetInt("TUTORIAL_STEP", 1);
            }
            return _index;
        }
    }

    /// <summary>
    /// The single live tutorial panel instance, or null when none is shown.
    /// </summary>
    private GameObject _tutorailGO = null;
    // Use this for initialization
    void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
    }

    public void PassTutorial()
    {
        // Storing -1 marks the tutorial as passed: isTutorial then returns false and ShowTutorial
        // loads nothing. Save writes the prefs immediately.
        PlayerPrefs.SetInt("TUTORIAL_STEP", -1);
        PlayerPrefs.Save();   

        if (_dictLanguageData != null)
        {
            // Drops the cached tutorial text, so a later lookup reloads it.
            _dictLanguageData.Clear();
        }          
    }

    public void ShowTutorial()
    {
        string prefabPath = "Prefab/Tutorial/";
        // Each step maps to one prefab name; for example, step 5 gives
        // Prefab/Tutorial/TutorialFirstMission. Step 3, -1 and any unlisted value return here and
        // leave any existing panel in place.
        switch (tutorialIndex)
        {
            case 1:
                prefabPath += "TutorialStart";
                break;
            case 2:
                prefabPath += "TutorialMatch";
                break;
            case 4:
                prefabPath += "TutorialTeamEdit";
                break;
            case 5:
                prefabPath += "TutorialFirstMission";
                break;
            case 6:
                prefabPath += "TutorialTrain";
                break;
            case 7:
                prefabPath += "TutorialEvo";
                break;
            case 8:
                prefabPath += "TutorialFootballerDetail";
                break;
            case 9:
                prefabPath += "TutorialSecondMission";
                break;
            case 10:
                prefabPath += "TutorialCoreCombine";
                break;
            case 11:
                prefabPath += "TutorialEquipCore";
                break;
            case 12:
                prefabPath += "TutorialThirdMission";
                break;
            case 13:
                prefabPath += "TutorialSuperTrain";
                break;
            case 14:
                prefabPath += "TutorialFinal";
                break;
            default:
                return;
        }

        if (_tutorailGO != null)
        {
            // Destroying the old panel first keeps at most one tutorial panel alive.
            GameObject.Destroy(_tutorailGO);
            _tutorailGO = null;
        }

        if (_tutorailGO == null)
        {
            _tutorailGO = Instantiate(Resources.Load(prefabPath)) as GameObject;
        }
        GameObject baseCanvas = GameObject.Find("Canvas");
        // Passing false keeps the prefab's local layout rather than its world position. A
        // GameObject named Canvas must exist, or this line throws on a null reference.
        _tutorailGO.GetComponent<RectTransform>().SetParent(baseCanvas.GetComponent<RectTransform>(), false);
    }

    public void TutorialNext()
    {
        // Like the methods below, this forwards to the panel's TutorialPanel and does nothing when
        // no panel is shown.
        if (_tutorailGO != null)
        {
            if (_tutorailGO.GetComponent<TutorialPanel>() != null)
                _tutorailGO.GetComponent<TutorialPanel>().TutorialNext();
            else
                Debug.Log("get null");
        }
    }

    public void TutorialSetStep(int step)
    {
        if (_tutorailGO != null)
        {
            if (_tutorailGO.GetComponent<TutorialPanel>() != null)
                _tutorailGO.GetComponent<TutorialPanel>().TutorialSetStep(step);
            else
                Debug.Log("get null");
        }
    }

    public void SetNoticeBoxPosition(Vector2 position)
    {
        if (_tutorailGO != null)
        {
            if (_tutorailGO.GetComponent<TutorialPanel>() != null)
                _tutorailGO.GetComponent<TutorialPanel>().SetNoticeBoxPosition(position);
            else
                Debug.Log("get null");
        }
    }

    public void OrderToTop()
    {
        if (_tutorailGO != null)
        {
            // Moving the panel to the last sibling makes it render above the other UI under the
            // same parent.
            _tutorailGO.transform.SetAsLastSibling();
        }
    }

    public int CurrentStep()
    {
        if (_tutorailGO != null)
        {
            if (_tutorailGO.GetComponent<TutorialPanel>() != null)
                return _tutorailGO.GetComponent<TutorialPanel>().CurrentStep();
            else
            {
                Debug.Log("get null");
                // -1 covers both a missing panel and a panel without TutorialPanel, so callers
                // cannot tell the two apart.
                return -1;
            }                
        }
        else
        {
            return -1;
        }
    }

    public bool isTutorial()
    {
        return tutorialIndex != -1;
    }

    #region Tutorail Localization

    /// <summary>
    /// The language the cached table was built for; empty until the first load.
    /// </summary>
    string tutLanguage = string.Empty;
    Dictionary<string, string> _dictLanguageData;

    public string GetTutorialLocalizeText(string key)
    {
        // Reloads when the language changed, the table is missing or empty, or the key is absent.
        // Each lookup of an unknown key therefore loads the resource again.
        if ((tutLanguage != K_Localization.language) || (_dictLanguageData == null) || (_dictLanguageData.Count == 0) || !_dictLanguageData.ContainsKey(key))
        {
            K_LanguageData data = Resources.Load("Prefab/Tutorial/TutorialLanguageData") as K_LanguageData;
            if (data != null)
            {
                tutLanguage = K_Localization.language;
                // Built as a separate dictionary, so the Clear in PassTutorial leaves the asset's
                // data untouched.
                _dictLanguageData = new Dictionary<string, string>(data.GetDictionary(tutLanguage));
            }
        }

        if (_dictLanguageData != null && _dictLanguageData.ContainsKey(key)) return _dictLanguageData[key];
        // Falls back to the key itself when no text exists or the asset failed to load.
        return key;
    }

    #endregion
}
