/*
 * Runs the pre-match intro as a touch-driven sequence before loading MatchScene. Start fills team
 * names and emblems, adds one enemy emblem per mission team to the playoff grid and calls
 * SceneBegin, which opens either a playoff overview (state 3) or the VS animation (state 0). Each
 * accepted touch advances one step: state 0 shows the field with the player's lineup, state 1
 * swaps to the opponent's lineup, state 2 loads the match. Steps with a fade turn touch off, and
 * OnAniFinish turns it back on when the fade ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class PreMatchScene : MonoBehaviour
{
	private GameObject _matchVSAnimation;

	private IconBase _iconBaseAniTeamIcon1;
	private IconBase _iconBaseAniTeamIcon2;

	private UnityEngine.UI.Text _textAniTeamName1;
	private UnityEngine.UI.Text _textAniTeamName2;

	private CanvasGroup _canvasGroupTitle1;
	private CanvasGroup _canvasGroupTitle2;

	private UnityEngine.UI.Text _textTeamName1;
	private UnityEngine.UI.Text _textTeamName2;

	private IconBase _iconBaseTeamIcon1;
	private IconBase _iconBaseTeamIcon2;

	private CanvasGroup _canvasGroupFootballField;

	private IconBase _iconBaseFootballerIcon1;
	private IconBase _iconBaseFootballerIcon2;
	private IconBase _iconBaseFootballerIcon3;
	private IconBase _iconBaseFootballerIcon4;
	private IconBase _iconBaseFootballerIcon5;

	/// <summary>
	/// Filled in Awake in order 1 to 5; SetupFootballerIcon reads each team's footballer list at
	/// the same indices, so those lists need at least this many entries.
	/// </summary>
	private List<IconBase> _listFootballerIconBase = new List<IconBase> ();

	private GameObject _playOff;
	private RectTransform _rtGridLayout;

	private UnityEngine.UI.Text _textPlayOffGame;

	private FootballerPlayStyleDisplay _footballerPlayStyleDisplay;

	private UnityEngine.UI.Image _imageSuitIcon;

	private UnityEngine.UI.Image _imageColor;

	/// <summary>
	/// Step of the intro: 3 playoff overview, 0 VS animation, 1 player lineup, 2 opponent lineup.
	/// </summary>
	private int _state;
	/// <summary>
	/// Gates OnTouchSpriteClicked; cleared while a fade runs and set again by OnAniFinish.
	/// </summary>
	private bool _enableTouch;

	/// <summary>
	/// GameObject.Find returns only active objects, so all of these must be active in the scene
	/// when Awake runs; Start hides them afterwards.
	/// </summary>
	private void Awake ()
	{
		_matchVSAnimation = GameObject.Find ("MatchVSAnimation");
		_iconBaseAniTeamIcon1 = GameObject.Find ("IconBaseAniTeamIcon1").GetComponent<IconBase> ();
		_iconBaseAniTeamIcon2 = GameObject.Find ("IconBaseAniTeamIcon2").GetComponent<IconBase> ();

		_textAniTeamName1 = GameObject.Find ("TextAniTeamName1").GetComponent<UnityEngine.UI.Text> ();
		_textAniTeamName2 = GameObject.Find ("TextAniTeamName2").GetComponent<UnityEngine.UI.Text> ();

		_canvasGroupTitle1 = GameObject.Find ("ImageTitle1").GetComponent<CanvasGroup> ();
		_canvasGroupTitle2 = GameObject.Find ("ImageTitle2").GetComponent<CanvasGroup> ();

		_textTeamName1 = _canvasGroupTitle1.transform.Find ("TextTeamName").GetComponent<UnityEngine.UI.Text> ();
		_textTeamName2 = _canvasGroupTitle2.transform.Find ("TextTeamName").GetComponent<UnityEngine.UI.Text> ();

		_iconBaseTeamIcon1 = _canvasGroupTitle1.transform.Find ("IconBaseTeamIcon").GetComponent<IconBase> ();
		_iconBaseTeamIcon2 = _canvasGroupTitle2.transform.Find ("IconBaseTeamIcon").GetComponent<IconBase> ();

		_canvasGroupFootballField = GameObject.Find ("ImageFootballField").GetComponent<CanvasGroup> ();

		_listFootballerIconBase.Add (GameObject.Find ("IconBaseFootballer1").GetComponent<IconBase> ());
		_listFootballerIconBase.Add (GameObject.Find ("IconBaseFootballer2").GetComponent<IconBase> ());
		_listFootballerIconBase.Add (GameObject.Find ("IconBaseFootballer3").GetComponent<IconBase> ());
		_listFootballerIconBase.Add (GameObject.Find ("IconBaseFootballer4").GetComponent<IconBase> ());
		_listFootballerIconBase.Add (GameObject.Find ("IconBaseFootballer5").GetComponent<IconBase> ());

		_footballerPlayStyleDisplay = GameObject.Find ("FootballerPlayStyleDisplay").GetComponent<FootballerPlayStyleDisplay> ();

		_imageSuitIcon = GameObject.Find ("ImageSuitIcon").GetComponent<UnityEngine.UI.Image> ();

		_imageColor = GameObject.Find ("ImageColor").GetComponent<UnityEngine.UI.Image> ();

		_playOff = GameObject.Find ("ImagePlayOffBg");
		_rtGridLayout = _playOff.transform.Find ("GridLayout").GetComponent<RectTransform> ();

		_textPlayOffGame = GameObject.Find ("TextPlayOffGame").GetComponent<UnityEngine.UI.Text> ();


	}
	// Use this for initialization
	private void Start ()
	{
		// Hidden only after Awake has cached them, since a hidden object could not be found by
		// name.
		_canvasGroupTitle1.gameObject.SetActive (false);
		_canvasGroupTitle2.gameObject.SetActive (false);
		_canvasGroupFootballField.gameObject.SetActive (false);
		_matchVSAnimation.SetActive (false);
		_playOff.SetActive (false);
		_textPlayOffGame.gameObject.SetActive (false);
		_imageSuitIcon.gameObject.SetActive (false);

		// Side 1 gets the user's team and side 2 the current mission opponent, for both the
		// animation and the title panels.
		_iconBaseAniTeamIcon1.iconData = Singleton<GameData>.Instance.userData.teamIconData;
		_iconBaseAniTeamIcon2.iconData = Singleton<GameData>.Instance.matchMissionData.currTeamData.teamIconData;

		_iconBaseTeamIcon1.iconData = Singleton<GameData>.Instance.userData.teamIconData;
		_iconBaseTeamIcon2.iconData = Singleton<GameData>.Instance.matchMissionData.currTeamData.teamIconData;

		_textAniTeamName1.text = Singleton<GameData>.Instance.userData.name;
		_textAniTeamName2.text = Singleton<GameData>.Instance.matchMissionData.currTeamData.teamName;

		_textTeamName1.text = Singleton<GameData>.Instance.userData.name;
		_textTeamName2.text = Singleton<GameData>.Instance.matchMissionData.currTeamData.teamName;

		foreach (MissionTeamData aMissionTeamData in Singleton<GameData>.Instance.matchMissionData.listTeamData) {
			// One emblem per mission team goes into the playoff grid; SetParent with false keeps
			// the prefab's local layout rather than its world position.
			GameObject go = Instantiate (Resources.Load<GameObject> ("Prefab/Match/EnemyTeamIcon")) as GameObject;
			IconBase iconBase = go.transform.Find ("IconBase").GetComponent<IconBase> ();
			iconBase.iconData = aMissionTeamData.teamIconData;
			go.GetComponent<RectTransform> ().SetParent (_rtGridLayout, false);
		}
		SceneBegin ();
	}

	// Update is called once per frame
	private void Update ()
	{

	}

	void OnDestroy ()
	{
		// Stops the BGM started in SceneBegin, skipping the call if no SoundManager instance
		// exists.
		if (Singleton<SoundManager>.Instance != null)
			Singleton<SoundManager>.Instance.StopBGM (false);
	}
	#region CallBack
	private void onStartMissionRequest (JSONNode jsonNode)
	{
		// On success the intro restarts from SceneBegin; other codes leave the scene as it is.
		if (jsonNode ["error_code"].AsInt == (int)CommonErrorCode.kSuccess) {
			SceneBegin ();
		}
	}
	#endregion
	#region Private methods
	private void ShowTeamName ()
	{
	}
	private void SceneBegin ()
	{
		Singleton<SoundManager>.Instance.PlayBGM ("prematch_bgm", false);
		GameData gd = Singleton<GameData>.Instance;
		_footballerPlayStyleDisplay.Hide ();
		// The playoff overview comes first only for team index 0 of a PVP mission with more than
		// one team; later matches and other missions go straight to the VS animation.
		if (gd.matchMissionData.currTeamIdx == 0 && gd.matchMissionData.missionTeamCount > 1 && gd.matchMissionData.type == MissionData.Type.kPVPMission) {
			_enableTouch = false;
			_state = 3;
			_playOff.SetActive (true);
			// From fades the panel in from transparent; touch stays off until OnAniFinish.
			_playOff.GetComponent<CanvasGroup> ().DOFade (0, 1).From ().OnComplete (OnAniFinish);
		} else {
			ActiveMatchVSAnimation ();
		}
	}
	#endregion
	#region Interface
	public void OnTouchSpriteClicked ()
	{
		if (!_enableTouch)
			return;

		// Each branch moves one step forward; a touch while _enableTouch is off is dropped.
		if (_state == 0) {
			// match vs animation
			TeamLogoAniFinish ();
		} else if (_state == 1) {
			Team1AniFinish ();
		} else if (_state == 2) {
			Team2AniFinish ();
		} else if (_state == 3) {
			// The overview fades out over one second and PlayOffFinish then starts the VS
			// animation.
			_playOff.GetComponent<CanvasGroup> ().DOFade (0, 1).OnComplete (PlayOffFinish);
			_enableTouch = true;
		}
	}
	private void ActiveMatchVSAnimation ()
	{
		_state = 0;
		_matchVSAnimation.SetActive (true);
		// In a multi-team PVP mission the playoff text is shown and touch waits for its fade-in;
		// the format gets currTeamIdx + 1 and missionTeamCount, so index 1 of 3 teams passes 2 and
		// 3.
		if (Singleton<GameData>.Instance.matchMissionData.missionTeamCount > 1 && Singleton<GameData>.Instance.matchMissionData.type == MissionData.Type.kPVPMission) {
			_enableTouch = false;
			_textPlayOffGame.gameObject.SetActive (true);
			_textPlayOffGame.text = string.Format (K_Localization.Get ("txtPlayoff") + " " + K_Localization.Get ("txtPrematchPlayoff"), Singleton<GameData>.Instance.matchMissionData.currTeamIdx + 1, Singleton<GameData>.Instance.matchMissionData.missionTeamCount);
			_textPlayOffGame.DOFade (0, 0.45f).From ().OnComplete (OnAniFinish);
		} else {
			// Without that text there is nothing to wait for, so a touch can advance at once.
			_enableTouch = true;
		}
	}
	private void TeamLogoAniFinish ()
	{
		_textPlayOffGame.gameObject.SetActive (false);
		_enableTouch = false;
		_state = 1;
		_matchVSAnimation.SetActive (false);
		_canvasGroupFootballField.gameObject.SetActive (true);

		// The field fade has no callback; touch comes back when title 1 finishes fading in.
		_canvasGroupFootballField.DOFade (0, 1).From ();

		_canvasGroupTitle1.gameObject.SetActive (true);
		_canvasGroupTitle1.DOFade (0, 1).From ().OnComplete (OnAniFinish);
		SetupFootballerIcon (true);
		_imageSuitIcon.gameObject.SetActive (true);
		// The player's shirt sprite is loaded by name from the downloaded asset bundle using the
		// user's shirtID.
		_imageSuitIcon.sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("icon_shirt_" + Singleton<GameData>.Instance.userData.shirtID, typeof(Sprite)) as Sprite;
		// Colour ids are 1-based, so id 1 picks ShirtColors[0].
		_imageColor.color = ShirtDatasObject.Instance.ShirtColors [Singleton<GameData>.Instance.matchMissionData.currMissionShirtData.playerTeamShirtColor.shirtColorId - 1];
	}
	private void Team1AniFinish ()
	{
		_enableTouch = false;
		_state = 2;

		// Title 1 fades out while title 2 fades in; only title 2's fade re-enables touch.
		_canvasGroupTitle1.DOFade (0, 1);
		_canvasGroupTitle2.gameObject.SetActive (true);
		_canvasGroupTitle2.DOFade (0, 1).From ().OnComplete (OnAniFinish);
		SetupFootballerIcon (false);
		int shirtId = Singleton<GameData>.Instance.matchMissionData.currTeamData.shirtID;
		// Opponent shirt ids above 6 fall back to 1, so id 8 loads icon_shirt_1.
		if (shirtId > 6) {
			shirtId = 1;
		}
		_imageSuitIcon.sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("icon_shirt_" + shirtId, typeof(Sprite)) as Sprite;
		_imageColor.color = ShirtDatasObject.Instance.ShirtColors [Singleton<GameData>.Instance.matchMissionData.currMissionShirtData.oppoTeamShirtColor.shirtColorId - 1];
	}
	private void Team2AniFinish ()
	{
		_enableTouch = false;
		// Touch stays off from here while the match scene loads.
		Singleton<LoadLevelManager>.Instance.LoadLevel ("MatchScene", true, true, true, false);
	}
	private void PlayOffFinish ()
	{
		ActiveMatchVSAnimation ();
	}
	private void SetupFootballerIcon (bool isPlayer)
	{
		for (int i = 0; i < _listFootballerIconBase.Count; i++) {
			IconBase iconBase = _listFootballerIconBase [i];
			Vector2 position;
			if (isPlayer) {
				TeamData teamData = Singleton<GameData>.Instance.matchTeamData;
				iconBase.iconData = teamData.listFootballer [i].footballerData;
				position = teamData.listFootballer [i].position;
			} else {
				MissionData missionData = Singleton<GameData>.Instance.matchMissionData;
				iconBase.iconData = missionData.currTeamData.listFootballer [i].footballerData;
				position = missionData.currTeamData.listFootballer [i].position;
			}
			// The first icon keeps its position from the scene; the others move to each
			// footballer's stored position, for both teams.
			if (i > 0) {
				iconBase.transform.localPosition = new Vector3 (position.x, position.y, 0);
			}
			// Each icon gets a punch-scale bounce as its data changes.
			iconBase.GetComponent<RectTransform> ().DOPunchScale (new Vector3 (0.5f, 0.5f, 0.5f), 0.8f);
		}
		// Either side refreshes the play style display and moves it to the last sibling so it
		// draws above the footballer icons.
		if (isPlayer) {
			_footballerPlayStyleDisplay.UpdateData ();
			_footballerPlayStyleDisplay.ShowAndPlayAni ();
			_footballerPlayStyleDisplay.transform.SetAsLastSibling ();
		} else {
			_footballerPlayStyleDisplay.UpdateData ();
			_footballerPlayStyleDisplay.ShowAndPlayAni ();
			_footballerPlayStyleDisplay.transform.SetAsLastSibling ();
		}
	}
	public void OnAniFinish ()
	{
		// Hooked as OnComplete of the fades that end a step, so the next touch is accepted only
		// after that fade.
		_enableTouch = true;
	}
	#endregion
}
