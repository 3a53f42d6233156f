/*
 * Runs a timed charge bar. An indicator slides along a base bar from 0 to 1 over a set duration,
 * and the point where it stops picks a result of 0, 1 or 2. Public calls move a small state
 * machine through ChangeState. Reset enters IDLE and rerolls the burst ratios, and Run enters
 * RUNNING. Stop, or the indicator reaching the end, enters STOP: that fires onStop with the result
 * and pops a result sprite, then Update fires onPopResultFinish after a countdown.
 * SetChargePowBarValue derives the zone sizes from footballer stats and rebuilds the section table
 * that GetResult walks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

// 充力條
public class ChargePowBarEffect : MonoBehaviour{

    /// <summary>
    /// NULL means hidden: entering it turns the GameObject off, and entering IDLE from it turns the
    /// GameObject back on.
    /// </summary>
    public enum State {
        INIT = 0, 
        NULL = 1,
        IDLE = 2,
        RUNNING = 3,
        STOP = 4, 
    }
    /// <summary>
    /// Starts at INIT (0) unless set in the inspector; Update only acts in RUNNING and STOP.
    /// </summary>
    public State currstate;

    /// <summary>
    /// Seconds for one full sweep from 0 to 1; _deltaValue is its inverse, so a duration of 2 gives
    /// 0.5 per second.
    /// </summary>
    private float _duration = 1.0f;     // 力條一次循環跑完所需要的時間
    public float minBurst = 0.15f;      // 爆擊區最小值
    public float maxBurst = 0.4f;       // 爆擊區最大值
    /// <summary>
    /// Length of the last section of the bar, past the great zone; an indicator stopping inside it
    /// yields result 0.
    /// </summary>
    private float _burstRatio = 0.1f;   // 爆擊區佔比(隨機)
    public float minExcellentBurst = 0.2f;      // 爆擊區最小值
    public float maxExcellentBurst = 0.4f;    // 爆擊區最大值
    private float _burstExcellentRatio = 0.1f; // 卓越爆擊區佔比(隨機)

    /// <summary>
    /// Fraction of the whole bar covered by the great zone, excellent included; _excellentRation is
    /// the share of that zone that is excellent.
    /// </summary>
    private float _greatAndExcellentRation = 0.5f;
    private float _excellentRation = 0.3f;
    /// <summary>
    /// Five section lengths that sum to 1, walked in order by GetResult; null until UpdateContent
    /// first runs, in which case GetResult returns 0.
    /// </summary>
    private float[] _barSectionValue;

    private float _currentValue = 0;

    public RectTransform rtBaseBar;         // 底條 RectTransform
    private float _barTotalLength;          // 底條長度
    private float _deltaValue {             // 上面兩者相除 = 一瞬間數值改變量
        get {return 1f/_duration;}
    }

    public RectTransform rtGreatBar;        // 綠條 RectTransform
    public RectTransform rtExcellentBar;    // 綠條 RectTransform
    public RectTransform rtIndicator;       // 力條指示器 RectTransform

    public RectTransform rtImageResult;     // result 顯示用物件 RectTransform
    private Image _imageResult;             // result 圖片 image
    public Sprite goodSprite;               // good圖
    public Sprite goodSpriteZh;               // good圖
    public Sprite goodSpriteVn;               // good圖
    public Sprite greatSprite;              // great圖
    public Sprite greatSpriteZh;              // great圖
    public Sprite greatSpriteVn;              // great圖
    public Sprite excellentSprite;          // excellent圖
    public Sprite excellentSpriteZh;          // excellent圖
    public Sprite excellentSpriteVn;          // excellent圖
    /// <summary>
    /// Seconds left before onPopResultFinish; set to 0.5 only for results 1 and 2, so after result
    /// 0 it is already spent on the next frame.
    /// </summary>
    private float _resultAniDuration;

    private void Awake(){
        // The base bar's width is the pixel length that a value of 1 maps to.
        _barTotalLength = rtBaseBar.sizeDelta.x;
        rtIndicator.anchoredPosition = Vector2.zero;

        _imageResult = rtImageResult.GetComponent<Image>();

        // Builds the section table from the default ratios, so GetResult works before
        // SetChargePowBarValue is ever called.
        UpdateContent();
    }

    private void Update(){
        switch(currstate){
            case State.RUNNING:
                // For example, a duration of 1 and a frame step of 0.02 s add 0.02.
                _currentValue += _deltaValue * RealTime.deltaTime;

                // A value of 0.5 on a bar 400 wide puts the indicator at x = 200.
                rtIndicator.anchoredPosition = new Vector2(_barTotalLength * _currentValue, 0f);

                // The value can overshoot 1 by one frame's step; GetResult then runs past all five
                // sections and lands on zone 4.
                if(_currentValue >= 1){
                    Stop();
                }
            break;
            case State.STOP:
                // Once the countdown is spent, PopResultFinish runs on every frame that the state
                // stays STOP.
                if(_resultAniDuration > 0){
                    _resultAniDuration -= RealTime.deltaTime;
                }
                else{
                    PopResultFinish();
                }
            break;
        }
    }

    /// <summary>
    /// Listeners get the same 0/1/2 value that picks the sprite, before the sprite is shown.
    /// </summary>
    public delegate void OnStop(int resultId);
    public event OnStop onStop;
    
    public delegate void OnPopResultFinish();
    public event OnPopResultFinish onPopResultFinish;

    private void ChangeState (State newstate) {
        // Asking for the current state does nothing, so calling Reset while IDLE rerolls nothing.
        if(newstate != currstate){
            State prestate = currstate;
            currstate = newstate;
                
            switch(currstate){
                case State.NULL :
                    // 隱藏
                    if(prestate != State.NULL){
                        gameObject.SetActive(false);
                    }
                break;
                case State.IDLE :
                    // 開啟顯示
                    if(prestate == State.NULL){
                        gameObject.SetActive(true);
                    }

                    // 重置力條值
                    _burstRatio = Random.Range(minBurst, maxBurst);
                    _burstExcellentRatio = Random.Range(minExcellentBurst, maxExcellentBurst);
                    // Value and indicator return to the start of the bar.
                    _currentValue = 0;
                    rtIndicator.anchoredPosition = Vector2.zero;

                    // 關閉結果顯示
                    rtImageResult.DOKill();
                    // Killing the tween first keeps an unfinished pop-in from growing the image
                    // back after it is collapsed to zero size.
                    rtImageResult.sizeDelta = Vector2.zero;
                break;
                case State.RUNNING :
                    // RUNNING is refused while hidden by restoring NULL; from INIT, IDLE or STOP
                    // it is accepted.
                    if(prestate == State.NULL){
                        currstate = prestate;
                    }
                break;
                case State.STOP :
                    // 先執行OnStop，準備取得滑鼠座標等動作
                    if(prestate != State.RUNNING){
                        currstate = prestate;
                    }
                    else{
                        int resultVal = GetResult();

                        if(onStop != null){
                            onStop(resultVal);
                        }

                        // 顯示結果
                        switch(resultVal){
                            // Result 0 shows no sprite and leaves the countdown untouched.
                            case 0 :
                            break;
                            case 1 :
                                // Only "Chinese" and "Vietnam" pick a localized sprite; every
                                // other language gets the default one.
                                if(K_Localization.language == "Chinese"){
                                    _imageResult.sprite = goodSpriteZh;
                                }
                                else if(K_Localization.language == "Vietnam"){
                                    _imageResult.sprite = goodSpriteVn;
                                }
                                else{
                                    _imageResult.sprite = goodSprite;
                                }                                
                                // The size comes from the default sprite's texture rect whichever
                                // variant was chosen; From() then grows the image from zero to it
                                // over 0.1 s, and SetUpdate(true) makes the tween ignore
                                // Time.timeScale.
                                rtImageResult.sizeDelta = new Vector2(goodSprite.textureRect.width, goodSprite.textureRect.height);
                                rtImageResult.DOSizeDelta(Vector2.zero, 0.1f).From().SetUpdate(true);
                                // Half a second of display before onPopResultFinish.
                                _resultAniDuration = 0.5f;
                            break;
                            case 2 :
                                if(K_Localization.language == "Chinese"){
                                    _imageResult.sprite = excellentSpriteZh;
                                }
                                else if(K_Localization.language == "Vietnam"){
                                    _imageResult.sprite = excellentSpriteVn;
                                }
                                else{
                                    _imageResult.sprite = excellentSprite;
                                }
                                rtImageResult.sizeDelta = new Vector2(excellentSprite.textureRect.width, excellentSprite.textureRect.height);
                                rtImageResult.DOSizeDelta(Vector2.zero, 0.1f).From().SetUpdate(true);
                                _resultAniDuration = 0.5f;
                            break;
                        }
                    }
                break;
            }
        }
    }

    private void PopResultFinish () {
        Debug.Log("#### PopResultFinish");

        if(onPopResultFinish != null){
            onPopResultFinish();
        }
    }

    // 更新顯示內容
    private void UpdateDisplayContent () {
        // Every size derives from the base bar length, with the height fixed at 50. For example,
        // length 400 with ratios 0.5 and 0.3 gives a great bar 200 wide and an excellent bar 60
        // wide, each shifted left by its burst ratio of the width it is measured against.
        rtGreatBar.anchoredPosition = new Vector2(-_barTotalLength * _burstRatio, 0f);
        rtGreatBar.sizeDelta = new Vector2(_barTotalLength * _greatAndExcellentRation, 50f);
        rtExcellentBar.anchoredPosition = new Vector2(-rtGreatBar.sizeDelta.x * _burstExcellentRatio, 0f);
        rtExcellentBar.sizeDelta = new Vector2(rtGreatBar.sizeDelta.x * _excellentRation, 50f);
    }

    private void UpdateContent () {
        _barSectionValue = new float[5];
        _barSectionValue[4] = 1f * _burstRatio;
        _barSectionValue[3] = _greatAndExcellentRation * _burstExcellentRatio;
        _barSectionValue[2] = _greatAndExcellentRation * _excellentRation;
        _barSectionValue[1] = _greatAndExcellentRation - _barSectionValue[2];
        // With the defaults 0.1, 0.5, 0.1 and 0.3, the sections are [0.35, 0.35, 0.15, 0.05, 0.1]:
        // 0.35 before the great zone, great, excellent, great again, then the final burst.
        _barSectionValue[0] = 1f - _barSectionValue[1] - _barSectionValue[2] - _barSectionValue[3] - _barSectionValue[4];

        UpdateDisplayContent();
    }

    // 設為自動依選手資料裝載
    public void SetChargePowBarValue (FootballerData footballerData, float duration = 1.0f) {
        // Shooting alone and shooting plus power feed the two formulas below.
        float _shootValue = footballerData.totalShooting; // 射門力
        float _powValue = _shootValue + footballerData.totalPower; // 總力量

        switch(footballerData.displayPosition){
            case FootballerData.DisplayPosistion.FW:
            case FootballerData.DisplayPosistion.MF:
                // Min(...,0) caps the penalty, so combined stats of 1000 or more give the full
                // 0.45. For example, shooting 300 with power 300 gives (300-500)/450 = -0.444,
                // squared times 0.25 is 0.049, so the ratio is 0.401.
                _greatAndExcellentRation = 0.45f - Mathf.Pow(Mathf.Min(_powValue/2 - 500, 0)/450, 2) * 0.25f;
                _excellentRation = 0.4f - Mathf.Pow(Mathf.Min(_shootValue/_powValue - 0.6f, 0)/0.45f, 4) * 0.25f;
            break;
            case FootballerData.DisplayPosistion.DF:
                _greatAndExcellentRation = 0.45f - Mathf.Pow(Mathf.Min(_powValue/2 - 500, 0)/450, 2) * 0.25f;
                _excellentRation = 0.4f - Mathf.Pow(Mathf.Min(_shootValue/_powValue - 0.6f, 0)/0.45f, 4) * 0.25f;
                // Defenders get 75% of the excellent share that forwards and midfielders would.
                _excellentRation = _excellentRation * 0.75f;
            break;
            // Goalkeepers divide by 8 instead of 2, so the great zone only reaches 0.45 at
            // combined stats of 4000.
            case FootballerData.DisplayPosistion.GK:
                // 強制為肉條
                _greatAndExcellentRation = 0.45f - Mathf.Pow(Mathf.Min(_powValue/8 - 500, 0)/450, 2) * 0.25f;
                _excellentRation = 0.4f - Mathf.Pow(Mathf.Min(_shootValue/_powValue - 0.6f, 0)/0.45f, 4) * 0.25f;
            break;
            default :
                // Other positions get no excellent zone and keep the previous great ratio.
                _excellentRation = 0;
            break;
        }

        // A low shooting share can push the excellent ratio below zero: shooting 0 gives
        // (-0.6/0.45)^4 × 0.25 ≈ 0.79, so 0.4 - 0.79 is clamped to 0.
        if(_excellentRation < 0){
            _excellentRation = 0;
        }

        _duration = duration;

        // Rebuilds the sections with whatever burst ratios the last IDLE rolled.
        UpdateContent();
    }

    /// <summary>
    /// Entering IDLE also reactivates the object if it was hidden.
    /// </summary>
    public void ShowChargePowBar () {
        Reset();
    }

    public void HideChargePowBar () {
        ChangeState(State.NULL);
    }

    // 重置並啟動
    public void ResetAndRun () {
        // Run right after Reset starts from value 0 with freshly rolled burst ratios.
        Reset();
        Run();
    }

    // 重置
    public void Reset () {
        ChangeState(State.IDLE);
    }

    // 啟動
    public void Run () {
        ChangeState(State.RUNNING);
    }

    // 停止並輸出結果
    public void Stop () {
        ChangeState(State.STOP);
    }

    public int GetResult () {
        if(_barSectionValue == null){
            return 0;
        }

        // Subtracts each section in turn and returns the first index where the remainder drops to
        // 0 or below. With the default table, 0.6 leaves 0.25 then -0.1, giving index 1; 0.8 gives
        // index 2; and 0.3 gives index 0.
        int resultID = 4;
        float count = _currentValue;
        for(int i=0;i<5;i++){
            count = count - _barSectionValue[i];

            if(count <= 0){
                resultID = i;
                break;
            }
        }

        // Both great parts map to 1 and excellent maps to 2; stopping too early (0) or in the
        // final burst (4) both give 0.
        switch(resultID) {
            case 0 :
                // 差點沒反應
                return 0;
            case 1 :
            case 3 :
                // 很好(+偏移值)
                return 1;
            case 2 :
                // 優異(+偏移值)
                return 2;
            case 4 :
                // 超爆
                return 0;
        }
        return 0;
    }
}
