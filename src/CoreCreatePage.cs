/*
 * Plays the combine animation in which the chosen parts merge into the new core. Awake
 * instantiates a language-specific effect prefab under ImageBG and takes the part and core images
 * from it, and CoreCombinePage then fills them through UpdateImage. When the slide-in ends the
 * effect is shown, and its completion callback sets canLeave. After that, a tap on ImageBG slides
 * this page out and returns to CoreCombinePage, resetting its selection. Background music is
 * stopped in Awake and resumed in OnLeave.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class CoreCreatePage : SubPage {

	#region local variable

	private Image _imagePartsA;
	private Image _imagePartsB;
	private Image _imagePartsC;
	private Image _imagePartsD;
	private Image _imagePartsE;
	private Image _imageCore;
	private AnimationCallBack _combineEffect;
	private AnimationCallBack _combineEffectZh;
	private AnimationCallBack _combineEffectEn;

	private RectTransform _rtBG;

	private bool canLeave = false;

	#endregion

	#region life cycle

	protected override void Awake ()
	{
		base.Awake ();
		_rtBG = this.transform.Find ("ImageBG").GetComponent<RectTransform> ();

		// All three branches do the same lookups on a different prefab, so each prefab needs
		// children A to E and Core.
		if(K_Localization.language == "Vietnam")
		{
			GameObject effectObj = Instantiate(Resources.Load("Prefab/Team/TeamCore/CombineEffectViet")) as GameObject;
			effectObj.GetComponent<RectTransform>().SetParent(_rtBG,false);
			_combineEffect = effectObj.GetComponent<AnimationCallBack>();
			_imagePartsA = effectObj.transform.Find ("A").GetComponent<Image>();
			_imagePartsB = effectObj.transform.Find ("B").GetComponent<Image>();
			_imagePartsC = effectObj.transform.Find ("C").GetComponent<Image>();
			_imagePartsD = effectObj.transform.Find ("D").GetComponent<Image>();
			_imagePartsE = effectObj.transform.Find ("E").GetComponent<Image>();
			_imageCore = effectObj.transform.Find ("Core").GetComponent<Image>();
		}
		else if(K_Localization.language == "Chinese")
		{
			GameObject effectObj = Instantiate(Resources.Load("Prefab/Team/TeamCore/CombineEffect")) as GameObject;
			effectObj.GetComponent<RectTransform>().SetParent(_rtBG,false);
			_combineEffect = effectObj.GetComponent<AnimationCallBack>();
			_imagePartsA = effectObj.transform.Find ("A").GetComponent<Image>();
			_imagePartsB = effectObj.transform.Find ("B").GetComponent<Image>();
			_imagePartsC = effectObj.transform.Find ("C").GetComponent<Image>();
			_imagePartsD = effectObj.transform.Find ("D").GetComponent<Image>();
			_imagePartsE = effectObj.transform.Find ("E").GetComponent<Image>();
			_imageCore = effectObj.transform.Find ("Core").GetComponent<Image>();
		}
		else
		{
			GameObject effectObj = Instantiate(Resources.Load("Prefab/Team/TeamCore/CombineEffectEn")) as GameObject;
			effectObj.GetComponent<RectTransform>().SetParent(_rtBG,false);
			_combineEffect = effectObj.GetComponent<AnimationCallBack>();
			_imagePartsA = effectObj.transform.Find ("A").GetComponent<Image>();
			_imagePartsB = effectObj.transform.Find ("B").GetComponent<Image>();
			_imagePartsC = effectObj.transform.Find ("C").GetComponent<Image>();
			_imagePartsD = effectObj.transform.Find ("D").GetComponent<Image>();
			_imagePartsE = effectObj.transform.Find ("E").GetComponent<Image>();
			_imageCore = effectObj.transform.Find ("Core").GetComponent<Image>();
		}

		// The effect stays hidden until StartAnimation, and its completion is what allows leaving.
		_combineEffect.onAniCompleteCallback = AnimationComplete;
		_combineEffect.gameObject.SetActive (false);

		Singleton<SoundManager>.Instance.StopBGM (false);
	}

	protected override void Start () {
		base.Start ();

		// The check is an exact type match, so only a CoreCombinePage parent is told to move its
		// title and menu out.
		if(this.parentPage.GetType() == typeof(CoreCombinePage))
		{
			CoreCombinePage coreCombinePage = (CoreCombinePage)this.parentPage;
			coreCombinePage.TitleAndMenuOut ();
		}
	}
	
	protected override void Update () {
		base.Update ();
	}

	#endregion

	#region public method

	/// <summary>
	/// 畫面進入.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;
		// Slides in from the right, and the effect starts only once the page has landed.
		_rtBG.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From ().SetDelay(delay).OnComplete(new TweenCallback(StartAnimation));
	}

	/// <summary>
	/// 畫面退出.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		_rtBG.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(new TweenCallback(OnPageOutAniFinish));

		// Restores the parent's title and menu and clears its selection, so the next combine
		// starts empty.
		if(this.parentPage.GetType() == typeof(CoreCombinePage))
		{
			CoreCombinePage coreCombinePage = (CoreCombinePage)this.parentPage;
			coreCombinePage.TitleAndMenuIn();
			coreCombinePage.ResetContent();
		}
	}

	/// <summary>
	/// subPage畫面進入.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		MainScene mainScene = FindObjectOfType<MainScene>();
		mainScene.OnFadeInPageAniStart();
		_canvasGroup.blocksRaycasts = true;
		_rtBG.DOLocalMoveX (0f, duration).SetDelay(delay).OnComplete(new TweenCallback(OnPageInAniFinish));;
	}

	/// <summary>
	/// subPage畫面退出.
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		_canvasGroup.blocksRaycasts = false;
		_rtBG.DOLocalMoveX (-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
	}

	/// <summary>
	/// 按鈕點擊.
	/// </summary>
	/// <param name="button">Button.</param>
	public override void OnBtnClicked(Button button)
	{
		base.OnBtnClicked (button);

		// Taps are ignored until AnimationComplete sets canLeave.
		if (button.name == "ImageBG" && canLeave)
		{
			PageOut(0.5f);

			if(this.parentPage.GetType() == typeof(CoreCombinePage))
			{
				CoreCombinePage coreCombinePage = (CoreCombinePage)this.parentPage;
				coreCombinePage.PageInForSubPage(0.5f);
			}
		}
	}

	public override void OnLeave ()
	{
		base.OnLeave ();

		// Resumes the music stopped in Awake.
		Singleton<SoundManager>.Instance.PlayBGM ("music_title_loop", false);
	}

	/// <summary>
	/// 更新圖片.
	/// </summary>
	/// <param name="partsDic">Parts dic.</param>
	/// <param name="coreData">Core data.</param>
	public void UpdateImage(Dictionary<string,FootballerData> partsDic,CoreData coreData)
	{
		// Each slot key A to E selects its image in the effect. This relies on Awake having
		// already found those images.
		foreach(string key in partsDic.Keys)
		{
			Image image = null;
			switch(key)
			{
				case "A":
					image = _imagePartsA;
					break;
				case "B":
					image = _imagePartsB;
					break;
				case "C":
					image = _imagePartsC;
					break;
				case "D":
					image = _imagePartsD;
					break;
				case "E":
					image = _imagePartsE;
					break;
			}

			FootballerData footballerData = partsDic[key];
			image.sprite = footballerData.GetSprite(false);
		}

		_imageCore.sprite = coreData.GetSprite(false);
	}

	#endregion

	#region private method

	void StartAnimation()
	{
		_combineEffect.gameObject.SetActive (true);
		Singleton<SoundManager>.Instance.PlaySoundEffect ("combine");
		OnPageInAniFinish ();
	}

	/// <summary>
	/// Registered in Awake as the effect's completion callback.
	/// </summary>
	void AnimationComplete(AnimationCallBack callback)
	{
		canLeave = true;
	}

	#endregion
}
