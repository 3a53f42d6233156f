/*
 * Presents the home screen tutorial as eight localized messages shown with touches blocked. The
 * notice box moves to a new target at steps 2, 4 and 6, and on the steps in between it stays where
 * it is. At step 8 the call reports completion, stops blocking raycasts and destroys the talking
 * panel's object, but leaves this panel in place.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialHome : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
	}

	protected override void Start ()
	{
		// Steps 0 through 7 each show one message, and the call at step 8 finishes.
		maxStep = 8;
		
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
				AnalyticsData_Tutorial.CompleteStep( "TutorialHome" , currentStep, true );

				_canvasGroup.blocksRaycasts = false;

				Destroy( _talkingPanel.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
					case 0:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg1" ) );
						// Zero size hides the frame during the first two messages.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);

						break;
					case 1:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg2" ) );
						break;
					case 2:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg3" ) );
						
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 200 , 320 );
						// Frames a 200 by 320 area at (-213, -170), and step 3 keeps it there.
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -213 , -170 );
						break;
					case 3:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg4" ) );
						break;
					case 4:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg5" ) );
						
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 200 , 320 );
						// Keeps the same size but moves the box 213 units right, to centered x 0.
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -170 );
						break;
					case 5:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg6" ) );
						break;
					case 6:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg7" ) );
						
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 100 );
						// Shrinks to 100 by 100 near the bottom at (-127, -420) for the last two
						// messages.
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -127 , -420 );

						break;
					case 7:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialHomeMsg8" ) );
						break;
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
				}
				AnalyticsData_Tutorial.CompleteStep( "TutorialHome" , currentStep, false );
				currentStep ++;
			}
		}
	}
}
