/*
 * Runs a six-step evolution tutorial. Each TutorialNext call, once the talking panel's text has
 * finished updating, runs the current step's case to show a message or move the notice box, then
 * reports the step to AnalyticsData_Tutorial and advances. At step 6 the call reports completion
 * and the panel destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialEvo : TutorialPanel
{
	CanvasGroup _canvasGroup;

	protected override void Awake ()
	{
		base.Awake ();
		_canvasGroup = GetComponent< CanvasGroup> ();
	}

	protected override void Start ()
	{
		// Steps 0 through 5 each run a case, and the call at step 6 finishes.
		maxStep = 6;
		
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
				AnalyticsData_Tutorial.CompleteStep( "TutorialEvo" , currentStep, true );

				Destroy( this.gameObject );
			}
			else 
			{
				switch ( currentStep ) {
					case 0:
						_talkingPanel.InputText( Singleton<TutorialManager>.Instance.GetTutorialLocalizeText( "newTutorialEvoMsg1" ) );
						break;
					case 1:
						// Frames a 100 by 100 target near the bottom left, then lets touches
						// through and hides the talking panel for the rest of the tutorial.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 100 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -255 , -420 );

						// 터치 이벤트 사용 가능
						_canvasGroup.blocksRaycasts = false;
						_talkingPanel.gameObject.SetActive( false );

						break;
					case 2:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 240 , 100 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( -187 , -35 );

						// Slides in from (453, -35) to (-187, -35), a 640-unit move left over half
						// a second.
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 453 , -35 ) , 0.5f ).From();
						break;
					case 3:
						// Keeps step 2's position and only changes the box to 110 by 110.
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 110 , 110 );
						break;
					case 4:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 370 , 85 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , 0 );
						break;
					case 5:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2( 380 , 90 );
						_imageNoticeBox.rectTransform.anchoredPosition = new Vector2( 0 , -305 );

						// Starts at x 640 and tweens to the centered position (0, -305).
						_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( 640 , -305 ) , 0.5f ).From();
						break;
					default:
						_imageNoticeBox.rectTransform.sizeDelta = new Vector2(0,0);
						break;
				}
				AnalyticsData_Tutorial.CompleteStep( "TutorialEvo" , currentStep, false );
				currentStep ++;
			}
		}
	}

	public override void SetNoticeBoxPosition (Vector2 position)
	{
		base.SetNoticeBoxPosition (position);
		
		// Replays a 640-unit slide from the right toward the position the base call left.
		_imageNoticeBox.rectTransform.DOAnchorPos( new Vector2( _imageNoticeBox.rectTransform.anchoredPosition.x + 640 , _imageNoticeBox.rectTransform.anchoredPosition.y) , 0.5f ).From();
	}
}
