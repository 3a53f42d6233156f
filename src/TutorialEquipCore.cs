/*
 * Runs an equipment tutorial through ten steps. On each TutorialNext call, after the base call,
 * and only once the talking panel has finished updating its text, the case for currentStep runs.
 * That step is then reported to AnalyticsData_Tutorial as not final and currentStep advances. The
 * call that finds currentStep equal to maxStep reports completion and destroys the panel. Most
 * steps hide the talking panel and let touches through while a resized notice box frames a target.
 * Step 8 brings the message back with touches blocked and also stores a persisted tutorial step
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialEquipCore : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
	}

	protected override void Start ()
	{
		// Steps 0 through 9 each run one case, and the call made at step 10 ends the tutorial.
		maxStep = 10;
		
		base.Start ();
	}
	
	protected override void Update ()
	{
		base.Update ();
	}

	public override void TutorialNext ()
	{
		base.TutorialNext ();

		// While the talking panel is still updating its text, currentStep stays put, so a tap
		// mid-message does not move the tutorial on.
		if ( _talkingPanel.isUpdateText == false )
		{
			if ( currentStep == maxStep )
			{
				AnalyticsData_Tutorial.CompleteStep( "TutorialEquipCore" , currentStep, true );

				Destroy( this.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
					case 0:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialEquipCoreMsg1" ) );
						break;
					case 1:
						// Frames a 100 by 100 area; with raycasts off, the touch reaches the UI
						// underneath.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -255 , -420 );

						// 터치 이벤트 사용 가능
						_canvasGroup.blocksRaycasts = false;
						_talkingPanel.gameObject.SetActive( false );
						break;
					case 2:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 240 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -187 , -135 );

						// From() makes the tween start at (453, -135) and end at the position just
						// set, so the box slides 640 units left to (-187, -135) over half a
						// second.
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 453 , -135 ) , 0.5f ).From();
						break;
					case 3:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 520 , 110 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -160 );

						// The same 640-unit slide from the right, but it waits 0.5 seconds before
						// starting.
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , -160 ) , 0.5f ).From().SetDelay( 0.5f );
						
						break;
					case 4:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 140 , 190 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 215 , 105 );

						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 855 , 105 ) , 0.5f ).From();
						break;
					case 5:
						// Only the size changes; the box keeps step 4's position of (215, 105).
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 110 , 110 );

						break;
					case 6:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 360 , 85 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -115 );
						break;
					case 7:
						// The box stays hidden for one step, and step 8 turns it back on at zero
						// size while the second message plays.
						_imageNoticeBox.gameObject.SetActive( false );
						break;
					case 8:
						_talkingPanel.gameObject.SetActive( true );
						_imageNoticeBox.gameObject.SetActive( true );
						
						_canvasGroup.blocksRaycasts = true;

						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialEquipCoreMsg2" ));
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						// Saved at once so the stored value is written without waiting for a later
						// save.
						PlayerPrefs.SetInt( "TUTORIAL_STEP" , 12 );
						PlayerPrefs.Save();

						break;
					case 9:
						_talkingPanel.gameObject.SetActive( false );

						_canvasGroup.blocksRaycasts = false;

						_imageNoticeBox.gameObject.SetActive( true );
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 145 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -410 );

						// If no MainScene is found, the flag is left alone and the step still
						// advances.
						MainScene mainScene = (MainScene)GameObject.FindObjectOfType<MainScene>();
						if( mainScene != null )
						{
							mainScene._tutorialBlock = false;
						}
						break;
						
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
				}
				// Every non-final step passes false; only the finishing call passes true.
				AnalyticsData_Tutorial.CompleteStep( "TutorialEquipCore" , currentStep, false );
				currentStep ++;
			}
		}
	}

	public override void SetNoticeBoxPosition (Vector2 position)
	{
		base.SetNoticeBoxPosition (position);

		// Slides the box in from 640 units to the right of wherever the base call left it; for
		// example, it moves from (640, -100) to (0, -100).
		_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( _imageNoticeBox.rectTransform.anchoredPosition.x + 640 , _imageNoticeBox.rectTransform.anchoredPosition.y) , 0.5f ).From();
	}
}
