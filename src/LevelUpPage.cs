/*
 * Shows a footballer's training result: before and after stats, an experience bar that steps
 * through each level gained, optional breakthrough bonus columns, and then a return to the parent
 * page. A caller passes the JSON data to SetupLevelupDetail. That fills the texts and starts
 * PlaySuccessEffect, which plays one of three success animations. When the animation finishes,
 * SuccessEffectComplete points the bar at the first level entry. Each time the bar finishes,
 * OnExpSliderAniComplete either advances a level through PlayLevelupEffect or moves on to the
 * breakthrough or end stage. All of these steps coordinate through currentState and _listLvUpInfo,
 * which is consumed from the front, and a tap on the background can skip straight to the final
 * values or close the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class LevelUpPage : SubPage {

	/// <summary>
	/// Snapshot taken before training. Its displayPosition decides whether every Update* method
	/// shows goalkeeper or field-player stats.
	/// </summary>
	private FootballerData _beforeTrainData;
	/// <summary>
	/// Snapshot taken after training. It is shown on skip and on breakthrough, and PageOut hands it
	/// to a TrainPage parent.
	/// </summary>
	private FootballerData _afterTrainData;

	private Image _imageSkipBG;
	/// <summary>
	/// Each Text in these lists is matched to an ability by the last character of its object name,
	/// which must be a digit; the Update* methods handle 1 to 7.
	/// </summary>
	private List<Text> _listTextTitle;
	private List<Text> _listTextAbility;
	private List<Text> _listTextAddAbility;
	private List<Text> _listTextLvUpAbility;
	private List<Text> _listTextLvUpAddAbility;
	private CountingSlider _sliderExp;
	private Text _textCurrentLv;
	private Text _textAfterLv;
	private Text _textLevelUp;
	private Text _textSkip;
	private AnimationCallBack _levelupEffect;
	private AnimationCallBack _success1Effect;
	private AnimationCallBack _success2Effect;
	private AnimationCallBack _success3Effect;
	private AnimationCallBack _breakThroughEffect;
	private RectTransform _rtLevelUp;
	private RectTransform _rtBG;
	private GameObject _addAbilityGO;
	private GameObject _lvUpAddAbilityGO;
	private PreviewModelSetup _pmSetup;

	/// <summary>
	/// Holds one entry per level step, read from the setup JSON. Index 0 is the level currently
	/// shown, and PlayLevelupEffect removes it to reach the next one, so a Count above 1 means
	/// another level-up remains.
	/// </summary>
	private List<LevelUpInfo> _listLvUpInfo = new List<LevelUpInfo>();

	/// <summary>
	/// The values 0, 1 and 2 select the plain, S and SS success effect and sound. Any other value
	/// activates none of them.
	/// </summary>
	private int successLevel;

	/// <summary>
	/// The normal progression is SuccessState, then ExpBarState, then BreakThroughState (optional),
	/// then EndState. Taps act only in ExpBarState and EndState.
	/// </summary>
	private enum TrainState {
		None,
		SuccessState,
		ExpBarState,
		BreakThroughState,
		EndState
	}
	private TrainState currentState;
	/// <summary>
	/// A value of exactly 1 plays the breakthrough effect before ending; any other value goes
	/// straight to EndState.
	/// </summary>
	private int breakThrough;

	/// <summary>
	/// Flat copy of base, Add and Core stats. It can be built from a JSON level entry or from a
	/// FootballerData, so the text updaters take a single type.
	/// </summary>
	private class LevelUpInfo {
		public int exp;
		public int level;
		public int stamina;				//スタミナ
		public int power;				//パワー
		public int shooting;			//シュート
		public int dribbling;			//ドリブル
		public int passing;				//パス
		public int blocking;			//タックル
		public int speed;				//スピード
		public int gkSaving;			//キャッチ
		public int gkPKSaving;			//PKセーブ
		public int gkRespone;			//リスポンス
		public int gkPass;				//キック
		public int staminaAdd;				
		public int powerAdd;				
		public int shootingAdd;			
		public int dribblingAdd;		
		public int passingAdd;				
		public int blockingAdd;			
		public int speedAdd;				
		public int gkSavingAdd;
		public int gkPKSavingAdd;			
		public int gkResponeAdd;
		public int gkPassAdd;
		public int staminaCore;				
		public int powerCore;				
		public int shootingCore;			
		public int dribblingCore;			
		public int passingCore;				
		public int blockingCore;			
		public int speedCore;				
		public int gkSavingCore;
		public int gkPKSavingCore;			
		public int gkResponeCore;
		public int gkPassCore;
		public int expRequired;

		public LevelUpInfo(JSONNode jsonNode) {
			exp = jsonNode["exp"].AsInt;
			// Used as the divisor when the bar fraction is computed, for example exp 60 with
			// expRequired 120 gives 0.5.
			expRequired = jsonNode["required_exp_to_next_lv"].AsInt;
			level = jsonNode["level"].AsInt;
			stamina = jsonNode["sta"].AsInt;
			power = jsonNode["pow"].AsInt;
			shooting = jsonNode["sht"].AsInt;
			dribbling = jsonNode["dri"].AsInt;
			passing = jsonNode["pas"].AsInt;
			blocking = jsonNode["blk"].AsInt;
			speed = jsonNode["spd"].AsInt;
			gkSaving = jsonNode["gk_sav"].AsInt;
			gkPKSaving = jsonNode["gk_pk_sav"].AsInt;
			gkRespone = jsonNode["gk_rsd"].AsInt;
			gkPass = jsonNode["gk_pas"].AsInt;
			staminaAdd = jsonNode["sta_add"].AsInt;
			powerAdd = jsonNode["pow_add"].AsInt;
			shootingAdd = jsonNode["sht_add"].AsInt;
			dribblingAdd = jsonNode["dri_add"].AsInt;
			passingAdd = jsonNode["pas_add"].AsInt;
			blockingAdd = jsonNode["blk_add"].AsInt;
			speedAdd = jsonNode["spd_add"].AsInt;
			gkSavingAdd = jsonNode["gk_sav_add"].AsInt;
			gkPKSavingAdd = jsonNode["gk_pk_sav_add"].AsInt;
			gkResponeAdd = jsonNode["gk_rsd_add"].AsInt;
			gkPassAdd = jsonNode["gk_pas_add"].AsInt;
			staminaCore = jsonNode["sta_core"].AsInt;
			powerCore = jsonNode["pow_core"].AsInt;
			shootingCore = jsonNode["sht_core"].AsInt;
			dribblingCore = jsonNode["dri_core"].AsInt;
			passingCore = jsonNode["pas_core"].AsInt;
			blockingCore = jsonNode["blk_core"].AsInt;
			speedCore = jsonNode["spd_core"].AsInt;
			gkSavingCore = jsonNode["gk_sav_core"].AsInt;
			gkPKSavingCore = jsonNode["gk_pk_sav_core"].AsInt;
			gkResponeCore = jsonNode["gk_rsd_core"].AsInt;
			gkPassCore = jsonNode["gk_pas_core"].AsInt;		
		}

		/// <summary>
		/// Copies the same fields from a full FootballerData, so the before and after snapshots can
		/// be shown through the same updaters as the JSON level entries.
		/// </summary>
		public LevelUpInfo(FootballerData data) {
			exp = data.exp;
			expRequired = data.expRequired;
			level = data.level;
			stamina = data.stamina;
			power = data.power;
			shooting = data.shooting;
			dribbling = data.dribbling;
			passing = data.passing;
			blocking = data.blocking;
			speed = data.speed;
			gkSaving = data.gkSaving;
			gkPKSaving = data.gkPKSaving;
			gkRespone = data.gkRespone;
			gkPass = data.gkPass;
			staminaAdd = data.staminaAdd;
			powerAdd = data.powerAdd;
			shootingAdd = data.shootingAdd;
			dribblingAdd = data.dribblingAdd;
			passingAdd = data.passingAdd;
			blockingAdd = data.blockingAdd;
			speedAdd = data.speedAdd;
			gkSavingAdd = data.gkSavingAdd;
			gkPKSavingAdd = data.gkPKSavingAdd;
			gkResponeAdd = data.gkResponeAdd;
			gkPassAdd = data.gkPassAdd;
			staminaCore = data.staminaCore;
			powerCore = data.powerCore;
			shootingCore = data.shootingCore;
			dribblingCore = data.dribblingCore;
			passingCore = data.passingCore;
			blockingCore = data.blockingCore;
			speedCore = data.speedCore;
			gkSavingCore = data.gkSavingCore;
			gkPKSavingCore = data.gkPKSavingCore;
			gkResponeCore = data.gkResponeCore;
			gkPassCore = data.gkPassCore;
		}

	}

	/// <summary>
	/// Resolves child objects by fixed paths, so a renamed child makes Find return null and
	/// GetComponent then throws. All animation and slider callbacks are wired here, which means
	/// SetupLevelupDetail must run after Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		_imageSkipBG = transform.Find("ImageBG/ImageSkipBg").GetComponent<Image>();
		_listTextTitle = new List<Text>(transform.Find("ImageBG/AbilityTitleVLayout").GetComponentsInChildren<Text>());
		_listTextAbility = new List<Text>(transform.Find("ImageBG/AbilityHLayout/AbilityVLayout").GetComponentsInChildren<Text>());
		_listTextAddAbility = new List<Text>(transform.Find("ImageBG/AbilityHLayout/AddAbilityVLayout").GetComponentsInChildren<Text>());
		_listTextLvUpAbility = new List<Text>(transform.Find("ImageBG/LvUpAbilityHLayout/LvUpAbilityVLayout").GetComponentsInChildren<Text>());
		_listTextLvUpAddAbility = new List<Text>(transform.Find("ImageBG/LvUpAbilityHLayout/LvUpAddAbilityVLayout").GetComponentsInChildren<Text>());
		_sliderExp = transform.Find("ImageBG/ImageSubBg/SliderExp").GetComponent<CountingSlider>();
		// Completion of the bar animation drives the level-step sequence.
		_sliderExp.onAniCompleteCallback = OnExpSliderAniComplete;
		_sliderExp.isPlaySound = true;
		_textCurrentLv = transform.Find("ImageBG/ImageSubBg/TextCurrentLv").GetComponent<Text>();
		_textAfterLv = transform.Find("ImageBG/ImageSubBg/TextAfterLv").GetComponent<Text>();
		_textLevelUp = transform.Find("ImageBG/TextLevelUp").GetComponent<Text>();
		// Kept hidden until PlayLevelupEffect shows it.
		_textLevelUp.gameObject.SetActive(false);
		_textSkip = transform.Find("ImageBG/ImageSkipBg/TextSkipTitle").GetComponent<Text>();
		_levelupEffect = transform.Find("ImageBG/LevelUp").GetComponent<AnimationCallBack>();
		_levelupEffect.onAniCompleteCallback = LevelUpEffectComplete;
		// "Vietnam" selects the _viet effects, "Chinese" the unsuffixed ones, and any other
		// language the _en ones. Each branch wires the same callbacks.
		if(K_Localization.language == "Vietnam")
		{
			_success1Effect = transform.Find("ImageBG/Success_viet").GetComponent<AnimationCallBack>();
			_success1Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success2Effect = transform.Find("ImageBG/S.Success_viet").GetComponent<AnimationCallBack>();
			_success2Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success3Effect = transform.Find("ImageBG/SS.Success_viet").GetComponent<AnimationCallBack>();
			_success3Effect.onAniCompleteCallback = SuccessEffectComplete;
			_breakThroughEffect = transform.Find("ImageBG/BreakThrough_viet").GetComponent<AnimationCallBack>();
			_breakThroughEffect.onAniCompleteCallback = BreakThroughEffectComplete;
		}else if( K_Localization.language == "Chinese")
		{
			_success1Effect = transform.Find("ImageBG/Success").GetComponent<AnimationCallBack>();
			_success1Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success2Effect = transform.Find("ImageBG/S.Success").GetComponent<AnimationCallBack>();
			_success2Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success3Effect = transform.Find("ImageBG/SS.Success").GetComponent<AnimationCallBack>();
			_success3Effect.onAniCompleteCallback = SuccessEffectComplete;
			_breakThroughEffect = transform.Find("ImageBG/BreakThrough").GetComponent<AnimationCallBack>();
			_breakThroughEffect.onAniCompleteCallback = BreakThroughEffectComplete;
		}
		else
		{
			_success1Effect = transform.Find("ImageBG/Success_en").GetComponent<AnimationCallBack>();
			_success1Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success2Effect = transform.Find("ImageBG/S.Success_en").GetComponent<AnimationCallBack>();
			_success2Effect.onAniCompleteCallback = SuccessEffectComplete;
			_success3Effect = transform.Find("ImageBG/SS.Success_en").GetComponent<AnimationCallBack>();
			_success3Effect.onAniCompleteCallback = SuccessEffectComplete;
			_breakThroughEffect = transform.Find("ImageBG/BreakThrough_en").GetComponent<AnimationCallBack>();
			_breakThroughEffect.onAniCompleteCallback = BreakThroughEffectComplete;
		}
		// These are the bonus columns, hidden in SetupLevelupDetail when the player has no
		// breakthrough values.
		_addAbilityGO = transform.Find("ImageBG/AbilityHLayout/AddAbilityVLayout").gameObject;
		_lvUpAddAbilityGO = transform.Find("ImageBG/LvUpAbilityHLayout/LvUpAddAbilityVLayout").gameObject;

		_rtLevelUp = transform.Find("ImageBG/TextLevelUp").GetComponent<RectTransform>();
		_rtBG = transform.Find("ImageBG").GetComponent<RectTransform>();		

		// Music stays off while this page is open; OnLeave starts the title loop again.
		Singleton<SoundManager>.Instance.StopBGM();
	}

	protected override void Start()
	{
		base.Start();

		// The skip prompt blinks forever. Each 3-second cycle is a 1-second pause, a 1-second fade
		// out and a 1-second fade in.
		DOTween.Sequence().Append(_imageSkipBG.DOFade(0.0f, 1.0f))
							.Append(_imageSkipBG.DOFade(1.0f, 1.0f))
							.SetLoops(-1)
							.PrependInterval(1.0f);

		DOTween.Sequence().Append(_textSkip.DOFade(0.0f, 1.0f))
							.Append(_textSkip.DOFade(1.0f, 1.0f))
							.SetLoops(-1)
							.PrependInterval(1.0f);


		// GetType() equality matches TrainPage exactly, so a subclass of TrainPage would not have
		// its title and menu hidden here. PageOut brings them back.
		if (parentPage.GetType() == typeof(TrainPage)) {
			var pageEx = (TrainPage)parentPage;
			pageEx.TitleAndMenuOut();
		}

	}

	protected override void Update()
	{
		base.Update();

	}

	/// <summary>
	/// Uses From() so the background starts at x equal to the reference width and slides back to
	/// its laid-out position.
	/// </summary>
	public override void PageIn(float duration = 0.5f, float delay = 0.0f)
	{
		MainScene scene = GameObject.FindObjectOfType<MainScene>();
        scene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;

		// OnPageInAniFinish is called once the slide completes.
		_rtBG.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0.0f)
	{
		_canvasGroup.blocksRaycasts = false;

		// Slides the background out to x equal to the reference width before OnPageOutAniFinish
		// runs.
		_rtBG.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);

		if (parentPage.GetType() == typeof(TrainPage)) {
			var pageEx = (TrainPage)parentPage;
			// Gives the parent the post-training snapshot so that its selection shows the new
			// stats.
			pageEx.selectedFootballer = _afterTrainData;
			pageEx.TitleAndMenuIn();
		}

	}

	/// <summary>
	/// Only the button named "ImageBG" is handled. In None, SuccessState or BreakThroughState a tap
	/// does nothing.
	/// </summary>
	public override void OnBtnClicked(Button button)
	{
		if (button.name == "ImageBG") {
			if (currentState == TrainState.EndState) {
				PageOut();
			} else if (currentState == TrainState.ExpBarState) {
				// Jumps the labels, bar and stats to the after-training values, then makes the
				// same breakthrough-or-end choice that the animation callbacks make.
				SkipToFinalAbility();

				if (breakThrough == 1) {
					if (currentState != TrainState.BreakThroughState) {
						currentState = TrainState.BreakThroughState;
						PlayBreakThroughEffect();
					}
				}else{
					currentState = TrainState.EndState;
				}

			}
		}
	}

	/// <summary>
	/// Destroys the preview model created in SetupLevelupDetail, if one was created, before the
	/// base class handles leaving.
	/// </summary>
	public override void OnLeave()
	{
		if (_pmSetup != null) {
			Destroy(_pmSetup.gameObject);
		}

		base.OnLeave();
		Singleton<SoundManager>.Instance.PlayBGM("music_title_loop");
	}

	/// <summary>
	/// Caller supplies the level-step array, the before and after player nodes, the breakthrough
	/// flag and the success tier. The method builds the snapshots and level entries, spawns a
	/// preview model from the before data, fills every column with before values, and finally
	/// starts the effect coroutine.
	/// </summary>
	public void SetupLevelupDetail(JSONNode lvUpjsonNode, JSONNode beforeDataNode, JSONNode afterDataNode, int breakthrough, int sLevel) {
		breakThrough = breakthrough;
		successLevel = sLevel;
		_beforeTrainData = new FootballerData(beforeDataNode);
		_afterTrainData = new FootballerData(afterDataNode);
		// Appends one LevelUpInfo per array element, in array order.
		foreach (JSONNode info in lvUpjsonNode.AsArray) {
			_listLvUpInfo.Add(new LevelUpInfo(info));
		}
		
		_pmSetup = Util.SetupPreviewModel(_beforeTrainData, false, true);

		// The float cast avoids integer division. For example, 30 / 120 gives 0.25 instead of 0,
		// and an expRequired of 0 yields Infinity or NaN instead of throwing.
		_sliderExp.from = (float)_beforeTrainData.exp / _beforeTrainData.expRequired;

		UpdateAbilityTtitle();
		UpdateAbilityText();
		// Until a level-up happens, the "after" column shows the same numbers as the "before"
		// column.
		UpdateAbilityLvUpText(new LevelUpInfo(_beforeTrainData));

		// staminaAdd is the only field tested to decide whether the bonus columns are shown.
		if (_beforeTrainData.staminaAdd > 0) {
			//ブレイクスルー可
			UpdateAbilityAddText();
			UpdateAbilityLvUpAddText(new LevelUpInfo(_beforeTrainData));
		} else {
			//ブレイクスルー不可
			_addAbilityGO.SetActive(false);
			_lvUpAddAbilityGO.SetActive(false);
		}

		// Both labels start at the before level; only _textAfterLv changes later.
		if (_beforeTrainData.level >= _beforeTrainData.max_level) {
			_textCurrentLv.text = "LV  MAX";
			_textAfterLv.text = "LV  MAX";
		} else {
			_textCurrentLv.text = "LV  " + _beforeTrainData.level;
			_textAfterLv.text = "LV  " + _beforeTrainData.level;
		}

		StartCoroutine(PlaySuccessEffect());
	
	}

	/// <summary>
	/// During the 1-second wait currentState is still None, so taps are ignored. Completion of the
	/// chosen effect calls SuccessEffectComplete.
	/// </summary>
	IEnumerator PlaySuccessEffect() {
		yield return new WaitForSeconds(1.0f);

		currentState = TrainState.SuccessState;
		if(successLevel == 0)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("suc01_ver2");
			// The preview model's animation trigger matches the effect tier.
			_pmSetup.SetAnimationTrigger("level_1");
			_success1Effect.gameObject.SetActive(true);
		}else if(successLevel == 1)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("suc02_ver2");
			_pmSetup.SetAnimationTrigger("level_2");
			_success2Effect.gameObject.SetActive(true);
		}else if(successLevel == 2)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("suc03_ver2");
			_pmSetup.SetAnimationTrigger("level_3");
			_success3Effect.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Aims the bar at the first level entry's fraction, for example exp 90 with expRequired 120
	/// gives 0.75. An empty list skips the bar entirely and goes to breakthrough or end.
	/// </summary>
	void SuccessEffectComplete(AnimationCallBack callback)
	{
		if (_listLvUpInfo.Count > 0) {
			LevelUpInfo info = _listLvUpInfo[0];
			_sliderExp.to = (float)info.exp / info.expRequired;
			// The state moves only from SuccessState, so a late callback cannot pull a skipped or
			// finished page back to ExpBarState.
			if (currentState == TrainState.SuccessState) {
				currentState = TrainState.ExpBarState;
			}
		} else {
			//ブレイクスルー演出。
			if (breakThrough == 1) {
				if (currentState != TrainState.BreakThroughState) {
					currentState = TrainState.BreakThroughState;
					PlayBreakThroughEffect();
				}
			} else {
				//演出終了
				currentState = TrainState.EndState;
			}
		}
	}


	/// <summary>
	/// Fires whenever the bar finishes animating. With entries [L5, L6] the first completion steps
	/// to L6; the next one sees a Count of 1 and ends or breaks through.
	/// </summary>
	void OnExpSliderAniComplete(CountingSlider slider) {
		if (_listLvUpInfo.Count > 1) {
			//レベルアップ演出
			if (currentState == TrainState.ExpBarState) {
				PlayLevelupEffect();
			}
		} else {
			//ブレイクスルー演出
			if (breakThrough == 1) {
				// This guard keeps the breakthrough effect from starting twice while it is already
				// playing.
				if (currentState != TrainState.BreakThroughState) {
					currentState = TrainState.BreakThroughState;
					PlayBreakThroughEffect();
				}
			} else {
				//演出終了
				currentState = TrainState.EndState;
			}
		}
	}

	/// <summary>
	/// Advances one level: it shows the level-up effect and text, drops the current entry, shows
	/// the next entry's stats and level, and restarts the bar from empty.
	/// </summary>
	void PlayLevelupEffect() {
		//エフェクト
		_levelupEffect.gameObject.SetActive(true);
		_textLevelUp.gameObject.SetActive(true);
		// From() starts the text at local y 0 and full alpha, then tweens both back to their set
		// values over 1 second.
		_rtLevelUp.DOLocalMoveY(0.0f, 1.0f).From();
		_textLevelUp.DOFade(1.0f, 1.0f).From();

		//次レベル情報より
		_listLvUpInfo.RemoveAt(0);
		LevelUpInfo info = _listLvUpInfo[0];
		UpdateAbilityLvUpText(info);
		// The MAX check uses the before snapshot's max_level, while SkipToFinalAbility uses the
		// after snapshot's.
		if (info.level >= _beforeTrainData.max_level) {
			_textAfterLv.text = "LV  MAX";
		} else {
			_textAfterLv.text = "LV  " + info.level;
		}
		// The bar restarts at 0 because the new level's experience counts from empty, for example
		// 0 up to 20/150 ≈ 0.13.
		_sliderExp.from = 0.0f;
		_sliderExp.to = (float)info.exp / info.expRequired;

		Singleton<SoundManager>.Instance.PlaySoundEffect("levelup_char");

	}

	/// <summary>
	/// Deactivates the effect and its text so the next PlayLevelupEffect can activate them again.
	/// </summary>
	void LevelUpEffectComplete(AnimationCallBack callback) {
		callback.gameObject.SetActive(false);
		_textLevelUp.gameObject.SetActive(false);
	}

	/// <summary>
	/// Swaps the visible success effect for the breakthrough effect and plays its sound.
	/// BreakThroughEffectComplete later sets EndState.
	/// </summary>
	void PlayBreakThroughEffect() {
		_breakThroughEffect.gameObject.SetActive(true);
		if(successLevel == 0)
		{
			_success1Effect.gameObject.SetActive(false);
		}else if(successLevel == 1)
		{
			 _success2Effect.gameObject.SetActive(false);
		}else if(successLevel == 2)
		{
			 _success3Effect.gameObject.SetActive(false);
		}
		Singleton<SoundManager>.Instance.PlaySoundEffect("limitbreak_ver2");
		StartCoroutine(BreakThroughUpdateContent());
	}

	/// <summary>
	/// The 1.7-second delay sets when the new bonus values appear during the breakthrough
	/// animation. The bonus column is turned on even if setup hid it because the before data had no
	/// bonus, while the before-bonus column stays hidden.
	/// </summary>
	IEnumerator BreakThroughUpdateContent() {
		yield return new WaitForSeconds(1.7f);
		_lvUpAddAbilityGO.SetActive(true);
		UpdateAbilityLvUpAddText(new LevelUpInfo(_afterTrainData));
	}

	void BreakThroughEffectComplete(AnimationCallBack callback) {
		//演出終了
		currentState = TrainState.EndState;
	}

	/// <summary>
	/// Setting from and to to the same fraction parks the bar at its final position, for example
	/// 45/200 = 0.225 for both.
	/// </summary>
	void SkipToFinalAbility() {
		if (_afterTrainData.level >= _afterTrainData.max_level) {
			_textAfterLv.text = "LV  MAX";
		} else {
			_textAfterLv.text = "LV  " + _afterTrainData.level;
		}
		_sliderExp.from = (float)_afterTrainData.exp / _afterTrainData.expRequired;
		_sliderExp.to = (float)_afterTrainData.exp / _afterTrainData.expRequired;
		// Silences the counting sound for any remaining bar animation.
		_sliderExp.isPlaySound = false;
		_levelupEffect.gameObject.SetActive(false);
		UpdateAbilityLvUpText(new LevelUpInfo(_afterTrainData));

	}

	/// <summary>
	/// Reads the last character of each title's name: "Text4" gives 4, which shows the tackle label
	/// for field players and the PK-save label for goalkeepers. Slots 1 to 3 are the same for both;
	/// slots 4 to 7 switch. int.Parse throws if the name does not end in a digit, and other digits
	/// leave the title empty.
	/// </summary>
	void UpdateAbilityTtitle() {
		foreach (Text text in _listTextTitle) {
			int abilityNum = int.Parse(text.name.Substring(text.name.Length - 1, 1));
			string s = string.Empty;
			switch (abilityNum) {
				case 1:
				s = K_Localization.Get("stamina_text");
				break;
				case 2:
				s = K_Localization.Get("power_text");
				break;
				case 3:
				s = K_Localization.Get("speed_text");
				break;
				case 4:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					s = K_Localization.Get("tackle_text");
				} else {
					s = K_Localization.Get("savepk_text");
				}
				break;
				case 5:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					s = K_Localization.Get("dribbling_text");
				} else {
					s = K_Localization.Get("save_text");
				}
				break;
				case 6:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					s = K_Localization.Get("pass_text");
				} else {
					s = K_Localization.Get("kick_text");
				}
				break;
				case 7:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					s = K_Localization.Get("shot_text");
				} else {
					s = K_Localization.Get("response_text");
				}
				break;
			}
			text.text = s;
		}
	}

	/// <summary>
	/// Fills the before-stat column from _beforeTrainData with the same slot mapping as the titles.
	/// A digit outside 1 to 7 shows 0.
	/// </summary>
	void UpdateAbilityText() {
		foreach (Text text in _listTextAbility) {
			int abilityNum = int.Parse(text.name.Substring(text.name.Length - 1, 1));
			int value = 0;
			switch (abilityNum) {
				case 1:
					value = _beforeTrainData.stamina;
					break;
				case 2:
					value = _beforeTrainData.power;
					break;
				case 3:
					value = _beforeTrainData.speed;
					break;
				case 4:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = _beforeTrainData.blocking;
					} else {
						value = _beforeTrainData.gkPKSaving;
					}
					break;
				case 5:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = _beforeTrainData.dribbling;
					} else {
						value = _beforeTrainData.gkSaving;
					}
					break;
				case 6:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = _beforeTrainData.passing;
					} else {
						value = _beforeTrainData.gkPass;
					}
					break;
				case 7:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = _beforeTrainData.shooting;
					} else {
						value = _beforeTrainData.gkRespone;
					}
					break;
			}
			// Concatenating with string.Empty turns the int into its decimal text.
			text.text = string.Empty + value;

		}
	}

	/// <summary>
	/// Fills the before-bonus column with a "+" prefix, so 5 shows "+5" and 0 shows "+0".
	/// </summary>
	void UpdateAbilityAddText() {
		foreach (Text text in _listTextAddAbility) {
			int abilityNum = int.Parse(text.name.Substring(text.name.Length - 1, 1));
			int value = 0;
			switch (abilityNum) {
				case 1:
				value = _beforeTrainData.staminaAdd;
				break;
				case 2:
				value = _beforeTrainData.powerAdd;
				break;
				case 3:
				value = _beforeTrainData.speedAdd;
				break;
				case 4:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = _beforeTrainData.blockingAdd;
				} else {
					value = _beforeTrainData.gkPKSavingAdd;
				}
				break;
				case 5:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = _beforeTrainData.dribblingAdd;
				} else {
					value = _beforeTrainData.gkSavingAdd;
				}
				break;
				case 6:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = _beforeTrainData.passingAdd;
				} else {
					value = _beforeTrainData.gkPassAdd;
				}
				break;
				case 7:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = _beforeTrainData.shootingAdd;
				} else {
					value = _beforeTrainData.gkResponeAdd;
				}
				break;
			}
			text.text = "+" + value;
		}
	}

	/// <summary>
	/// Takes any LevelUpInfo, so the same code shows the before values, each level entry and the
	/// after values. Goalkeeper mode always comes from the before snapshot.
	/// </summary>
	void UpdateAbilityLvUpText(LevelUpInfo info) {
		foreach (Text text in _listTextLvUpAbility) {
			int abilityNum = int.Parse(text.name.Substring(text.name.Length - 1, 1));
			int value = 0;
			switch (abilityNum) {
				case 1:
					value = info.stamina;
					break;
				case 2:
					value = info.power;
					break;
				case 3:
					value = info.speed;
					break;
				case 4:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = info.blocking;
					} else {
						value = info.gkPKSaving;
					}
					break;
				case 5:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = info.dribbling;
					} else {
						value = info.gkSaving;
					}
					break;
				case 6:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = info.passing;
					} else {
						value = info.gkPass;
					}
					break;
				case 7:
					if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
						value = info.shooting;
					} else {
						value = info.gkRespone;
					}
					break;
			}
			text.text = string.Empty + value;

		}
	}

	/// <summary>
	/// Fills the after-bonus column. It is called with the before snapshot at setup and with the
	/// after snapshot once a breakthrough has run.
	/// </summary>
	void UpdateAbilityLvUpAddText(LevelUpInfo info) {
		foreach (Text text in _listTextLvUpAddAbility) {
			int abilityNum = int.Parse(text.name.Substring(text.name.Length - 1, 1));
			int value = 0;
			switch (abilityNum) {
				case 1:
				value = info.staminaAdd;
				break;
				case 2:
				value = info.powerAdd;
				break;
				case 3:
				value = info.speedAdd;
				break;
				case 4:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = info.blockingAdd;
				} else {
					value = info.gkPKSavingAdd;
				}
				break;
				case 5:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = info.dribblingAdd;
				} else {
					value = info.gkSavingAdd;
				}
				break;
				case 6:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = info.passingAdd;
				} else {
					value = info.gkPassAdd;
				}
				break;
				case 7:
				if(_beforeTrainData.displayPosition != FootballerData.DisplayPosistion.GK) {
					value = info.shootingAdd;
				} else {
					value = info.gkResponeAdd;
				}
				break;
			}
			// Same "+" formatting as the before-bonus column.
			text.text = "+" + value;
		}
	}

}
