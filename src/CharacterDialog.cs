/*
 * Runs the tutorial screen where the player picks one of three footballers. Start fills three name
 * labels and preview models from the first three entries of the user's tutorial list. A pick
 * button dims the other two choices and records the chosen position in index, and the confirm
 * button opens a detail popup for that entry. Answering yes sends the index to the
 * complete-tutorial API. On success, a pending account link stored in PlayerPrefs is sent to the
 * update-token API first, and the main scene loads only after that succeeds or when no link is
 * pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class CharacterDialog : MonoBehaviour
{
    public GameObject powDimgBg;
    public GameObject speDimgBg;
    public GameObject tecDimgBg;
    
    private PreviewModelSetup _model1;
    private PreviewModelSetup _model2;
    private PreviewModelSetup _model3;
    private Text _textName1;
    private Text _textName2;
    private Text _textName3;

    private List<FootballerData> _listFootballer;
    /// <summary>
    /// -1 means nothing is picked yet, so confirm does nothing until a pick button sets 0, 1 or 2,
    /// matching the list positions shown by the three models.
    /// </summary>
    private int index = -1;
    
    void Awake()
    {
        // The lookups go by scene object names and child paths, so renaming those objects leaves
        // these lookups empty and later uses fail.
        _model1 = GameObject.Find("PreviewModelSetup1").GetComponent<PreviewModelSetup>();
        _model2 = GameObject.Find("PreviewModelSetup2").GetComponent<PreviewModelSetup>();
        _model3 = GameObject.Find("PreviewModelSetup3").GetComponent<PreviewModelSetup>();

        _textName1 = transform.Find("CharacterContainer/ButtonPow/TextContainer/TextName").GetComponent<Text>();
        _textName2 = transform.Find("CharacterContainer/ButtonSpe/TextContainer/TextName").GetComponent<Text>();
        _textName3 = transform.Find("CharacterContainer/ButtonTec/TextContainer/TextName").GetComponent<Text>();
    }

	// Use this for initialization
	void Start ()
    {
        // Entries 0-2 are read directly, so the tutorial list needs at least three footballers,
        // and its order decides which button shows which one.
        _listFootballer = Singleton<GameData>.Instance.userData.GetTutorialList();
        
        _textName1.text = _listFootballer[0].name;
        _textName2.text = _listFootballer[1].name;
        _textName3.text = _listFootballer[2].name;
        _model1.footballerData = _listFootballer[0];
        _model2.footballerData = _listFootballer[1];
        _model3.footballerData = _listFootballer[2];

        // The dim overlays start hidden so no choice looks deselected before the first pick.
        powDimgBg.SetActive(false);
        speDimgBg.SetActive(false);
        tecDimgBg.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The handler dispatches on the clicked button's GameObject name, so the buttons must keep
    /// these exact names. For example, ButtonSpe dims pow and tec, plays model 2's level_1 trigger
    /// and sets index to 1.
    /// </summary>
    public void OnButtonClick(Button button)
    {
        if (button.name == "ButtonPow")
        {
            powDimgBg.SetActive(false);
            speDimgBg.SetActive(true);
            tecDimgBg.SetActive(true);

            _model1.SetAnimationTrigger("level_1");
            index = 0;
        }
        else if (button.name == "ButtonSpe")
        {
            powDimgBg.SetActive(true);
            speDimgBg.SetActive(false);
            tecDimgBg.SetActive(true);

            _model2.SetAnimationTrigger("level_1");
            index = 1;
        }
        else if (button.name == "ButtonTec")
        {
            powDimgBg.SetActive(true);
            speDimgBg.SetActive(true);
            tecDimgBg.SetActive(false);

            _model3.SetAnimationTrigger("level_1");
            index = 2;
        }
        else if (button.name == "ButtonConfirm")
        {
            if (index != -1)
            {
                // The list is fetched again here, and index selects the same position the player
                // picked.
                Singleton<PopupManager>.Instance.ShowFootballerDetail(Singleton<GameData>.Instance.userData.GetTutorialList()[index], 0, true, PopupCallback);
            }
        }
    }

    private void PopupCallback(Popup popup, Button button)
    {
        // Any other popup button does nothing, so the player can pick again.
        if (button.name == "ButtonYes")
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // The position is sent as a string, e.g. "2" for the tec choice.
            data.Add("select", index.ToString());
            Singleton<Request>.Instance.CallAPI(Request.API_COMPLETE_TUTORIAL, data, OnCompleteTutorial);
            Debug.Log("Request API_COMPLETE_TUTORIAL");
        }
    }

    private void OnCompleteTutorial(JSONNode jsonNode)
    {
        Debug.Log("Request API_COMPLETE_TUTORIAL Callback");
        // A nonzero error_code stops the flow here and the scene stays as it is.
        if (jsonNode["error_code"].AsInt == 0)
        {
            // Only the user id key decides whether a link is pending; type and token are read
            // without their own checks.
            if (PlayerPrefs.HasKey("TempLinkAccountUserId"))
            {
                string tempUserId = PlayerPrefs.GetString("TempLinkAccountUserId");
                string type = PlayerPrefs.GetString("TempLinkAccountType");
                string accessToken = PlayerPrefs.GetString("TempLinkAccountAccessToken");
                Debug.Log("Request API_UPDATE_USER_TOKEN  userid:" + Singleton<GameData>.Instance.userData.userID + "  token:" + tempUserId + "  tokenType:" + type);
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("user_token", tempUserId);
                data.Add("user_token_type", type);
                data.Add("user_access_token", accessToken);
                Singleton<Request>.Instance.CallAPI(Request.API_UPDATE_USER_TOKEN, data, OnUpdateUserTokenCallback);
            }
            else
            {
                LoadMainScene();
            }
        }
    }

    private void OnUpdateUserTokenCallback(JSONNode jsonNode)
    {
        Debug.Log("Request API_UPDATE_USER_TOKEN Callback");
        if (jsonNode["error_code"].AsInt == 0)
        {
            // Int32.Parse throws if the stored type is empty or not numeric, which skips the
            // deletions and scene load below.
            AnalyticsManager.OnLinkAccountSuccess(Int32.Parse(PlayerPrefs.GetString("TempLinkAccountType")), "NewAccountCreate");
            // The keys are cleared only after a successful update, so a failed update leaves them
            // in place.
            PlayerPrefs.DeleteKey("TempLinkAccountUserId");
            PlayerPrefs.DeleteKey("TempLinkAccountAccessToken");
            PlayerPrefs.DeleteKey("TempLinkAccountType");
            LoadMainScene();
        }
    }

    private void LoadMainScene()
    {
        // Tutorial step 4 is stored and saved before the tracking events fire and the Main scene
        // loads.
        PlayerPrefs.SetInt("TUTORIAL_STEP", 4);
        PlayerPrefs.Save();
        Singleton<JalnoRexTracking>.Instance.SendLoginEvent();
        Singleton<TapjoyController>.Instance.TrackEvent("User", "CreateAccount");
        Singleton<LoadLevelManager>.Instance.LoadLevel("Main");
    }
}
