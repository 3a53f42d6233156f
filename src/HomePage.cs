/*
 * Drives the home screen: it caches its child widgets once, fills the banner carousel, the
 * team-leader preview model and the mail and daily-mission badge counts, and slides its buttons
 * and fades its panels in and out. Button clicks arrive through OnBtnClicked, which either follows
 * the tutorial step or routes by button name to a sub-page, popup, shop, mission page or external
 * link. Opening a sub-page first calls PageOutForSubPage to hide this page, and returning from it
 * brings the page back through PageInForSubPage. A drag on the preview stage sets _dragDir, which
 * Update turns into a steady rotation until the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


public class HomePage : Page {

    private Text _textMailNotice;
	private Text _textDailyMissionNotice;

	private RectTransform _rtContentButtonContainer;

	private RectTransform _rtLeftArrow;
	private RectTransform _rtRightArrow;

	private RectTransform _rtMatchBtn;

	private CanvasGroup _canvasGroupBg;
	private CanvasGroup _canvasGroupBanner;

	private AutoPositionScrollRect _apScrollRect;

	private PreviewModelSetup _previewModel;

	private EventDragListener _dragListener;
	/// <summary>
	/// 0 while idle, otherwise -1 or 1 from the last horizontal drag direction; Update rotates the
	/// model only while it is non-zero.
	/// </summary>
	private int _dragDir;

	protected override void Awake() {

		base.Awake();

		_rtContentButtonContainer = transform.Find("BtnContainer").GetComponent<RectTransform>();
		_canvasGroupBg = transform.Find("BG").GetComponent<CanvasGroup>();
		_canvasGroupBanner = transform.Find("Banner").GetComponent<CanvasGroup>();

		_textMailNotice = transform.Find("BtnContainer/BtnGiftBox/Image/ImageNotice/TextNotice").GetComponent<Text>();
		_textDailyMissionNotice = transform.Find("BtnContainer/BtnAchieve/Image/ImageNotice/TextNotice").GetComponent<Text>();

		_apScrollRect = transform.Find("Banner/AutoPositionScrollRect").GetComponent<AutoPositionScrollRect>();

		_rtLeftArrow = transform.Find("Banner/ImageLeftArrow").GetComponent<RectTransform>();
		_rtRightArrow = transform.Find("Banner/ImageRightArrow").GetComponent<RectTransform>();

		// From() makes each arrow start at x = -280 or 280 and tween back to its laid-out position
		// in 0.5 s, and SetLoops(-1) repeats that without end.
		_rtLeftArrow.DOLocalMoveX (-280f, 0.5f).From ().SetLoops (-1);
		_rtRightArrow.DOLocalMoveX (280f, 0.5f).From ().SetLoops (-1);

		_dragListener = transform.Find("BG/TeamLeaderDisplay/stage1").GetComponent<EventDragListener>();
		_dragListener.onEventDrag += OnPreviewImageDrag;
		_dragListener.onEventEndDrag += OnPreviewImageEndDrag;
		_dragDir = 0;

		_rtMatchBtn = transform.Find("BtnMatch") as RectTransform;

		// Tutorial steps 4 through 14 reopen the tutorial overlay whenever the home page is
		// created; any other step shows nothing.
		switch (Singleton<TutorialManager>.Instance.tutorialIndex) {
		case 4:
		case 5: case 6: case 7: case 8: case 9:
		case 10: case 11: case 12: case 13: case 14:
			Singleton<TutorialManager>.Instance.ShowTutorial ();
			break;
		default:
			break;
		}
	}

    protected override void Start(){

		base.Start ();

		// Running this in Start means every Awake has already cached its references, and
		// _previewModel is set before the first Update reads it.
		UpdateContent();

		UpdateMailText();
        
		UpdateDailyMissionText();
    }

	protected override void Update() {
		base.Update();

		if (_dragDir != 0) {
			// Multiplying by Time.deltaTime keeps the rotation at 90 per second whatever the frame
			// rate; the sign of _dragDir picks the direction.
			_previewModel.RotateModel (_dragDir, 90f * Time.deltaTime);
		}
	}

	public void UpdateContent(){
		if (_apScrollRect != null && Singleton<GameData>.Instance.listBannerData.Count > 0){
			// The int overload of Random.Range excludes the maximum, so the carousel starts on a
			// random banner from 0 to Count - 1.
			int indexOffset = Random.Range(0, Singleton<GameData>.Instance.listBannerData.Count);
			_apScrollRect.SetContent(name, Singleton<GameData>.Instance.listBannerData.Count, indexOffset, 640, 1f, OnBannerStopCallback, OnBtnClicked);
			// The stop callback takes a 1-based index, hence the + 1; calling it once here sets
			// the arrows for the starting banner before any scroll happens.
			OnBannerStopCallback(indexOffset + 1);
		}else{
			// With no scroll rect or no banner data there is nothing to page through, so both
			// arrows are hidden.
			_rtLeftArrow.gameObject.SetActive(false);
			_rtRightArrow.gameObject.SetActive(false);
		}

		UpdatePreviewModel ();
	}

	public void UpdatePreviewModel(){
		_previewModel = Util.SetupPreviewModel (Singleton<GameData>.Instance.userData.teamleader, false, false);
	}

    public void UpdateMailText()
    {
        // The badge shows how many gifts are waiting; at zero the whole parent notice image is
        // hidden instead of showing 0.
        int mailNumber = Singleton<GameData>.Instance.userData.GetAllGiftData().Count;

        if (mailNumber > 0)
        {
            _textMailNotice.transform.parent.gameObject.SetActive(true);
            _textMailNotice.text = mailNumber.ToString();
        }
        else
        {
            _textMailNotice.transform.parent.gameObject.SetActive(false);
        }
    }

    public void UpdateDailyMissionText()
    {
        // Same pattern as the mail badge, using the daily-mission claim count.
        int claimMissionCount = Singleton<GameData>.Instance.GetDailyMissionClaimCount();

        if (claimMissionCount > 0)
        {
            _textDailyMissionNotice.transform.parent.gameObject.SetActive(true);
            _textDailyMissionNotice.text = claimMissionCount.ToString();
        }
        else
        {
            _textDailyMissionNotice.transform.parent.gameObject.SetActive(false);
        }
    }

	#region Page in out ani.
	public override void PageIn(float duration = 0.5f, float delay = 0f) {

		MainScene scene = FindObjectOfType<MainScene>();
		scene.OnFadeInPageAniStart();

        // Alpha is forced to 0 first so the fade always starts from invisible; the background
        // starts at once while the banner waits for delay.
        _canvasGroupBg.alpha = 0f;
        _canvasGroupBg.DOFade(1f, duration);
        _canvasGroupBanner.alpha = 0f;
        _canvasGroupBanner.DOFade(1f, duration).SetDelay(delay);

		float delayTime = delay;
		// Each container child starts at x = 640 and slides to 0 over 0.3 s, staggered 0.1 s
		// apart; with delay 0 and five children they start at 0, 0.1, 0.2, 0.3 and 0.4 s.
		for (int i = 0; i < _rtContentButtonContainer.childCount; i++){
			RectTransform rt = (RectTransform)_rtContentButtonContainer.GetChild(i);
			
			// The y value is kept, so only the horizontal position is animated.
			rt.anchoredPosition = new Vector2(640f, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(0f, rt.anchoredPosition.y), 0.3f).SetDelay(delayTime);

			delayTime += 0.1f;
		}

		_rtMatchBtn.anchoredPosition = new Vector2 (640f, -229f);
		// The match button starts after the last container child, at 0.5 s for five children, so
		// OnPageInAniFinish fires when the whole sequence ends at 0.8 s.
		_rtMatchBtn.DOAnchorPos (new Vector2 (0f, -229f), 0.3f).SetDelay (delayTime).OnComplete(OnPageInAniFinish);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f) {
        
        // The background fade is stretched by 0.1 s per container child so it lasts as long as the
        // staggered slide-out; five children with duration 0.5 give a 1.0 s fade.
        _canvasGroupBg.DOFade(0f, duration + _rtContentButtonContainer.childCount * 0.1f);
		_canvasGroupBanner.DOFade(0f, duration);
		// Only the match button uses delay; the container children are staggered from zero.
		_rtMatchBtn.DOAnchorPos (new Vector2 (640f, -229f), 0.3f).SetDelay(delay);

		for (int i = 0; i < _rtContentButtonContainer.childCount; i++){

			// The items move out in backwards order; the last one started carries the OnPageOutAniFinish callback.
			RectTransform rt = (RectTransform)_rtContentButtonContainer.GetChild(_rtContentButtonContainer.childCount - 1 - i);

			// For five children this last tween is on child 0, starting at 0.4 s and ending at 0.7
			// s, later than any other child.
			if (i == _rtContentButtonContainer.childCount - 1){
				rt.DOAnchorPos(new Vector2(640f, rt.anchoredPosition.y), 0.3f).SetDelay(0.1f * i).OnComplete(OnPageOutAniFinish);
			}else{
				rt.DOAnchorPos(new Vector2(640f, rt.anchoredPosition.y), 0.3f).SetDelay(0.1f * i);
			}
		}
	}

	/// <summary>
	/// Unlike PageIn, the panel alphas are not reset, so each fade continues from whatever alpha
	/// PageOutForSubPage left, and both panels wait for delay.
	/// </summary>
	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f) {

		MainScene scene = FindObjectOfType<MainScene>();
		scene.OnFadeInPageAniStart();

        // Raycast blocking on the inherited canvas group is switched back on so the page's buttons
        // take clicks again.
        _canvasGroup.blocksRaycasts = true;
        
        _canvasGroupBg.DOFade(1f, duration).SetDelay(delay);
        _canvasGroupBanner.DOFade(1f, duration).SetDelay(delay);

		float delayTime = delay;
		for (int i = 0; i < _rtContentButtonContainer.childCount; i++){
			RectTransform rt = (RectTransform)_rtContentButtonContainer.GetChild(i);
			
			rt.anchoredPosition = new Vector2(640f, rt.anchoredPosition.y);
			rt.DOAnchorPos(new Vector2(0f, rt.anchoredPosition.y), 0.3f).SetDelay(delayTime);
			
			delayTime += 0.1f;
		}

		_rtMatchBtn.anchoredPosition = new Vector2 (640f, -229f);
		_rtMatchBtn.DOAnchorPos (new Vector2 (0f, -229f), 0.3f).SetDelay (delayTime).OnComplete(OnPageInAniFinish);
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f) {
		base.PageOutForSubPage(duration, delay);

        // A zero duration snaps every element to its hidden state at once instead of creating
        // tweens, giving the same end state as the animated branch.
        if (duration == 0f){
			_canvasGroupBg.alpha = 0f;
			_canvasGroupBanner.alpha = 0f;

			_rtMatchBtn.anchoredPosition = new Vector2(640f, -229f);

			for (int i = 0; i < _rtContentButtonContainer.childCount; i++){
				RectTransform rt = (RectTransform)_rtContentButtonContainer.GetChild(_rtContentButtonContainer.childCount - 1 - i);
				rt.anchoredPosition = new Vector2(640f, rt.anchoredPosition.y);
			}
		}else{
			// Here the container children slide out with the same reversed 0.1 s stagger, but no
			// completion callback is attached.
			_canvasGroupBg.DOFade(0f, duration).SetDelay(delay);
			_canvasGroupBanner.DOFade(0f, duration).SetDelay(delay);

			_rtMatchBtn.DOAnchorPos(new Vector2(640f, -229f), 0.3f).SetDelay(delay);

			for (int i = 0; i < _rtContentButtonContainer.childCount; i++){
				RectTransform rt = (RectTransform)_rtContentButtonContainer.GetChild(_rtContentButtonContainer.childCount - 1 - i);
				rt.DOAnchorPos(new Vector2(640f, rt.anchoredPosition.y), 0.3f).SetDelay(0.1f * i);
			}
		}
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage) {
		// Returning from a sub-page brings this page back with a 0.5 s delay before the fades and
		// the first button slide; base is not called.
		PageInForSubPage(0.5f, 0.5f);
    }
	#endregion

	public override void OnBtnClicked(Button button) {
		base.OnBtnClicked (button);


        // During the tutorial only the match button reacts, and only on steps 5, 9 and 12, where
        // it advances the tutorial before opening the match page; every other click is ignored.
        if (Singleton<TutorialManager>.Instance.isTutorial())
        {
           
            int tutorialIndex = Singleton<TutorialManager>.Instance.tutorialIndex;
            switch (tutorialIndex)
            {
                case 9:
                case 12:
                case 5:
                    if (button.name == "BtnMatch")
                    {
                        Singleton<TutorialManager>.Instance.TutorialNext();
                        OnMatchBtnClicked();
                    }
                    break;

            }

        }
        else
        {

            string btnName = button.name;

            // Fixed button names are matched exactly; everything else falls to default, where the
            // name itself carries the target.
            switch (btnName)
            {
                case "BtnMatch":
                    OnMatchBtnClicked();
                    break;
                case "BtnNews":
                    OnNewsBtnClicked();
                    break;
                case "BtnGiftBox":
                    OnMailBtnClicked();
                    break;
                case "BtnAchieve":
                    OnDailyMissionBtnClicked();
                    break;
                case "BtnDaily":
                    OnDailyLoginBtnClicked();
                    break;
                case "BtnTeamLeader":
                    OnTeamLeaderBtnClick();
                    break;

                default:
                    // Name checks use Contains and run in order, so EventMissionPage must be
                    // tested before MissionPage, because a name like EventMissionPage_3 also
                    // contains MissionPage.
                    if (btnName.Contains("ShopPage"))
                    {
                        MainScene mainScene = FindObjectOfType<MainScene>();
                        mainScene.OnShopBtnClicked();

                        ShopPage shopPage = (ShopPage)mainScene.currentPage;

                    }
                    else if (btnName.Contains("EventMissionPage"))
                    {
                        MainScene mainScene = FindObjectOfType<MainScene>();

                        // The name must begin with the prefix, since the Substring length assumes
                        // it sits at index 0; EventMissionPage_3 gives 3 and opens mission key
                        // eventQuest_3.
                        mainScene.ChangeToMissionPage("MissionPage", "eventQuest_" + btnName.Substring(btnName.IndexOf("EventMissionPage_") + "EventMissionPage_".Length, btnName.Length - "EventMissionPage_".Length));

                    }
                    else if (btnName.Contains("FacebookFanPage"))
                    {
                        OpenFacebookFanPage(btnName.Substring(btnName.IndexOf("FacebookFanPage_") + "FacebookFanPage_".Length, btnName.Length - "FacebookFanPage_".Length));

                    }
                    else if (btnName.Contains("Url"))
                    {
                        // Whatever follows Url_ in the button name is passed straight to
                        // Application.OpenURL.
                        Application.OpenURL(btnName.Substring(btnName.IndexOf("Url_") + "Url_".Length, btnName.Length - "Url_".Length));
                    }
                    else if (btnName.Contains("PvpPage"))
                    {
                        OnPVPBtnClicked();
                    }
                    else if (btnName.Contains("TeamPage"))
                    {
                        MainScene mainScene = FindObjectOfType<MainScene>();
                        mainScene.OnTeamBtnClicked();
                    }
                    else if (btnName.Contains("MissionPage"))
                    {
                        MainScene mainScene = FindObjectOfType<MainScene>();


                        // Same extraction as the event branch: MissionPage_7 becomes quest_7.
                        mainScene.ChangeToMissionPage("MissionPage", "quest_" + btnName.Substring(btnName.IndexOf("MissionPage_") + "MissionPage_".Length, btnName.Length - "MissionPage_".Length));

                    }
                    else if (btnName.Contains("Redeem"))
                    {
                        MainScene mainScene = FindObjectOfType<MainScene>();

                        mainScene.OnShopBtnClicked();
                        // The cast relies on OnShopBtnClicked having made a ShopPage current; the
                        // shop is then set to pageState 1 and its content scrolled to y = 1000.
                        ShopPage shopPage = (ShopPage)(mainScene.currentPage);
                        shopPage.pageState = 1;

                        Transform selectedCategoryContent = shopPage.transform.Find("LayoutShopMenu/ScrollRect/ShopContent");
                        (selectedCategoryContent as RectTransform).anchoredPosition = new Vector2(0f, 1000f);

                    }

                    break;
            }

        }
	}

	private void OpenFacebookFanPage(string fanPageId){
		
		// Opens the fan page in the Facebook app when it is installed, otherwise in the browser,
		// using the id taken from the button name.
		if (Util.checkFacebookInstalled()){
			Application.OpenURL("fb://profile/" + fanPageId);
		}else{
			Application.OpenURL("http://www.facebook.com/" + fanPageId);
		}
	}

	private void OnMailBtnClicked(){
		// Each sub-page opener hides this page first, then loads the sub-page prefab from its
		// resource path.
		PageOutForSubPage();

		SubPage subPage = AddSubPage ("Prefab/Home/Mail/MailPage");
	}

	private void OnNewsBtnClicked(){
		Singleton<PopupManager>.Instance.ShowPopupNews (null);
	}

	private void OnDailyLoginBtnClicked(){
		// Without daily-login data a localized confirm popup is shown instead.
		if(Singleton<GameData>.Instance.dailyLoginData != null){
			Singleton<PopupManager>.Instance.ShowDailyLogin (null);
		}else{
			Singleton<PopupManager>.Instance.ShowConfirm (
				K_Localization.Get ("dontHaveDailyLogin"),
				null,
				null,
				null,
				null
			);
		}
	}

	private void OnDailyMissionBtnClicked(){
		PageOutForSubPage();

		SubPage subPage = AddSubPage ("Prefab/Home/DailyMission/DailyMissionPage");
	}

	private void OnMatchBtnClicked(){

		PageOutForSubPage();
        
        SubPage subPage = AddSubPage ("Prefab/Home/MatchPage");
    }

	private void OnTeamLeaderBtnClick(){
		PageOutForSubPage();

        SubPage subPage = AddSubPage("Prefab/Friend/ListFriend/ChangeLeaderPage", 0.5f, 0.7f);
	}

	private void OnPVPBtnClicked(){
		PageOutForSubPage();

		// The match page is added with both timing arguments at 0, then the PVP match page is
		// added as a sub-page of that match page.
		MatchPage matchPage = (MatchPage)AddSubPage ("Prefab/Home/MatchPage", 0f, 0f);
		matchPage.AddSubPage ("Prefab/PVP/PvpMatchPage");
	}

	private void OnBannerStopCallback(int index){
		// index is 1-based: the first banner hides the left arrow, the last (index == Count) hides
		// the right one, and anything between shows both; with three banners, 1, 3 and 2 give
		// these three cases.
		if (index == 1){
			_rtLeftArrow.gameObject.SetActive(false);
			_rtRightArrow.gameObject.SetActive(true);
		}else if (index == Singleton<GameData>.Instance.listBannerData.Count){
			_rtLeftArrow.gameObject.SetActive(true);
			_rtRightArrow.gameObject.SetActive(false);
		}else{
			_rtLeftArrow.gameObject.SetActive(true);
			_rtRightArrow.gameObject.SetActive(true);
		}
	}

	private void OnPreviewImageDrag(EventDragListener listener, Vector2 deltaPos){
		// Dragging right (positive x) gives -1 and left gives 1; a zero x keeps the previous
		// direction. The value is read from listener.DeltaDragPos, not from the deltaPos argument.
		float direction = listener.DeltaDragPos.x;

		if (direction > 0){
			_dragDir = -1;
		}else if (direction < 0){
			_dragDir = 1;
		}
	}

	private void OnPreviewImageEndDrag(EventDragListener listener, Vector2 displacement){
		// Clearing the direction stops the rotation in Update.
		_dragDir = 0;
	}
}
