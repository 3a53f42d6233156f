/*
 * Fills the home screen's header from the user data in the GameData singleton. Start fills in the
 * texts and starts a one-second stamina timer if a countdown is running. Each tick takes one
 * second off; at zero it adds a stamina point and restarts the countdown until stamina reaches its
 * maximum. On resume from pause it logs in again, and onLoginRequest refreshes this header and
 * other open pages.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

// HomeScene 中的主选单中最上方的 Icon、名称、cion、nextExp
public class MainTitle : MonoBehaviour {

    private Text _textPlayerName;       // name 名稱
    private Text _textPlayerLevel;      // level 等級
    private Text _textCoin;             // coin 金幣數量 
    private Text _textRealCoin;         // realCoin 鑽石數量
    private Text _textStaminaTime;      // staminaTime 體力倒數時間
    private Text _textStaminaAmount;    // stamina 體力數量
    private IconBase _iconBaseTeamIcon; // teamIconData 隊伍ICON

    private Slider _sliderExp;
    private Slider _sliderTP;

    /// <summary>
    /// Set to true to skip the re-login on resume.
    /// </summary>
    public bool disablePauseUpdateUser = false;

    private void Awake(){
        _textPlayerName = transform.Find("TextPlayerName").GetComponent<Text>();
        _textPlayerLevel = transform.Find("TextPlayerLevel").GetComponent<Text>();
        _textCoin = transform.Find("TextCoin").GetComponent<Text>();
        _textRealCoin = transform.Find("TextRealCoin").GetComponent<Text>();
        _textStaminaTime = transform.Find("TextStaminaTime").GetComponent<Text>();
        _textStaminaAmount = transform.Find("TextStaminaAmount").GetComponent<Text>();
        _iconBaseTeamIcon = transform.Find("IconBaseTeamIcon").GetComponent<IconBase>();
        _sliderExp = transform.Find("ImageTitleBG/SliderExp").GetComponent<Slider>();
        _sliderTP = transform.Find("ImageTitleBG/SliderTP").GetComponent<Slider>();
    }

    private void Start () {
        UpdateContent();
        UpdateStaminaText();

        if(Singleton<GameData>.Instance.userData.staminaRemainingTime > 0){
            // A zero delay means the first tick runs at once, taking a second off as the screen
            // opens.
            InvokeRepeating("StaminaTimer", 0f, 1f);
        }
    }
    
    private void Update () {
    }

    private void OnApplicationPause(bool pauseStatus){
        if(!pauseStatus && !disablePauseUpdateUser){
            Singleton<Request>.Instance.CallAPI(Request.API_USER_LOGIN,null,onLoginRequest,false,true,true);
        }
    }
    
    // 启动体力倒数计时
    private void StaminaTimer () {
        if(Singleton<GameData>.Instance.userData.staminaRemainingTime > 0){
            // For example, remaining 1 becomes 0, stamina goes up by one, and the countdown either
            // restarts from staminaRecoverTime or stops at the maximum.
            Singleton<GameData>.Instance.userData.staminaRemainingTime--;
            
            if(Singleton<GameData>.Instance.userData.staminaRemainingTime == 0){
                Singleton<GameData>.Instance.userData.stamina++;
                
                _sliderTP.value = (float)Singleton<GameData>.Instance.userData.stamina/(float)Singleton<GameData>.Instance.userData.staminaMax;
                
                if(Singleton<GameData>.Instance.userData.stamina == Singleton<GameData>.Instance.userData.staminaMax){
                    CancelInvoke("StaminaTimer");
                }
                else{
                    Singleton<GameData>.Instance.userData.staminaRemainingTime = Singleton<GameData>.Instance.userData.staminaRecoverTime;
                }
            }

            UpdateStaminaText();
        }
    }

    // 更新 Icon、名称、cion、nextExp
    public void UpdateContent () {
        if(Singleton<GameData>.Instance.userData != null){
            UserData userData = Singleton<GameData>.Instance.userData;
            
            _textPlayerName.text = userData.name;
            _textCoin.text = userData.coin.ToString();
            _textRealCoin.text = userData.realCoin.ToString();
            _textPlayerLevel.text = userData.level.ToString();
            _iconBaseTeamIcon.iconData = userData.teamIconData;
            // The float casts make this a fractional division, so 30 of 120 gives 0.25.
            _sliderExp.value = (float)userData.exp/(float)userData.expRequiedToNextLv;
            _sliderTP.value = (float)userData.stamina/(float)userData.staminaMax;

            UpdateStaminaText();
        }
    }
    
    // 更新体力文字
    private void UpdateStaminaText () {
        // 更新体力时间文字
        _textStaminaTime.text = Util.GetStaminaRemainTime(Singleton<GameData>.Instance.userData.staminaRemainingTime);

        // 更新体力数量文字
        _textStaminaAmount.text = Singleton<GameData>.Instance.userData.stamina + "/" + Singleton<GameData>.Instance.userData.staminaMax;
    }

    /// <summary>
    /// An error_code of 0 is treated as success; any other code leaves the screen unchanged.
    /// </summary>
    private void onLoginRequest(JSONNode jsonNode){
        if(jsonNode["error_code"].AsInt == 0){
            // The old timer is cancelled first so that restarting it can't leave two one-second
            // ticks running.
            CancelInvoke("StaminaTimer");
            
            UpdateContent();
            
            if(Singleton<GameData>.Instance.userData.staminaRemainingTime > 0){
                InvokeRepeating("StaminaTimer", 0f, 1f);
            }
            
            // 更新新信件通知
            HomePage homePage = FindObjectOfType<HomePage>();
            if(homePage != null){
                homePage.UpdateContent();
                homePage.UpdateMailText();
            }
            
            TrainPage trainPage = FindObjectOfType<TrainPage>();
            if(trainPage != null){
                trainPage.ReloadContent();
            }

            MainScene mainScene = FindObjectOfType<MainScene>();
            mainScene.UpdateBottomContent();
        }
    }
    
}
