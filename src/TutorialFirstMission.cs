/*
 * Guides the player through the first-mission screen in nine steps. Steps 0 to 4 hide the talking
 * panel and let touches through, while the notice box slides in to frame each target. Step 5
 * restores touch blocking and the talking panel for three localized messages, and step 8 hides
 * everything again. At step 9 the call reports completion, turns raycast blocking off and destroys
 * only the talking panel's object, so this panel object stays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialFirstMission : TutorialPanel
{
	CanvasGroup _canvasGroup;
	MainScene _mainScene;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
		// Awake requires an object named MainScene that carries a MainScene component, because
		// step 0 reads its prePage.
		_mainScene = GameObject.Find("MainScene").GetComponent<MainScene>();
	}

	protected override void Start ()
	{
		// Steps 0 through 8 each run a case, and the call at step 9 finishes.
		maxStep = 9;
		
		base.Start ();
	}
	
	protected override void Update ()
	{
		base.Update ();
	}

	public override void TutorialNext ()
	{
		base.TutorialNext ();
		
		if ( _talkingPanel.isUpdateText == false )
		{
			if ( currentStep == maxStep )
			{
				AnalyticsData_Tutorial.CompleteStep( "TutorialFirstMission" , currentStep, true );

				_canvasGroup.blocksRaycasts = false;

				Destroy( _talkingPanel.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
					case 0:
						_talkingPanel.gameObject.SetActive(false);
						_canvasGroup.blocksRaycasts = false;

						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 280 , 210 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 165 , -230 );

						// The slide is skipped when the previous page was Home. Otherwise the box
						// tweens from (427, -170), which is 167 + 260, to (165, -230), so it moves
						// both across and down.
						if(_mainScene.prePage != MainScene.PageTag.Home)
							_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 167 + 260 , -170 ) , 0.5f ).From();
						break;
					case 1:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 565 , 160 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , 120 );

						// After a 0.5 second delay, the box slides from x 640 to the centered x 0.
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , 120 ) , 0.5f ).From().SetDelay(0.5f);
						break;
					case 2:
						// Repeats step 1 exactly, so the same delayed slide plays again on the
						// next tap.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 565 , 160 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , 120 );

						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , 120 ) , 0.5f ).From().SetDelay(0.5f);
						break;
					case 3:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 550 , 150 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -285 );
						
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , -285 ) , 0.5f ).From();
						break;
					case 4:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 500 , 110 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , 150 );
						
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , 150 ) , 0.5f ).From();
						break;
					case 5:
						// Touches are blocked again while the talking panel shows messages 1 to 3.
						_canvasGroup.blocksRaycasts = true;
						_talkingPanel.gameObject.SetActive(true);

						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 240 , 190 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -190 , 70 );
						// Slides 640 units left, from (450, 70) to (-190, 70).
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 450 , 70 ) , 0.5f ).From();

						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFirstMissionMsg1" ) );
						break;
					case 6:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFirstMissionMsg2" ) );
						break;
					case 7:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFirstMissionMsg3" ) );
						break;
					case 8:
						// 터치 이벤트 사용가능
						_canvasGroup.blocksRaycasts = false;

						// Both the talking panel and the box hide here, and the next advancing
						// call finishes the tutorial.
						_talkingPanel.gameObject.SetActive(false);
						_imageNoticeBox.gameObject.SetActive(false);
						break;
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
				}
				AnalyticsData_Tutorial.CompleteStep( "TutorialFirstMission" , currentStep, false );
				currentStep ++;
			}
		}
	}
}
