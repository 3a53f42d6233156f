/*
 * Ends the tutorial sequence with two localized message steps. On the third advancing call it
 * reports completion, notifies two tracking singletons that the tutorial finished, and destroys
 * itself. Two callbacks handle the results of account linking, and each of them also destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialFinal : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
	}

	protected override void Start ()
	{
		// Steps 0 and 1 show messages, and the call at step 2 finishes.
		maxStep = 2;
		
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
				AnalyticsData_Tutorial.CompleteStep( "TutorialFinal" , currentStep, true );

				// 플레이파크 트러킹 튜토리얼 종료 추적
				Singleton<JalnoRexTracking>.Instance.SendFinishTutorial();
				Singleton<TapjoyController>.Instance.TrackEvent( "User" , "FinishTutorial" );

				Destroy( this.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
				case 0:
					// The notice box is hidden so that only the first message shows.
					_imageNoticeBox.gameObject.SetActive( false );
					_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFinalMsg1" ) );
					break;
				case 1:
					// PassTutorial runs before the second message is queued.
					Singleton<TutorialManager>.Instance.PassTutorial();
					_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialFinalMsg2" ) );
					break;
				default:
					_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
					break;
				}
				AnalyticsData_Tutorial.CompleteStep( "TutorialFinal" , currentStep, false );
				currentStep ++;
			}
		}
	}

	void OnRequestLinkAccountCallback( Popup popup , Button button )
	{
		Destroy( gameObject );
	}
	
	void OnUpdateUserTokenCallback( Popup popup , int platformType , string msg )
	{
		// "success" shows a success confirmation, and "canceled" shows nothing. Any other string
		// is appended to the failure message. Every path then destroys the object.
		if( msg == "success" )
		{
			Singleton<PopupManager>.Instance.ShowConfirm( K_Localization.Get( "lbLinkAccountSuccess" ) );
		}
		else if( msg != "canceled" )
		{
			Singleton<PopupManager>.Instance.ShowConfirm( K_Localization.Get( "lbLinkAccountFailTitle" ) , K_Localization.Get( "lbLinkAccountFailMsg" ) + msg );
		}
		
		Destroy( gameObject );
	}

}
