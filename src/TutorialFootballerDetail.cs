/*
 * Walks the player through the footballer detail screen in thirteen steps. It switches between
 * localized messages shown with touches blocked and phases where the talking panel hides, raycasts
 * pass through and the notice box frames a target. Each step runs only once the talking panel's
 * text has finished updating, is reported to AnalyticsData_Tutorial and advances currentStep. Step
 * 11 stores a persisted tutorial step value and clears MainScene's _tutorialBlock flag. The call
 * at step 13 reports to analytics and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialFootballerDetail : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
	}

	protected override void Start ()
	{
		// Steps 0 through 12 each run a case, and the call made at step 13 ends the tutorial.
		maxStep = 13;
		
		base.Start ();
	}
	
	/// <summary>
	/// This override has no body, so the base Update does not run for this panel.
	/// </summary>
	protected override void Update ()
	{
	}

	public override void TutorialNext ()
	{
		base.TutorialNext ();
		
		if ( _talkingPanel.isUpdateText == false )
		{
			if ( currentStep == maxStep )
			{
				AnalyticsData_Tutorial.CompleteStep( "TutorialFootballerDetail" , currentStep, false );

				Destroy( this.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
					case 0:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg1" ) );
						break;
					case 1:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg2" ) );
						break;
					case 2:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -255 , -420 );

						// 터치 이벤트 사용 가능
						_canvasGroup.blocksRaycasts = false;
						_talkingPanel.gameObject.SetActive( false );

						break;
					case 3:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 240 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -187 , -318 );

						// The box starts at (453, -318) and slides 640 units left to (-187, -318).
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 453 , -318) , 0.5f ).From();
						break;
					case 4:
						// Repeats step 2's hiding and pass-through settings, then grows the box to
						// 110 by 110 at step 3's position of (-187, -318).
						_talkingPanel.gameObject.SetActive( false );
						_canvasGroup.blocksRaycasts = false;
						
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 110 , 110 );
						break;
					case 5:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 380 , 90 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -95 );
						break;
					case 6:
						_talkingPanel.gameObject.SetActive( true );
						// The box is hidden only for the third message, and step 7 turns it back
						// on.
						_imageNoticeBox.gameObject.SetActive(false);

						_canvasGroup.blocksRaycasts = true;

						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg3" ) );
						break;
					case 7:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg4") );
						
						// Moves the talking panel to (0, -50), where it stays for messages 4 to 7.
						_talkingPanel.gameObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0 , -50);
						_imageNoticeBox.gameObject.SetActive( true );
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 117 , 114 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 108 , 288 );
						break;
					case 8:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg5" ) );
						break;
					case 9:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg6" ) );
						
						// The 117 by 114 box moves 107 units right, from x 108 to x 215, at the
						// same height.
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 215 , 288 );
						break;
					case 10:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFootballerDetailMsg7" ) );
						
						// Zero size hides the frame while the box object stays active.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
					case 11:
						_talkingPanel.gameObject.SetActive( false );

						_canvasGroup.blocksRaycasts = false;

						_imageNoticeBox.gameObject.SetActive( true );
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 156 , 74 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -375 );

						// Saved at once so the stored value is written without waiting for a later
						// save.
						PlayerPrefs.SetInt( "TUTORIAL_STEP" , 9 );
						PlayerPrefs.Save();
	
						// If no MainScene is found, the flag is skipped and the step still
						// advances.
						MainScene mainScene = (MainScene)GameObject.FindObjectOfType<MainScene>();
						if( mainScene != null )
						{
							mainScene._tutorialBlock = false;
						}

						break;			
					case 12:
						// Changes the box from 156 by 74 at (0, -375) to 100 by 145 at (0, -410).
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 145 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -410 );
						break;
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
				}
				AnalyticsData_Tutorial.CompleteStep( "TutorialFootballerDetail" , currentStep, false );

				currentStep ++;
			}
		}
	}

	public override void SetNoticeBoxPosition (Vector2 position)
	{
		base.SetNoticeBoxPosition (position);
		
		// Slides the box in from 640 units to the right of the position the base call left it at.
		_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( _imageNoticeBox.rectTransform.anchoredPosition.x + 640 , _imageNoticeBox.rectTransform.anchoredPosition.y) , 0.5f ).From();
	}
}
