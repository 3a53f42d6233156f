/*
 * Runs one match between the player's five footballers and the opponent's five. Awake wires up
 * scene objects and the ball's callbacks, Start loads team, shirt, chemistry and mission data, and
 * then a MatchState machine moves forward through Update, ball callbacks, footballer action events
 * and the finish handler of the on-screen message animations. Each set piece runs as a coroutine:
 * it idles everyone, waits, places the ball and the taker, and switches to the matching kick
 * state, which returns to NORMAL when the ball leaves the taker's foot. Skill cut-ins and the
 * shoot meter pause play by freezing the ball, every footballer and the sync bars, and by swapping
 * the toon cubemap on shared materials. Side-relative query helpers decide the side by runtime
 * type: FootballerPlayer is one side and any other type is the other. At full time the result
 * picks the next scene, or offers a paid continue that restores the cached lineup and replays the
 * match.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;
using Random = UnityEngine.Random;

/// <summary>
/// Holds all per-match state on one scene object. The ball reports holder changes, goals and outs
/// back into it through the three delegates set in Awake, and the public On handlers advance the
/// match from action and animation events.
/// </summary>
public class MatchInfo : MonoBehaviour
{
	/// <summary>
	/// What the suffix means differs by group. GOAL_PLAYER is set when the player side scores and
	/// GOAL_OUT_PLAYER leads to the player's goal kick, but FOUL_PLAYER is set when the tackler is
	/// a player footballer and leads to FREE_KICK_OPPO.
	/// </summary>
	public enum MatchState : int
	{
		NORMAL				= 0,
		
        /// <summary>
        /// WAIT_KICK_OFF states hold from kickoff placement until the kickoff message animation
        /// finishes, and OnSpriteMessageAniFinish then moves them to the matching KICK_OFF state.
        /// </summary>
        WAIT_KICK_OFF_PLAYER = 1,
        WAIT_KICK_OFF_OPPO = 2,
		KICK_OFF_PLAYER		= 3,
		KICK_OFF_OPPO		= 4,
		WAIT_KICK_OFF_PASS	= 5,
        
		GOAL_PLAYER			= 6,
        GOAL_OPPO			= 7,
        /// <summary>
        /// A side-out goes to the side that did not touch the ball last. WaitForThrowIn sets NORMAL
        /// again as soon as the throw-in action is queued.
        /// </summary>
        SIDE_OUT_PLAYER		= 8,
        SIDE_OUT_OPPO		= 9,
        
		/// <summary>
		/// These are short-lived states set when the ball crosses a goal line. WaitForGoalKick or
		/// WaitForCornerKick reads them after its first wait and replaces them with the matching
		/// kick state once the ball is placed.
		/// </summary>
		GOAL_OUT_PLAYER 	= 10,
        GOAL_OUT_OPPO 		= 11,
        GOAL_OUT_CORNER_PLAYER = 12,
        GOAL_OUT_CORNER_OPPO = 13,
		
        GOAL_KICK_PLAYER	= 14,
		GOAL_KICK_OPPO		= 15,
        CORNER_KICK_PLAYER	= 16,
        CORNER_KICK_OPPO	= 17,
		
        /// <summary>
        /// The foul states last through the free-kick wait and then become the other side's
        /// FREE_KICK or PENALTY_KICK state, because the side that fouled is the one named here.
        /// </summary>
        FOUL_PLAYER			= 18,
		FOUL_OPPO			= 19,
        FREE_KICK_PLAYER	= 20,
        FREE_KICK_OPPO		= 21,
		
        FOUL_PENALTY_PLAYER = 22,
		FOUL_PENALTY_OPPO	= 23,
        PENALTY_KICK_PLAYER	= 24,
        PENALTY_KICK_OPPO	= 25,
		
		/// <summary>
		/// MatchTimeup sets HALF_TIME and MATCH_END. Update only advances the clock in NORMAL, so
		/// the clock stops in both.
		/// </summary>
		HALF_TIME			= 26,
		MATCH_END			= 27,
		
		/// <summary>
		/// UpdateMatchResult writes the result states. Once any of them is set, UpdateCheckPoints
		/// stops touching the position controllers.
		/// </summary>
		RESULT_PLAYER_WIN	= 28,
		RESULT_PLAYER_DRAW	= 29,
		RESULT_PLAYER_LOSE	= 30,
    }
	
	/// <summary>
	/// Game minutes in one half. The clock, the time label and the full-time test all count in
	/// these units.
	/// </summary>
	public const float kMATCH_HALF_TIME = 45.0f;
	
	/// <summary>
	/// Real seconds one half lasts. Update scales deltaTime by 45 over 90, so each real second adds
	/// half a game minute.
	/// </summary>
	public const float kREAL_MATCH_HALF_TIME_SEC = 90.0f;
	
	/// <summary>
	/// StartPauseForShootMeter raises this flag, and Start and ResetMatchInfo clear it.
	/// </summary>
	public bool isCallForShoot;
	public bool isAutoSkillEnabled;

	public CameraFollow cameraFollow;
	public GameObject goalPlayer;
	public GameObject goalOppoenet;
	public GameObject goalPlayerPos;
	public GameObject goalOppoenetPos;
    public FootballerBase gkPlayer;
    public FootballerBase gkOppoenet;
	public TeamData teamDataPlayer;
	public MissionTeamData teamDataOppo;
    /// <summary>
    /// Game minutes elapsed in the current half, from 0 up to kMATCH_HALF_TIME. SetupFirstHalf and
    /// SetupSecondHalf reset it to zero.
    /// </summary>
    private float _matchTime = 0.0f;
	/// <summary>
	/// MatchTimeup reads this flag to choose between half time and full time. SetupFirstHalf sets
	/// it and SetupSecondHalf clears it.
	/// </summary>
	private bool _isFirstHalf;
	/// <summary>
	/// OnFootballerActionEvent sets both flags when the shoot tutorial fires. The tutorial only
	/// fires while both are false, so it triggers at most once.
	/// </summary>
	public bool shootTutorial;
	public bool _tutorialed;
    private Text _textTime;
    private Text _textPlayerScore;
    private Text _textOppoScore;
    private Text _textHalf;
	
	/// <summary>
	/// An ordered list that callers fill and drain through the ChasingBall methods. Entries can
	/// repeat because adding does not check for an existing entry.
	/// </summary>
	public List<GameObject> chasingBallCharacterList = new List<GameObject>();

	/// <summary>
	/// Start fills this list with index 0 as the goalkeeper and 1 to 4 as outfield footballers, in
	/// the same order as the team data's listFootballer. StartSecondHalf and ResetMatchInfo rely on
	/// that same index mapping.
	/// </summary>
	public List<FootballerBase> listFootballerPlayer = new List<FootballerBase>();
    public List<FootballerBase> listFootballerOppo = new List<FootballerBase>();
	
	/// <summary>
	/// Both sides together, used when an operation must reach every footballer: pausing, cubemap
	/// swaps, idling, animator resets and chemistry clearing.
	/// </summary>
	public List<FootballerBase> listAllFootballerBase = new List<FootballerBase>();
	
	public PositionController positionControllerPlayer;
	public PositionController positionControllerOppo;
	public PositionControllerGK positionControllerGK;
	
	/// <summary>
	/// Width runs along x and height along z, both taken from the pitch mesh bounds. Field and
	/// side-out checks use half of each as the limit on either side of zero.
	/// </summary>
	public Rect footballFieldSize;//This already consider pivot in center
	
	public Football football;
    public GameObject footballGameObject;
	
    public FootballerBase intercepter;
	
    /// <summary>
    /// Drives Update, UpdateCheckPoints and every callback. Most handlers only act while this is
    /// NORMAL, which keeps a second goal, out or foul from being processed during a restart.
    /// </summary>
    public MatchState currentMatchState = MatchState.NORMAL;
	
	public MatchScene matchScene;
	
	//CUTIN
	private Cubemap _cubemapLight;
	private Cubemap _cubemapDark;
	//CUTIN

    public FootballerAnimationInfo footballerAnimationInfo;

    [SerializeField]
    private int _attackSide;
	/// <summary>
	/// UpdateAttackStrategy sets this to a random -1, 0 or 1 on every change of ball holder and at
	/// each kickoff.
	/// </summary>
	public int attackSide
	{
		get
		{
			return _attackSide;
		}
	}
	
    [SerializeField]
    private int _attackNum;
	/// <summary>
	/// UpdateAttackStrategy sets this to a random value from 1 to 4 on every change of ball holder
	/// and at each kickoff.
	/// </summary>
	public int attackNum
	{
		get
		{
			return _attackNum;
		}
	}
	
	//Reference to footballfield material for cutin effects
	private Material _materialSky		= null;
	private Material _materialFootballField = null;
	private Material _materialFootballFieldLine = null;
	private Material _materialGoalBound = null;
	private Material _materialFootballFieldSide = null;
	private Material _materialSideBoard = null;
    //Reference end

	private AudioSource _audioSource1;
	private AudioSource _audioSource2;

	/// <summary>
	/// teamScore1 is the player side and teamScore2 the opponent. Both are sent to the server with
	/// a continue request and added to the score caches when missions are chained.
	/// </summary>
	public int teamScore1 = 0;
	public int teamScore2 = 0;
	/// <summary>
	/// These counters go to the server with a continue request. SetupFirstHalf sets chemCount to
	/// the number of activated player chemistries, and StartSecondHalf adds one for each chemistry
	/// that becomes newly active.
	/// </summary>
	public int shootCount = 0;
	public int skillCount = 0;
	public int syncCount = 0;
	public int chemCount = 0;
	
	/// <summary>
	/// Active chemistries for each side. SetupFirstHalf refreshes both lists, and StartSecondHalf
	/// refreshes the player list when it receives a new team; ApplyChemistryEffect and the
	/// per-action handlers read them.
	/// </summary>
	private List<ChemistryData> _listPlayerChemistryData;
	private List<ChemistryData> _listOppoChemistryData;
	public List<ChemistryData> listOppoChemistryData {
		get {
			return _listOppoChemistryData;
		}
	}
	/// <summary>
	/// Starting value of the opponent's sync bar. The OPPO_SYNC_BOOST mission condition sets it,
	/// and the opponent bar goes back to it after the opponent scores in fever mode.
	/// </summary>
	public float oppoSynicStartValue = 0;
	
	/// <summary>
	/// Condition flags written by ApplyMissionCondition. Awake and ResetMatchInfo clear them first,
	/// so only the current mission's conditions stay set.
	/// </summary>
	public bool playerLockAllskill;
	public bool isOppoSteelGoalKeeper;
	
	/// <summary>
	/// Fractional extra stamina cost for player footballers. With 0.2, every shot, pass, dribble or
	/// tackle costs 1.2 times as much.
	/// </summary>
	public float playerExhaustedValue;
	
	/// <summary>
	/// While true, Update returns at once, so the clock, check point updates and side-out recovery
	/// all freeze.
	/// </summary>
	private bool _isPause = false;
	
	/// <summary>
	/// Left null for tutorial index 2, so every analytics send in this class checks for null first.
	/// </summary>
	public AnalyticsData_MissionProgression analyticsData = null;
	/// <summary>
	/// Number of continues used on this mission. It decides whether full time reports Finish or
	/// ContinueFinish.
	/// </summary>
	public int continueCount = 0;
	
	/// <summary>
	/// The fouled footballer who takes the current free kick or penalty. WaitForFreeKick sets it.
	/// </summary>
	public FootballerBase freeKickFootballer = null;
	public List<int> listRewardRarity = new List<int>(); 

	void OnDrawGizmos()
	{
	}
	
	/// <summary>
	/// Finds every dependency by scene object name, so a renamed object fails here with a null
	/// reference. Only the two goalkeeper objects are optional.
	/// </summary>
	void Awake()
	{
        matchScene = GameObject.Find("MatchScene").GetComponent<MatchScene>();
		cameraFollow = GameObject.Find("Main Camera").GetComponent<CameraFollow>();
		
		GameObject gameObject = GameObject.Find("FootballField");
		// Only sharedMaterials are used, so later SetTexture calls change the material for every
		// renderer that uses it rather than a per-renderer copy.
		_materialSky = gameObject.transform.Find("Sky").GetComponent<MeshRenderer>().sharedMaterials[0];
		_materialSideBoard = gameObject.transform.Find("group1/pCube31").GetComponent<MeshRenderer>().sharedMaterials[0];
		_materialFootballFieldSide = gameObject.transform.Find("group1/FootballFieldSide").GetComponent<MeshRenderer>().sharedMaterials[0];
		_materialGoalBound = gameObject.transform.Find("Net_Player/Goal/GoalBound").GetComponent<MeshRenderer>().sharedMaterials[0];
		_materialFootballField = gameObject.transform.Find("group1/FootballPitch").GetComponent<MeshRenderer>().sharedMaterials[0];
		_materialFootballFieldLine = gameObject.transform.Find("group1/FootballPitchLine").GetComponent<MeshRenderer>().sharedMaterials[0];
		
		// Bounds extents are half sizes, so doubling them gives the full pitch width along x and
		// the full length along z.
		Bounds bounds = gameObject.transform.Find("group1/FootballPitch").GetComponent<MeshRenderer>().bounds;
		footballFieldSize = new Rect(0, 0, bounds.extents.x * 2, bounds.extents.z * 2);
		
		positionControllerPlayer = GameObject.Find("PositionControllerPlayer").GetComponent<PositionController>();
		positionControllerOppo = GameObject.Find("PositionControllerOppo").GetComponent<PositionController>();
        positionControllerGK = GameObject.Find("PositionControllerGK").GetComponent<PositionControllerGK>();
		
		goalPlayer = GameObject.Find("Net_Player");
		goalOppoenet = GameObject.Find("Net_Opponent");
		goalPlayerPos = GameObject.Find("PlayerGoalPos");
		goalOppoenetPos = GameObject.Find("OppoGoalPos");

	    if (GameObject.Find("Player_GK") != null) {
	        gkPlayer = GameObject.Find("Player_GK").GetComponent<FootballerBase>();
	    }

	    if (GameObject.Find("Oppo_GK") != null) {
	        gkOppoenet = GameObject.Find("Oppo_GK").GetComponent<FootballerBase>();
	    }

        footballGameObject = GameObject.Find("Football");
        football = footballGameObject.GetComponent<Football>();
		// These delegates are how the ball reports holder changes, goals and outs back to this
		// object.
		football.onAttachTypeChanged = OnFootballAttachChanged;
		football.onGoalAreaCallback = OnGoalAreaCallback;
		football.onOutCallback = OnOutCallback;
        
		_textTime = GameObject.Find("TextTime").GetComponent<Text>();
		_textPlayerScore = GameObject.Find("TextPlayerScore").GetComponent<Text>();
		_textOppoScore = GameObject.Find("TextOppoScore").GetComponent<Text>();
        _textHalf = GameObject.Find("TextHalf").GetComponent<Text>();
        
		// The same counters and mission flags are reset again in ResetMatchInfo when a match is
		// continued.
		teamScore1 = 0;
		teamScore2 = 0;
		shootCount = 0;
		skillCount = 0;
		syncCount = 0;
		chemCount = 0;
		oppoSynicStartValue = 0;
        
		playerLockAllskill = false;
		isOppoSteelGoalKeeper = false;
		playerExhaustedValue = 0;
		
		_audioSource1 = GameObject.Find("PeopleSound1").GetComponent<AudioSource>();
		_audioSource2 = GameObject.Find("PeopleSound2").GetComponent<AudioSource>();

		// Both crowd loops take the global sound volume. Start begins playing them, with the
		// second delayed.
		_audioSource1.volume = SoundManager.Instance.soundVolume;
		_audioSource2.volume = SoundManager.Instance.soundVolume;
	}
	
    // Use this for initialization
    void Start () 
    {
		// Keeps a separate TeamData built from the match team, so ResetMatchInfo can restore the
		// lineup after a continue replaces it.
		GameData.Instance.matchTeamDataCache = new TeamData(GameData.Instance.matchTeamData);
		
		teamDataPlayer = GameData.Instance.matchTeamData;
		_listPlayerChemistryData = teamDataPlayer.GetAllActivatedChemistry();
		
		teamDataOppo = GameData.Instance.matchMissionData.currTeamData;
		_listOppoChemistryData = teamDataOppo.GetAllActivatedChemistry();
		
		// Runs after both teams are loaded so FALL_BEHIND can set the opponent's starting score,
		// and so oppoSynicStartValue is ready for the opponent sync bar just below.
		ApplyMissionCondition();
		
		matchScene.matchSyncBarPlayer.value = 0;
		matchScene.matchSyncBarOppo.value = oppoSynicStartValue;

		// Get cubemap
		_cubemapLight = Resources.Load<Cubemap>("toony lighting");
		// A missing light cubemap is only logged and setup goes on, so later cubemap swaps would
		// pass null.
		if (_cubemapLight == null)
			Debug.LogError("_cubemapLight get fail");
		
		// The darker cubemap is loaded from an already downloaded asset bundle. A failure is only
		// logged.
		_cubemapDark = Request.Instance.wwwAsset.assetBundle.LoadAsset("toony darker") as Cubemap;
		if (_cubemapDark == null)
			Debug.LogError("toony darker load fail");

		// Index 0 maps to the Player_GK scene object and 1 to 4 map to Player_1 to Player_4, so
		// lineup index and scene object line up.
		for (int i = 0; i < 5; i++)
		{
			string idx = "" + i;
			if (i == 0)
				idx = "GK";
			
			FootballerPlayer player = GameObject.Find("Player_" + idx).GetComponent<FootballerPlayer>();
            
			if (i == 0) {
                player.shirtNumberDatas = GameData.Instance.matchMissionData.currMissionShirtData.playerTeamGkNumbDatas;
                player.shirtColorData = GameData.Instance.matchMissionData.currMissionShirtData.playerTeamGkShirtColor;
            }
            else {
                player.shirtNumberDatas = GameData.Instance.matchMissionData.currMissionShirtData.playerTeamNumbDatas;
                player.shirtColorData = GameData.Instance.matchMissionData.currMissionShirtData.playerTeamShirtColor;
            }
            
			player.footballerData = teamDataPlayer.listFootballer[i].footballerData;
			
			listFootballerPlayer.Add(player);
			listAllFootballerBase.Add(player);
			
			// Computes the abstract position from the scene placement, using the controller's
			// current size rounded to whole units.
			player.abstractPosition = FootballerBase.ConvertAbtractPosistion(player.transform.localPosition, Mathf.RoundToInt(positionControllerPlayer.width), Mathf.RoundToInt(positionControllerPlayer.height));
			
			//Setup position point
			if (i > 0)
			{
				// Each outfield footballer has a PositionPoint named after it. The lineup position
				// is converted to field coordinates at the controller's original size and written
				// both as the point's home position and as its current position.
				PositionPoint point = positionControllerPlayer.dictPositionPoint["Position_" + player.name];
				
				TeamFootballerData playerData = GameData.Instance.matchTeamData.listFootballer[i];
				playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position);
				
				Vector2 pos = TeamData.ConvertCoordinate(playerData.position, Mathf.RoundToInt(positionControllerPlayer.originalWidth), Mathf.RoundToInt(positionControllerPlayer.originalHeight));
				player.positionCheckPoint = point.GetComponent<PositionPoint>();
				player.strategyPosition = playerData.GetStrategyPosition();
                

				point.originalPosition = new Vector3(pos.x, 0.0f, pos.y);
				point.transform.localPosition = new Vector3(pos.x, 0.0f, pos.y);
			}
			else
			{
				TeamFootballerData playerData = GameData.Instance.matchTeamData.listFootballer[i];
				// The goalkeeper's coefficient is computed with the extra true flag, and the
				// goalkeeper gets no position point here.
				playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position, true);
			}
		}
        
		footballerAnimationInfo = FootballerAnimationInfo.CreateInstanceFromXML();
		
		// Init oppo footballer
		if (GameData.Instance.matchMissionData == null)
		{
			// Without mission data, the opponents already in the scene are used as they are, with
			// no shirts, no data and no position points assigned.
			FootballerOpponent[] listExistOppo = GameObject.FindObjectsOfType<FootballerOpponent>();
			foreach (FootballerOpponent oppo in listExistOppo)
			{
				listFootballerOppo.Add(oppo);
				listAllFootballerBase.Add(oppo);
				oppo.abstractPosition = FootballerBase.ConvertAbtractPosistion(oppo.transform.localPosition, Mathf.RoundToInt(positionControllerOppo.width), Mathf.RoundToInt(positionControllerOppo.height));
			}
		}
		else
		{
			for (int i = 0; i < 5; i++)
			{
				string idx = "" + i;
				if (i == 0)
					idx = "GK";
				
				// Same index mapping as the player side: 0 is Oppo_GK and 1 to 4 are the numbered
				// opponents, each paired with the mission team's listFootballer entry.
				FootballerOpponent oppo = GameObject.Find("Oppo_" + idx).GetComponent<FootballerOpponent>();

                if (i == 0) {
                    oppo.shirtNumberDatas = GameData.Instance.matchMissionData.currMissionShirtData.oppoTeamGkNumbDatas;
                    oppo.shirtColorData = GameData.Instance.matchMissionData.currMissionShirtData.oppoTeamGkShirtColor;
                }
                else {
                    oppo.shirtNumberDatas = GameData.Instance.matchMissionData.currMissionShirtData.oppoTeamNumbDatas;
                    oppo.shirtColorData = GameData.Instance.matchMissionData.currMissionShirtData.oppoTeamShirtColor;
                }

				oppo.footballerData = teamDataOppo.listFootballer[i].footballerData;
				
				listFootballerOppo.Add(oppo);                
				listAllFootballerBase.Add(oppo);
				
				if (i > 0)
				{
					PositionPoint point = positionControllerOppo.dictPositionPoint["Position_" + oppo.name];
					
					MissionFootballerData oppoData = teamDataOppo.listFootballer[i];
					oppoData.footballerData.coefficientValue = oppoData.footballerData.GetCoefficientValue(oppoData.position);

					Vector2 pos = TeamData.ConvertCoordinate(oppoData.position, Mathf.RoundToInt(positionControllerOppo.originalWidth), Mathf.RoundToInt(positionControllerOppo.originalHeight));
					oppo.positionCheckPoint = point.GetComponent<PositionPoint>();
					oppo.strategyPosition = oppoData.GetStrategyPosition();
					
					point.originalPosition = new Vector3(pos.x, 0.0f, pos.y);
					point.transform.localPosition = new Vector3(pos.x, 0.0f, pos.y);
				}
				else
				{
					MissionFootballerData oppoData = teamDataOppo.listFootballer[i];
					oppoData.footballerData.coefficientValue = oppoData.footballerData.GetCoefficientValue(oppoData.position, true);
				}
			}
		}
		
		// Tutorial step 2 skips analytics entirely. Every other match reports a Start event along
		// with the starting lineup's ids.
		if (TutorialManager.Instance.tutorialIndex == 2)
			analyticsData = null;
		else {
			analyticsData = new AnalyticsData_MissionProgression();
			analyticsData.matchInfo = this;
			analyticsData.startTeamSubInstanceId = teamDataPlayer.GetSubInstanceIdList();
			analyticsData.SendData(AnalyticsData_MissionProgression.MissionProgressType.Start);
		}
		
		continueCount = 0;
		
		// Labels and formations are set once before the first frame. The kickoff itself is placed
		// a frame later by the coroutine below.
		UpdateScoreLabel();
		UpdateCheckPoints();
		
		StartCoroutine(WaitForSetupKickOff());
		
		_isPause = false;
		isCallForShoot = false;

		// The second crowd loop starts three seconds after the first.
		_audioSource1.PlayDelayed(0);
		_audioSource2.PlayDelayed(3);
    }
    
	/// <summary>
	/// Waits one frame, then starts the first half, stops every footballer and places a player
	/// kickoff, which leaves the state at WAIT_KICK_OFF_PLAYER until the kickoff message finishes.
	/// </summary>
	private IEnumerator WaitForSetupKickOff()
	{		
		//Wait ground renderer to update
		yield return 0;
		
		SetupFirstHalf();
		SetAllFootballerIdle();
		SetKickOffFootballerPosition(true);
	}

    /// <summary>
    /// Plays the kickoff message. When it finishes, OnSpriteMessageAniFinish moves the
    /// WAIT_KICK_OFF state to the matching KICK_OFF state.
    /// </summary>
    public void OnReadyForKickOff()
    {
    	matchScene.PlayMessage("kickoff");
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Nothing advances while paused for a skill, or while the time scale is zero, which the
		// shoot tutorial uses to hold the match.
		if (_isPause || Time.timeScale == 0.0f)
			return;
		
		// The formation is refreshed every frame before the clock, so a state change from the
		// previous frame takes effect at once.
		UpdateCheckPoints();
		
		switch (currentMatchState)
		{
			case MatchState.NORMAL:
			
				// With 45 and 90, a 0.02 second frame adds 0.01 game minutes.
				_matchTime += Time.deltaTime * kMATCH_HALF_TIME / kREAL_MATCH_HALF_TIME_SEC;
			
				// Clamped so the label never shows past 45:00 while the half waits for a safe
				// moment to end.
				if (_matchTime > kMATCH_HALF_TIME) {
	      			_matchTime = kMATCH_HALF_TIME;
				}
				UpdateTimeLabel();

	      		// At 45 minutes the half only ends when the ball is loose, in a non-NORMAL ball
	      		// state and with its action finished, or when the holder is less than 20 units up
	      		// the field in their own attacking direction. For example, a player holder at z 25
	      		// keeps playing and one at z 15 ends the half.
	      		if (_matchTime >= kMATCH_HALF_TIME && currentMatchState == MatchState.NORMAL)
	      		{
		      		if ((football.currAttachedTo == null && football.currentState != Football.StateID.NORMAL && football.actionRemainTime == 0) ||
		      		(football.currAttachedTo != null && (football.currAttachedTo.transform.position.z * GetFrontDirection(football.currAttachedTo)) < 20))
		      		{
						MatchTimeup();	      			
		      		}
				}
				break;
		}
		
		// A ball marked as out over a side line goes back to normal ball state once its x is
		// strictly inside the field width again.
		if (football != null)
		{
			switch (football.currentState)
			{
				case Football.StateID.OUT_SIDE_PLAYER:
				case Football.StateID.OUT_SIDE_OPPONENT:
					// With a width of 70, the ball must be strictly between x -35 and 35.
					if (football.transform.position.x > -footballFieldSize.width / 2.0f)
					{
						if (football.transform.position.x < footballFieldSize.width / 2.0f)
						{
							football.currentState = Football.StateID.NORMAL;
						}
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Forces full time with a 5-2 score by clearing the half flag and filling the clock. The next
	/// NORMAL frame that meets the time-up ball condition then calls MatchTimeup, which ends the
	/// match.
	/// </summary>
	public void DebugEndGame()
	{
		_isFirstHalf = false;
		_matchTime = kMATCH_HALF_TIME;
		teamScore1 = 5;
		teamScore2 = 2;
	}
	
	/// <summary>
	/// Only hard quest missions carry conditions. Each condition writes one field, so a later
	/// condition of the same type overwrites an earlier one.
	/// </summary>
	void ApplyMissionCondition()
	{
		if (GameData.Instance.matchMissionData.isHardQuestMission)
		{
			foreach (HardQuestMissionData.ConditionData data in GameData.Instance.matchMissionData.listConditionData)
			{
				switch (data.type)
				{
					case HardQuestMissionData.ConditionType.FALL_BEHIND:
						// The cast drops any fraction, so a value of 2.7 starts the opponent on 2.
						teamScore2 = (int)data.conditionValue;
						break;
						
					case HardQuestMissionData.ConditionType.OPPO_SYNC_BOOST:
						oppoSynicStartValue = data.conditionValue;
						break;
					
					case HardQuestMissionData.ConditionType.LOCK_SKILL:
						playerLockAllskill = true;
						break;
						
					case HardQuestMissionData.ConditionType.STEEL_GOAL_KEEPER:
						isOppoSteelGoalKeeper = true;
						break;
						
					case HardQuestMissionData.ConditionType.EXHAUSTED:
						playerExhaustedValue = data.conditionValue;
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving NORMAL stops Update from advancing the clock, so this is not called again until the
	/// next half starts.
	/// </summary>
	public void MatchTimeup()
	{
		if (_isFirstHalf) {
			currentMatchState = MatchState.HALF_TIME;
			SetAllFootballerIdle();
			matchScene.PlayMessage("HalfTime");
		}
		else {
			currentMatchState = MatchState.MATCH_END;
			SetAllFootballerIdle();
			matchScene.PlayMessage("EndGame");
		}
		
		// The sync bars and stamina stay frozen until the kickoff message or StartSecondHalf
		// releases them.
		matchScene.matchSyncBarPlayer.isPause = true;
		matchScene.matchSyncBarOppo.isPause = true;
		
		foreach (FootballerBase footballerBase in listAllFootballerBase) {
			footballerBase.pauseStamina = true;
		}
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so attackNum comes out 1 to 4 and
	/// attackSide comes out -1, 0 or 1.
	/// </summary>
	public void UpdateAttackStrategy()
	{
		_attackNum = Random.Range(1, 5);
        _attackSide = Random.Range(-1, 2);
        
        // Only the side holding the ball rolls its wing flags, each true one time in three. That
        // side's attack zone goes to z 0 and the other side's goes a quarter of the field length
        // below zero. A loose ball leaves both controllers unchanged.
        if (football.currAttachedTo != null) {
        	if (football.currAttachedTo.GetType() == typeof(FootballerPlayer)) {
        		positionControllerPlayer.leftAttack = Random.Range(0, 3) == 0;
				positionControllerPlayer.rightAttack = Random.Range(0, 3) == 0;
				positionControllerPlayer.attackZoneZ = 0.0f;
				
				positionControllerOppo.attackZoneZ = -footballFieldSize.height / 4.0f;
			}
			else {
				positionControllerOppo.leftAttack = Random.Range(0, 3) == 0;
				positionControllerOppo.rightAttack = Random.Range(0, 3) == 0;
				positionControllerOppo.attackZoneZ = 0.0f;

				positionControllerPlayer.attackZoneZ = -footballFieldSize.height / 4.0f;
			}
		}
	}
    
	/// <summary>
	/// Darkens everything except the skill user, points the zoom at them and starts the cut-in,
	/// then leaves the pause and the restore to WaitSkillDelay.
	/// </summary>
	public void StartSkillDelay(FootballerBase targetFootballer, SkillData skillData)
	{
		SetCubemap(_cubemapDark, targetFootballer);
		
		cameraFollow.skillZoomTarget = targetFootballer.gameObject;
		matchScene.PlaySkillCutin(targetFootballer.footballerData.skillCutinID, skillData);
		StartCoroutine(WaitSkillDelay(targetFootballer, skillData));
	}
	
	/// <summary>
	/// Only a player-side outfield holder is spotlit and becomes the zoom target. Otherwise
	/// everyone is darkened and the zoom target keeps its previous value.
	/// </summary>
	public void StartPauseForShootMeter()
	{
		FootballerBase footballer = football.currAttachedTo;
		if (footballer != null && !footballer.isGK && (footballer.GetType() == typeof(FootballerPlayer)))
		{
			SetCubemap(_cubemapDark, footballer);
			cameraFollow.skillZoomTarget = footballer.gameObject;
		}
		else
		{
			SetCubemap(_cubemapDark, null);
		}
		
		matchScene.matchSyncBarPlayer.isPause = true;
		matchScene.matchSyncBarOppo.isPause = true;

		cameraFollow.ApplySkillZoom();
		
		// Freezing the ball and all footballers also sets _isPause, so the clock stops while the
		// shoot meter is up.
		SetPauseForSkill(true);
		isCallForShoot = true;
	}
	
	/// <summary>
	/// Reverses StartPauseForShootMeter: light cubemap on everyone, sync bars running again, zoom
	/// reset and play unfrozen. isCallForShoot is not cleared here.
	/// </summary>
	public void StopPauseForShootMeter()
	{
		SetCubemap(_cubemapLight, null);
		
		matchScene.matchSyncBarPlayer.isPause = false;
		matchScene.matchSyncBarOppo.isPause = false;
		
		cameraFollow.ResetSkillZoom();

		SetPauseForSkill(false);
		
		cameraFollow.skillZoomTarget = null;
	}
	
	private void SetPauseForSyncStart(bool b)
	{
		SetPauseForSkill(b);
	}
	
	/// <summary>
	/// Freezes or releases the ball and every footballer and sets _isPause, which also stops
	/// Update's clock and check point updates.
	/// </summary>
	private void SetPauseForSkill(bool b)
	{
		_isPause = b;
		football.SetPause(b);
		foreach (FootballerBase footballer in listAllFootballerBase)
		{
			footballer.SetPause(b);
		}
	}
	
	/// <summary>
	/// Freezes play for one scaled second, then restores lighting, clears the zoom target and
	/// resumes the sync bars. It does anything only when started as a coroutine.
	/// </summary>
	public IEnumerator WaitSyncStartDelay()
	{
		matchScene.matchSyncBarPlayer.isPause = true;
		matchScene.matchSyncBarOppo.isPause = true;

		SetPauseForSyncStart(true);
		yield return new WaitForSeconds(1);
		SetPauseForSyncStart(false);
		SetCubemap(_cubemapLight, null);
		
		cameraFollow.skillZoomTarget = null;
		
		matchScene.matchSyncBarPlayer.isPause = false;
		matchScene.matchSyncBarOppo.isPause = false;
    }
	
	/// <summary>
	/// Pauses the sync bars and play for the whole skill presentation, then restores everything in
	/// the same order whichever branch ran.
	/// </summary>
	public IEnumerator WaitSkillDelay(FootballerBase targetFootballer, SkillData skillData)
	{
		matchScene.matchSyncBarPlayer.isPause = true;
		matchScene.matchSyncBarOppo.isPause = true;

		SetPauseForSkill(true);
		bool skipZoomEffect = false;
		// If a cut-in UI exists, the wait lasts as long as it plays, and the zoom and skill effect
		// are skipped. Otherwise there is a fixed two-second wait, the cut-in is hidden, and the
		// skill effect plays under a two-second zoom.
		if (matchScene.currSkillCutInUI != null)
		{
			skipZoomEffect = true;
			while (matchScene.currSkillCutInUI != null && matchScene.currSkillCutInUI.isPlaying)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(2);
			matchScene.HideSkillCutin();
		}

		if (!skipZoomEffect)
		{
			cameraFollow.ApplySkillZoom();
			targetFootballer.StartSkillEffect(skillData);
			yield return new WaitForSeconds(2);
			cameraFollow.ResetSkillZoom();
		}
		
		// Unfreezing before the cubemap restore and the zoom clear means play resumes in the same
		// frame the lighting returns.
		SetPauseForSkill(false);
		SetCubemap(_cubemapLight, null);

		cameraFollow.skillZoomTarget = null;
		matchScene.matchSyncBarPlayer.isPause = false;
		matchScene.matchSyncBarOppo.isPause = false;
	}

	void ResetCubemap()
	{
		SetCubemap(_cubemapLight, null);
	}

	/// <summary>
	/// The excepted footballer keeps its current cubemap so it stands out, and null excepts nobody.
	/// The field materials are shared, so this swaps the toon shading for the whole stadium.
	/// </summary>
	void SetCubemap(Cubemap cubemap, FootballerBase exceptFootballer = null)
	{
		foreach (FootballerBase footballer in listAllFootballerBase)
		{
			if (footballer == exceptFootballer)
				continue;
			footballer.SetCubemap(cubemap);
		}
		
		_materialFootballField.SetTexture("_ToonShade", cubemap);
		_materialFootballFieldLine.SetTexture("_ToonShade", cubemap);
		_materialSideBoard.SetTexture("_ToonShade", cubemap);
				
		_materialFootballFieldSide.SetTexture("_ToonShade", cubemap);
		_materialGoalBound.SetTexture("_ToonShade", cubemap);
		_materialSky.SetTexture("_ToonShade", cubemap);
	}
	
	public bool IsFootballerTypeAttacking(Type type)
	{
		//Check parameter validity
		if (type != typeof(FootballerPlayer) && type != typeof(FootballerOpponent))
		{
			// A wrong type is only logged. The checks below still run and simply return false for
			// an unknown type.
			Debug.LogError("IsMySideAttacking Function Parameter Error!!!");
		}
		
		// A side counts as attacking when it holds the ball, or the ball is loose and it touched
		// it last, or the ball is on a pass to one of its footballers, or on a shot from one.
		// IsSubclassOf only matches strict subclasses of the pass and shoot action types.
		if ((football.currAttachedTo != null && football.currAttachedTo.GetType() == type) ||
		(football.currAttachedTo == null && football.prevAttachedTo != null && football.prevAttachedTo.GetType() == type) ||
		(football.currentAction.GetType().IsSubclassOf(typeof(FootballActionPass)) && ((FootballActionPass)football.currentAction).toFootballer.GetType() == type) ||
		(football.currentAction.GetType().IsSubclassOf(typeof(FootballActionShoot)) && ((FootballActionShoot)football.currentAction).fromFootballer.GetType() == type)
		)
			return true;
		else
			return false;
	}
	
	public PositionController GetMyPositionController(FootballerBase me)
	{
		return GetMyPositionController(me.GetType());
	}

	/// <summary>
	/// These GetMy and GetTarget helpers map FootballerPlayer to the player side and every other
	/// type to the opponent side.
	/// </summary>
	public PositionController GetMyPositionController(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return positionControllerPlayer;
		}
		else
		{
			return positionControllerOppo;
		}
	}

	public GameObject GetMyGoal(FootballerBase me)
	{
		return GetMyGoal(me.GetType());
	}
	
	public GameObject GetMyGoal(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return goalPlayer;
		}
		else
		{
			return goalOppoenet;
		}
	}

	public GameObject GetTargetGoal(FootballerBase me)
	{
		return GetTargetGoal(me.GetType());
	}
	/// <summary>
	/// The target goal is the one the given side attacks, the mirror of GetMyGoal.
	/// </summary>
	public GameObject GetTargetGoal(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return goalOppoenet;
		}
		else
		{
			return goalPlayer;
		}
	}
	
	public GameObject GetMyGoalPos(FootballerBase me)
	{
		return GetMyGoalPos(me.GetType());
	}
	
	public GameObject GetMyGoalPos(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return goalPlayerPos;
		}
		else
		{
			return goalOppoenetPos;
		}
	}
	
	public GameObject GetTargetGoalPos(FootballerBase me)
	{
		return GetTargetGoalPos(me.GetType());
	}
	
	public GameObject GetTargetGoalPos(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return goalOppoenetPos;
		}
		else
		{
			return goalPlayerPos;
		}
	}
	
	public FootballerBase GetOpponentGK(FootballerBase me)
	{
		return GetOpponentGK(me.GetType());
	}
	
	/// <summary>
	/// Gives gkOppoenet for player-side footballers and gkPlayer otherwise. Either one may be null
	/// when Awake found no goalkeeper object.
	/// </summary>
	public FootballerBase GetOpponentGK(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return gkOppoenet;
		}
		else
		{
			return gkPlayer;
		}
	}

	
	/// <summary>
	/// Collects teammates other than me whose abstractPosition matches one of the filters. Results
	/// come grouped in filter order, and repeating a filter value adds the same footballers again.
	/// </summary>
	private List<FootballerBase> GetTeamateList(FootballerBase me, params FootballerBase.AbstractPosition[] filterPos)
	{
		List<FootballerBase> listFilter = new List<FootballerBase>();
		
		List<FootballerBase> listAll = GetTeamateList(me);
		foreach (FootballerBase.AbstractPosition pos in filterPos)
		{
			foreach (FootballerBase footballer in listAll)
			{
				if (me == footballer)
					continue;
				if (footballer.abstractPosition == pos)
				{
					listFilter.Add(footballer);
				}
			}
		}
		
		return listFilter;
	}
	
	public List<FootballerBase> GetTeamateList(FootballerBase me)
	{
		return GetTeamateList(me.GetType());
	}
	
	/// <summary>
	/// Returns the live team list itself, so a caller that changes it changes the match roster.
	/// </summary>
	public List<FootballerBase> GetTeamateList(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return listFootballerPlayer;
		}
		else
		{
			return listFootballerOppo;
		}
	}
	
	public List<FootballerBase> GetOpponentList(FootballerBase me)
	{
		return GetOpponentList(me.GetType());
	}
	
	public List<FootballerBase> GetOpponentList(Type type)
	{
		if (type == typeof(FootballerPlayer))
		{
			return listFootballerOppo;
		}
		else
		{
			return listFootballerPlayer;
		}	
	}

	/// <summary>
	/// Uses horizontal positions and squared distances. With dist 5, opponents within 25 squared
	/// units, boundary included, are kept.
	/// </summary>
	public List<FootballerBase> GetNearbyOpponentList(FootballerBase me, float dist)
	{
		List<FootballerBase> allOpponent = GetOpponentList(me);
		List<FootballerBase> nearbyOpponent = new List<FootballerBase>();

		foreach (FootballerBase oppo in allOpponent)
		{
			if (Vector3.SqrMagnitude(Util.GetHPosition(me.transform.position) - Util.GetHPosition(oppo.transform.position)) <= dist * dist)
			{
				nearbyOpponent.Add(oppo);
			}
		}

		return nearbyOpponent;
	}

	public List<FootballerBase> listFootballerFromNearestToPos(Vector3 pos, FootballerBase me, bool isTeamate)
	{
		return listFootballerFromNearestToPos(pos, me.GetType(), isTeamate);
	}
	
	/// <summary>
	/// Builds a list of available footballers from the chosen side, sorted nearest first to pos by
	/// insertion. Unavailable footballers are left out, and an empty result is possible.
	/// </summary>
	public List<FootballerBase> listFootballerFromNearestToPos(Vector3 pos, Type type, bool isTeamate)
	{
		List<FootballerBase> listAllFootballer;
		
		if (isTeamate)
			listAllFootballer = GetTeamateList(type);
		else
			listAllFootballer = GetOpponentList(type);
		
		List<FootballerBase> listResult = new List<FootballerBase>();
		int idx = 0;
		
		foreach (FootballerBase footballer in listAllFootballer)
		{
			if (!footballer.isAvaliable)
				continue;
			
			if (listResult.Count == 0)
			{
				listResult.Add(footballer);
			}
			else
			{
				// Walks the sorted list while the new footballer is farther than entry i, and
				// inserts it before the first entry that is at least as far, so ties go in front.
				// With sorted distances 2 and 6, a new distance of 4 gives idx 1 and order 2, 4,
				// 6; a new 7 leaves idx at 2 and appends.
				for (int i = 0; i < listResult.Count; i++)
				{
					idx = i;
					if (Vector3.SqrMagnitude(pos - footballer.transform.position) > Vector3.SqrMagnitude(pos - listResult[i].transform.position))
					{
						idx++;
					}
					else
					{
						break;
					}
				}
				
				listResult.Insert(idx, footballer);
			}
		}
		
		return listResult;
	}
	
	/// <summary>
	/// Sorts around my own position with the same ordering as listFootballerFromNearestPosition,
	/// measured to each footballer's own transform.
	/// </summary>
	public List<FootballerBase> listFootballerFromNearest(FootballerBase me, bool isTeamate, bool usePositionCheckPoint = false)
	{
		return listFootballerFromNearestPosition(me.transform.position, me, isTeamate, false);
	}
	
	/// <summary>
	/// Leaves me out but, unlike listFootballerFromNearestToPos, keeps unavailable footballers in
	/// the result.
	/// </summary>
	public List<FootballerBase> listFootballerFromNearestPosition(Vector3 position, FootballerBase me, bool isTeamate, bool usePositionCheckPoint = false)
	{
		List<FootballerBase> listAllFootballer;
		
		if (isTeamate)
			listAllFootballer = GetTeamateList(me);
		else
			listAllFootballer = GetOpponentList(me);
		
		List<FootballerBase> listResult = new List<FootballerBase>();
		int idx = 0;
		
		foreach (FootballerBase footballer in listAllFootballer)
		{
			if (footballer == me)
				continue;
			
			if (listResult.Count == 0)
			{
				listResult.Add(footballer);
			}
			else
			{
				for (int i = 0; i < listResult.Count; i++)
				{
					idx = i;
					if (Vector3.SqrMagnitude(position - footballer.transform.position) > Vector3.SqrMagnitude(position - (usePositionCheckPoint == true ? listResult[i].positionCheckPoint.transform.position : listResult[i].transform.position)))
					{
						idx++;
					}
					else
					{
						break;
					}
				}
				
				listResult.Insert(idx, footballer);
			}
		}
		
		return listResult;
	}
	
	public bool IsFacingOppoGoal(FootballerBase footballer)
	{
		GameObject goal = GetTargetGoal(footballer);
		return footballer.ObjectInFront(goal);
	}
	
	/// <summary>
	/// Compares exact runtime types, so a footballer is never a teammate of a subclass of its own
	/// type. A null on either side gives false.
	/// </summary>
	public bool IsTeamate(FootballerBase character1, FootballerBase character2)
	{
		if (character1 == null || character2 == null)
		{
			return false;
		}
		
		return character1.GetType() == character2.GetType();
	}

	public bool IsNearest(FootballerBase from, FootballerBase to, bool checkAvalible = false)
	{
		return IsNearest(from, to.gameObject, false);
	}
	
	public bool IsNearest(FootballerBase from, GameObject to, bool checkAvalible = false)
	{
		return IsNearest(from, to.transform.position, false);
	}
	
	/// <summary>
	/// True when no teammate is strictly closer to the point, so a tie counts as nearest. With
	/// checkAvalible, unavailable teammates are left out of the comparison.
	/// </summary>
	public bool IsNearest(FootballerBase from, Vector3 to, bool checkAvalible = false)
	{
		if (from == null)
		{
			return false;
		}
		
		List<FootballerBase> listTeamFootballer = GetTeamateList(from);
		                                                                      
		float distanceSqr = Vector3.SqrMagnitude(from.transform.position - to);
		foreach (FootballerBase friend in listTeamFootballer)
		{
			if (friend == from)
				continue;
			
			if (checkAvalible && !friend.isAvaliable)
			{
				continue;
			}
			
			float tmpDistance = Vector3.SqrMagnitude(friend.transform.position - to);
			if (tmpDistance < distanceSqr)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns 1 for the player team and -1 for the opponent team.
	/// </summary>
	/// <returns>The front direction.</returns>
	/// <param name="footballer">Footballer.</param>
	public int GetFrontDirection(FootballerBase footballer)
	{
		return footballer.GetType() == typeof(FootballerPlayer) ? 1 : -1;
	}
	
	/// <summary>
	/// Get a teamater order from front
	/// </summary>
	/// <returns>The order from front.</returns>
	/// <param name="footballer">Footballer.</param>
	public int GetOrderFromFront(FootballerBase footballer, bool includeOppo = false)
	{
		// Counts teammates further up the field in this side's attacking direction, so 0 means
		// frontmost. A player at z 10 with teammates at 15, 5, 20 and -30 gets 2.
		int direction = GetFrontDirection(footballer);
		
		List<FootballerBase> listTeamFootballer = GetTeamateList(footballer);
		
		int orderFromFront = 0;
		foreach (FootballerBase friend in listTeamFootballer)
		{
			if (friend != footballer)
			{
				if (friend.transform.position.z * direction > footballer.transform.position.z * direction)
				{
					orderFromFront++;
				}
			}
		}
		
		return orderFromFront;
	}
	
	/// <summary>
	/// Skips me, unavailable footballers when asked, and anyone closer than minDistance, then
	/// returns the closest one left or null. The default of 1 ignores footballers within one unit,
	/// and 0 turns that filter off.
	/// </summary>
	public FootballerBase  GetNearstFootballer(FootballerBase me, bool isTeamate, float minDistance=1f, bool checkAvalible = false)
	{
		List<FootballerBase> list;
		if (isTeamate)
		{
			list = GetTeamateList(me);
		}
		else
		{
			list = GetOpponentList(me);
		}		
		float shortestDistanceSqr = float.PositiveInfinity;
		FootballerBase footballer = null;
		foreach (FootballerBase oppo in list)
		{
			if (oppo == me)
				continue;
			
			if (checkAvalible && !oppo.isAvaliable)
			{
				continue;
			}			
			
			float tmpDistanceSqr = Vector3.SqrMagnitude(me.transform.position - oppo.transform.position);
			if (tmpDistanceSqr < minDistance*minDistance)
			{
				continue;
			}
			if (shortestDistanceSqr > tmpDistanceSqr)
			{
				footballer = oppo;
				shortestDistanceSqr = tmpDistanceSqr;
			}
		}
		return footballer;
	}
	
	/// <summary>
	/// Picks uniformly among footballers whose horizontal distance from my own side's goal position
	/// is within range. The default 10000 keeps everyone, and the result is null when nobody
	/// qualifies.
	/// </summary>
	public FootballerBase GetRandomFootballerInFrontOfGoal(FootballerBase me, bool isTeamate, float range = 10000, bool checkAvalible = false)
	{
		List<FootballerBase> allFootballer;
		if (isTeamate)
		{
			allFootballer = GetTeamateList(me);
		}
		else
		{
			allFootballer = GetOpponentList(me);
		}
		
		List<FootballerBase> candidate = new List<FootballerBase>();
		
		foreach (FootballerBase footballer in allFootballer)
		{
			if (footballer == me)
				continue;
			
			if (checkAvalible && !footballer.isAvaliable)
			{
				continue;
			}			
			
			if (Vector3.Distance(Util.GetHPosition(GetMyGoalPos(me).transform.position), Util.GetHPosition(footballer.transform.position)) > range)
				continue;
			
			candidate.Add(footballer);
		}
		
		if (candidate.Count > 0)
			return candidate[Random.Range(0, candidate.Count)];
		else
			return null;
	}
	
	/// <summary>
	/// Like GetRandomFootballerInFrontOfGoal, but a candidate must be in front of me, and range is
	/// measured from me instead of from a goal.
	/// </summary>
	public FootballerBase  GetRandomFootballerInFront(FootballerBase me, bool isTeamate, float range = 10000, bool checkAvalible = false)
	{
		List<FootballerBase> allFootballer;
		if (isTeamate)
		{
			allFootballer = GetTeamateList(me);
		}
		else
		{
			allFootballer = GetOpponentList(me);
		}
		
		List<FootballerBase> candidate = new List<FootballerBase>();
		
		foreach (FootballerBase footballer in allFootballer)
		{
			if (footballer == me || !me.ObjectInFront(footballer.gameObject, false, 1))
				continue;
			
			if (checkAvalible && !footballer.isAvaliable)
			{
				continue;
			}			
			
			if (Vector3.Distance(Util.GetHPosition(me.transform.position), Util.GetHPosition(footballer.transform.position)) > range)
				continue;
			
			candidate.Add(footballer);
		}
		
		if (candidate.Count > 0)
			return candidate[Random.Range(0, candidate.Count)];
		else
			return null;
	}
	
	/// <summary>
	/// Among opponents within range of me, returns the one standing closest to any member of my
	/// team, me included. The result is null if no opponent is within range.
	/// </summary>
	public FootballerBase GetNearstFootballerWithTeamate(FootballerBase me, float range = 50, bool checkAvalible = false)
	{
		List<FootballerBase> listTeamate = GetTeamateList(me);
		List<FootballerBase> listOpponent = GetOpponentList(me);
		
		float shortestDistance = float.PositiveInfinity;
		FootballerBase footballer = null;
		
		foreach (FootballerBase opponent in listOpponent)
		{
			if (checkAvalible && !opponent.isAvaliable)
			{
				continue;
			}
			
			if (Vector3.Distance(Util.GetHPosition(me.transform.position), Util.GetHPosition(opponent.transform.position)) > range)
				continue;
			
			foreach (FootballerBase teamate in listTeamate)
			{
				float tmpDistance = Vector3.Distance(opponent.transform.position, teamate.transform.position);
				if (shortestDistance > tmpDistance)
				{
					footballer = opponent;
					shortestDistance = tmpDistance;
				}
			}
		}
		
		return footballer;
	}
	
	/// <summary>
	/// Range is checked on horizontal distance, but the nearest candidate is picked by full 3D
	/// distance.
	/// </summary>
	public FootballerBase  GetNearstFootballerInFront(FootballerBase me, bool isTeamate, float range = 50, bool checkAvalible = false)
	{
		List<FootballerBase> list;
		if (isTeamate)
		{
			list = GetTeamateList(me);
		}
		else
		{
			list = GetOpponentList(me);
		}		
		float shortestDistance = float.PositiveInfinity;
		FootballerBase footballer = null;
		foreach (FootballerBase oppo in list)
		{
			if (oppo == me || !me.ObjectInFront(oppo.gameObject))
				continue;
			
			if (checkAvalible && !oppo.isAvaliable)
			{
				continue;
			}			
			
			if (Vector3.Distance(Util.GetHPosition(me.transform.position), Util.GetHPosition(oppo.transform.position)) > range)
				continue;
			
			float tmpDistance = Vector3.Distance(me.transform.position, oppo.transform.position);
			if (shortestDistance > tmpDistance)
			{
				footballer = oppo;
				shortestDistance = tmpDistance;
			}
		}
		return footballer;
	}
	
	/// <summary>
	/// Like IsNearest, but only teammates in front of the target footballer compete, and every
	/// distance is measured to that footballer. False when either footballer is null.
	/// </summary>
	public bool IsNearestInTargetfront(FootballerBase from, FootballerBase to, bool checkAvalible = false)
	{
		if (from == null || to == null)
			return false;
		
		List<FootballerBase> listTeamFootballer = GetTeamateList(from);
		                                                                      
		float distance = Vector3.Distance(from.transform.position, to.transform.position);
		foreach (FootballerBase friend in listTeamFootballer)
		{
			if (friend == from || !to.ObjectInFront(friend.gameObject))
				continue;

			if (checkAvalible && !friend.isAvaliable)
			{
				continue;
			}
			
			float tmpDistance = Vector3.Distance(friend.transform.position, to.transform.position);
			if (tmpDistance < distance)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Bounds are inclusive. With a width of 70 and a height of 100, a point is inside for x from
	/// -35 to 35 and z from -50 to 50.
	/// </summary>
	public bool IsInsideFootballField(Vector3 pos)
	{
		float width = footballFieldSize.width / 2.0f;
		float height = footballFieldSize.height / 2.0f;
		return (-width <= pos.x && pos.x <= width && -height <= pos.z && pos.z <= height);
	}
	
	public bool IsOffside(FootballerBase me)
	{
		return IsOffside(me, me.transform.position);
	}
	
	/// <summary>
	/// Offside here means being further up the field, in this side's attacking direction, than the
	/// deepest opposing outfielder. GetLastOppo leaves the goalkeeper out. A player at z 30 against
	/// a deepest opposing outfielder at z 25 is offside.
	/// </summary>
	public bool IsOffside(FootballerBase me, Vector3 pos)
	{
		int direction = 1;
		if (me.GetType() == typeof(FootballerOpponent))
			direction = -1;
		
		FootballerBase lastOppo = GetLastOppo(me, false);
		return lastOppo.transform.position.z * direction < pos.z * direction;
	}
	
	/// <summary>
	/// side is 1 or -1, flipped again for the opponent. The result is true when no teammate stands
	/// further toward that side, so a tie still counts as most side.
	/// </summary>
	public bool IsMostSide(FootballerBase me, int side)
	{
		int direction = 1;
		if (me.GetType() == typeof(FootballerOpponent))
			direction = -1;
		
		foreach (FootballerBase f in GetTeamateList(me))
		{
			if (f == me)
				continue;
			if (f.transform.position.x * side * direction > me.transform.position.x * side * direction)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Only actions whose type is a strict subclass of FootballerActionTackle count as tackling.
	/// </summary>
	public bool IsSomeoneTackling()
	{
		foreach (FootballerBase footballer in listAllFootballerBase)
		{
			if (footballer.currAction.GetType().IsSubclassOf(typeof(FootballerActionTackle)))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The comparison and the stored best both use z signed by frontDirection, so both sides
	/// are compared on the same scale.
	/// </summary>
	public FootballerBase GetLastOppo(Type type, bool includeOppoGK)
	{
		// Starting from negative infinity lets the first eligible opponent win the first
		// comparison. The result is null when the list has no eligible footballer.
		int frontDirection = 1;
		float pos = float.NegativeInfinity;
		FootballerBase oppo = null;
		List<FootballerBase> listOppo = GetOpponentList(type);		
		if (type == typeof(FootballerOpponent))
			frontDirection = -1;
		
		try
		{
			foreach (FootballerBase f in listOppo)
			{
				if (!includeOppoGK && f.isGK)
					continue;
				if (f.transform.position.z * frontDirection > pos)
				{
					pos = f.transform.position.z * frontDirection;
					oppo = f;
				}
			}
		}
		catch (UnityException e)
		{
			// Only a UnityException is caught, and the best opponent found before it is still
			// returned.
			Debug.LogError(e.Message);
		}
		
		return oppo;
	}
	
	public FootballerBase GetLastOppo(FootballerBase me, bool includeOppoGK)
	{
		return GetLastOppo(me.GetType(), includeOppoGK);
	}
	
	/// <summary>
	/// Always returns true, and adds the object even if it is already listed.
	/// </summary>
	public bool AddChasingBallCharacter(GameObject characterObj)
	{
		chasingBallCharacterList.Add(characterObj);
		return true;
	}	
	
	/// <summary>
	/// Gets the chasing ball character.
	/// </summary>
	/// <returns>The chasing ball character.</returns>
	/// <param name="idx">Index.</param>
	public GameObject GetChasingBallCharacter(int idx)
	{
		// An index at or past the end gives null.
		if (idx >= chasingBallCharacterList.Count)
			return null;
		return chasingBallCharacterList[idx];
	}
	
	public bool CotainChasingBallCharacter(GameObject characterObj)
	{
		return chasingBallCharacterList.Contains(characterObj);
	}
	
	/// <summary>
	/// Removes only the first occurrence, and returns true even when nothing was removed.
	/// </summary>
	public bool RemoveChasingBallCharacter(GameObject characterObj)
	{
		chasingBallCharacterList.Remove(characterObj);
		return true;
	}

	/// <summary>
	/// When the ball is loose, this treats the current ball action as a pass and uses its receiver.
	/// The chosen footballer's move target then snaps to its check point.
	/// </summary>
	private void UpdateAttackMovePosition()
	{
		FootballerBase footballer = football.currAttachedTo == null ? ((FootballActionPass)football.currentAction).toFootballer : football.currAttachedTo;
		
		//Update move target
		footballer.moveTarget.transform.position = footballer.positionCheckPoint.transform.position;
	}

    /// <summary>
    /// Called every unpaused frame. It maps the match state to both PositionControllers' status,
    /// pause flag, size and centre, so each set piece holds the formations at a fixed layout until
    /// play resumes.
    /// </summary>
    private void UpdateCheckPoints()
    {
    	if (currentMatchState != MatchState.RESULT_PLAYER_WIN &&
    		currentMatchState != MatchState.RESULT_PLAYER_LOSE &&
    		currentMatchState != MatchState.RESULT_PLAYER_DRAW)
    	{
			switch (currentMatchState)
			{
				case MatchState.NORMAL:
				case MatchState.SIDE_OUT_PLAYER:
				case MatchState.SIDE_OUT_OPPO:
                    
					// Only open play decides attack against defence. Side-outs use Normal status.
					if (currentMatchState == MatchState.NORMAL)
					{
						positionControllerPlayer.status = IsFootballerTypeAttacking(typeof(FootballerPlayer)) ? PositionController.Status.Attack : PositionController.Status.Defend;
						positionControllerOppo.status = IsFootballerTypeAttacking(typeof(FootballerOpponent)) ? PositionController.Status.Attack : PositionController.Status.Defend;
					}
					else
					{
						positionControllerPlayer.status = PositionController.Status.Normal;
						positionControllerOppo.status = PositionController.Status.Normal;
					}
                    
					// A goalkeeper in possession freezes both formations at 68 by 50 and shifts
					// them 10 units up the field toward the goal the keeper's side attacks.
					if (football.currAttachedTo != null && football.currAttachedTo.isGK)
					{
						positionControllerPlayer.isPause = true;
	                    positionControllerPlayer.width = 68.0f;
	                    positionControllerPlayer.height = 50.0f;
						
						positionControllerOppo.isPause = true;
	                    positionControllerOppo.width = 68.0f;
	                    positionControllerOppo.height = 50.0f;
						
						positionControllerGK.isPause = true;
						
						if (football.currAttachedTo.GetType() == typeof(FootballerPlayer))
						{
		                    positionControllerPlayer.transform.position = new Vector3(0, 0, 10.0f);
		                    positionControllerOppo.transform.position = new Vector3(0, 0, 10.0f);
						}
						else
						{
		                    positionControllerPlayer.transform.position = new Vector3(0, 0, -10.0f);
		                    positionControllerOppo.transform.position = new Vector3(0, 0, -10.0f);
						}
					}
					else
					{
						// Otherwise both formations go back to following play, and the goalkeeper
						// controller resumes.
						positionControllerPlayer.Reset();
	                    positionControllerOppo.Reset();

						positionControllerGK.isPause = false;
					}
					break;
					
				// Goal kicks put both formations 10 units toward the kicking side's own end:
				// negative z for the player's goal kick and positive z for the opponent's.
				case MatchState.GOAL_OUT_PLAYER:
				case MatchState.GOAL_OUT_OPPO:
				case MatchState.GOAL_KICK_PLAYER:
				case MatchState.GOAL_KICK_OPPO:
					
					positionControllerPlayer.status = PositionController.Status.Normal;
					positionControllerOppo.status = PositionController.Status.Normal;
					
					positionControllerPlayer.isPause = true;
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 50.0f;
					
					positionControllerOppo.isPause = true;
		            positionControllerOppo.width = 68.0f;
		            positionControllerOppo.height = 50.0f;
					
					positionControllerGK.isPause = true;
					
					if (currentMatchState == MatchState.GOAL_OUT_PLAYER || currentMatchState == MatchState.GOAL_KICK_PLAYER)
					{
						positionControllerPlayer.transform.position = new Vector3(0, 0, -10.0f);
						positionControllerOppo.transform.position = new Vector3(0, 0, -10.0f);
					}
					else
					{
						positionControllerPlayer.transform.position = new Vector3(0, 0, 10.0f);
						positionControllerOppo.transform.position = new Vector3(0, 0, 10.0f);
					}
					break;
					
				// Corners centre both formations at the origin with corner attack and defend
				// roles, and hold the goalkeeper controller.
				case MatchState.GOAL_OUT_CORNER_PLAYER:
				case MatchState.CORNER_KICK_PLAYER:
					
					positionControllerPlayer.status = PositionController.Status.CornerAttack;
					positionControllerOppo.status = PositionController.Status.CornerDefend;
					
					positionControllerPlayer.isPause = true;
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 50.0f;
		            positionControllerPlayer.transform.position = Vector3.zero;
					
					positionControllerOppo.isPause = true;
		            positionControllerOppo.width = 68.0f;
		            positionControllerOppo.height = 50.0f;
					positionControllerOppo.transform.position = Vector3.zero;
					
					positionControllerGK.isPause = true;
					
					break;
					
				case MatchState.GOAL_OUT_CORNER_OPPO:
				case MatchState.CORNER_KICK_OPPO:

					positionControllerPlayer.status = PositionController.Status.CornerDefend;
					positionControllerOppo.status = PositionController.Status.CornerAttack;
					
					positionControllerPlayer.isPause = true;
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 50.0f;
		            positionControllerPlayer.transform.position = Vector3.zero;
					
					positionControllerOppo.isPause = true;
		            positionControllerOppo.width = 68.0f;
		            positionControllerOppo.height = 50.0f;
					positionControllerOppo.transform.position = Vector3.zero;
					
					positionControllerGK.isPause = true;

					break;
					
				// A foul by the opponent, or the player's free kick, centres both formations 30
				// units up the field in the player's attacking direction, with the height cut to
				// 38.
				case MatchState.FOUL_OPPO:
				case MatchState.FREE_KICK_PLAYER:

					positionControllerPlayer.status = PositionController.Status.Normal;
					positionControllerOppo.status = PositionController.Status.Normal;

					positionControllerPlayer.isPause = true;
					positionControllerPlayer.transform.position = new Vector3(0, 0, 30.0f);
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 38.0f;

					positionControllerOppo.isPause = true;
					positionControllerOppo.transform.position = new Vector3(0, 0, 30.0f);
                    positionControllerOppo.width = 68.0f;
                    positionControllerOppo.height = 38.0f;
					break;
					
				// The mirror of the previous case, 30 units toward the player's own end.
				case MatchState.FOUL_PLAYER:
				case MatchState.FREE_KICK_OPPO:

					positionControllerPlayer.status = PositionController.Status.Normal;
					positionControllerOppo.status = PositionController.Status.Normal;

					positionControllerPlayer.isPause = true;
					positionControllerPlayer.transform.position = new Vector3(0, 0, -30.0f);
		          	positionControllerPlayer.width = 68.0f;
		          	positionControllerPlayer.height = 38.0f;

					positionControllerOppo.isPause = true;
					positionControllerOppo.transform.position = new Vector3(0, 0, -30.0f);
                    positionControllerOppo.width = 68.0f;
                    positionControllerOppo.height = 38.0f;
                    break;
					
				// Penalty layouts put the player formation at z -15 and the opponent's at z 15,
				// whichever side is kicking.
				case MatchState.FOUL_PENALTY_PLAYER:
				case MatchState.FOUL_PENALTY_OPPO:
				case MatchState.PENALTY_KICK_PLAYER:
				case MatchState.PENALTY_KICK_OPPO:
					// Status is chosen by which side takes the penalty: PenaltyAttack when the
					// player kicks (PENALTY_KICK_PLAYER or FOUL_PENALTY_OPPO), PenaltyDefend
					// otherwise.
					positionControllerPlayer.status = (currentMatchState == MatchState.PENALTY_KICK_PLAYER || currentMatchState == MatchState.FOUL_PENALTY_OPPO) ? PositionController.Status.PenaltyAttack : PositionController.Status.PenaltyDefend;
					positionControllerOppo.status = (currentMatchState == MatchState.PENALTY_KICK_OPPO || currentMatchState == MatchState.FOUL_PENALTY_PLAYER) ? PositionController.Status.PenaltyAttack : PositionController.Status.PenaltyDefend;
					
					positionControllerPlayer.isPause = true;
					positionControllerPlayer.transform.position = new Vector3(0, 0, -15.0f);
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 38.0f;
					
					positionControllerOppo.isPause = true;
					positionControllerOppo.transform.position = new Vector3(0, 0, 15.0f);
                    positionControllerOppo.width = 68.0f;
                    positionControllerOppo.height = 38.0f;
					
					positionControllerGK.isPause = true;
					break;
				// Every other state, such as kickoff waits, goals, half time and match end, uses
				// the same frozen layout as a penalty with Normal status.
				default:
					positionControllerPlayer.status = PositionController.Status.Normal;
					positionControllerOppo.status = PositionController.Status.Normal;
					
					positionControllerPlayer.isPause = true;
					positionControllerPlayer.transform.position = new Vector3(0, 0, -15.0f);
		            positionControllerPlayer.width = 68.0f;
		            positionControllerPlayer.height = 38.0f;
					
					positionControllerOppo.isPause = true;
					positionControllerOppo.transform.position = new Vector3(0, 0, 15.0f);
                    positionControllerOppo.width = 68.0f;
                    positionControllerOppo.height = 38.0f;
					
					positionControllerGK.isPause = true;
					break;
			}
		}
    }

	/// <summary>
	/// Only the scoring side's bar changes, and only if it was in fever mode. Fever stops, and the
	/// bar drops to 0 for the player or to oppoSynicStartValue for the opponent.
	/// </summary>
	void SetGoalSyncBarValue(MatchState matchState)
	{
		if (matchState == MatchState.GOAL_PLAYER && matchScene.matchSyncBarPlayer.isInFeverMode)
		{
			matchScene.matchSyncBarPlayer.StopFeverMode();
			matchScene.matchSyncBarPlayer.value = 0;
		}
		else if (matchState == MatchState.GOAL_OPPO && matchScene.matchSyncBarOppo.isInFeverMode)
		{
			matchScene.matchSyncBarOppo.StopFeverMode();
			matchScene.matchSyncBarOppo.value = oppoSynicStartValue;
		}
	}

	/// <summary>
	/// Places both teams for a kickoff. It sets the WAIT state, resets the ball, and moves the
	/// defending side out of the centre circle. The kicking side's chosen footballer stands at the
	/// ball and a second one waits beside it, and everyone else goes to their check points.
	/// </summary>
	void SetKickOffFootballerPosition(bool isPlayerKickoff)
	{		
		// Radius that defenders are pushed out to, and the base of the second kickoff footballer's
		// offset.
		float footballerAwayFromCenterCircle = 9.0f;

		// Holding the WAIT state keeps open-play logic out until the kickoff message finishes.
		currentMatchState = isPlayerKickoff == true ? MatchState.WAIT_KICK_OFF_PLAYER : MatchState.WAIT_KICK_OFF_OPPO;
		
		UpdateTimeLabel();

		football.StopEffect();
		football.ResetKickoff();

		List<FootballerBase> listPlayer;
		List<FootballerBase> listOppo;

		FootballerBase maxDistanceFootballer = null;
		FootballerBase closeToFootball = null;
		
		// listPlayer is always the kicking side and listOppo the defending side, whichever team
		// that is.
		if (isPlayerKickoff)
		{
			listPlayer = listFootballerPlayer;
			listOppo = listFootballerOppo;
		}
		else
		{
			listPlayer = listFootballerOppo;
			listOppo = listFootballerPlayer;
		}
		
		GameObject enemyGoal = isPlayerKickoff == true ? GetTargetGoal(typeof(FootballerPlayer)) : GetTargetGoal(typeof(FootballerOpponent));
		
		//Find closest one to football
		foreach (FootballerBase footballer in listPlayer)
		{
			// The first list entry becomes maxDistanceFootballer and the second becomes
			// closeToFootball. After that, an outfield footballer whose check point is nearer the
			// enemy goal takes over maxDistanceFootballer and pushes the old one into
			// closeToFootball. Otherwise, one whose check point is nearer the field origin
			// replaces closeToFootball.
			if (maxDistanceFootballer == null)
				maxDistanceFootballer = footballer;
			else if (closeToFootball == null)
				closeToFootball = footballer;
			
			if (maxDistanceFootballer != null && closeToFootball != null)
			{
				if (footballer.isGK)
					continue;
				
				if (Vector3.Distance(maxDistanceFootballer.positionCheckPoint.transform.position, enemyGoal.transform.position) > Vector3.Distance(footballer.positionCheckPoint.transform.position, enemyGoal.transform.position))
				{
					closeToFootball = maxDistanceFootballer;
					maxDistanceFootballer = footballer;
				}
				else if (closeToFootball.positionCheckPoint.transform.position.magnitude > footballer.positionCheckPoint.transform.position.magnitude)
				{
					closeToFootball = footballer;
				}
			}
		}
		
		foreach (FootballerBase footballer in listOppo)
		{
			//Move to side area
			if (footballer.positionCheckPoint.transform.position.magnitude < footballerAwayFromCenterCircle)
			{
				// A check point at (3, 0, 4) has magnitude 5, which is below 9, so the footballer
				// goes to (5.4, 0, 7.2) on the circle's edge in the same direction.
				footballer.transform.position = footballer.positionCheckPoint.transform.position.normalized * footballerAwayFromCenterCircle;
			}
			else
			{
				footballer.transform.position = footballer.positionCheckPoint.transform.position;
			}

			//Look at center circle
			footballer.transform.LookAt(football.transform);
			
			// The move target is set to the new position so nobody walks off before kickoff.
			// Marking pairs are cleared so old assignments do not carry over.
			footballer.moveTarget.transform.position = footballer.transform.position;
			footballer.UpdatePositionValue();
			footballer.markedBy = null;
			footballer.marking = null;
			
			footballer.footballerUI.ResetPosition();
		}

		foreach (FootballerBase footballer in listPlayer)
		{
			// maxDistanceFootballer takes the kickoff with the ball attached to it.
			// closeToFootball stands next to it, and everyone else goes to their check points
			// facing the ball.
			if (maxDistanceFootballer == footballer)
			{
				//Setup closed footballer position			
				FootballerAnimationInfo.FootballerAnimationEvent animEvent = footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin");
				// The kicker stands on the diagonal (1, 0, -1) for a player kickoff, mirrored for
				// the opponent, at the distance that the Idle clip's IdleAniBegin event places the
				// ball from the feet. It faces the centre.
				footballer.transform.position = new Vector3(isPlayerKickoff == true ? 1 : -1, 0, -1 * (isPlayerKickoff == true ? 1 : -1)).normalized * animEvent.footballPosition.magnitude;
				footballer.transform.LookAt(new Vector3(0, 0, 0));
				football.AttachTo(maxDistanceFootballer);
			}
			else if (closeToFootball == footballer)
			{
				//Setup closed footballer position
				footballer.transform.position = new Vector3(-footballerAwayFromCenterCircle / 3.0f * (isPlayerKickoff == true ? 1 : -1), 0, 0);
				// The second kickoff footballer has just been placed 3 units from the centre on
				// the x side opposite the kicker, and turns to face the ball.
				footballer.transform.LookAt(football.transform);
			}
			else
			{
				footballer.transform.position = footballer.positionCheckPoint.transform.position;
				footballer.transform.LookAt(football.transform);
			}
            
			footballer.moveTarget.transform.position = footballer.transform.position;
			footballer.UpdatePositionValue();
			footballer.markedBy = null;
			footballer.marking = null;
			
			footballer.footballerUI.ResetPosition();
		}
		
		// Animator triggers are cleared after placement so no leftover action animation plays once
		// kickoff starts.
		ResetAllFootballerAction();
    }

    /// <summary>
    /// Clears queued actions and stops navigation for everyone. This runs whenever play stops for a
    /// goal, an out, a foul or time up.
    /// </summary>
    private void SetAllFootballerIdle()
    {
        foreach (FootballerBase footballer in listAllFootballerBase)
        {
            footballer.ClearAction();
            footballer.agent.Stop();
        }
    }

    /// <summary>
    /// Clears animator triggers and bools that could otherwise fire after a restart, snaps to
    /// Idle.Idle with no blend, and drops any pending receive path.
    /// </summary>
    private void ResetAllFootballerAction()
    {
        foreach (FootballerBase footballer in listAllFootballerBase)
        {
			footballer.animator.ResetTrigger("Pass");
			footballer.animator.ResetTrigger("SlideTackle");
			footballer.animator.ResetTrigger("ReceiveBall");
			footballer.animator.ResetTrigger("Shoot");
			footballer.animator.ResetTrigger("Dribble");
			footballer.animator.ResetTrigger("DribbleFail");
			footballer.animator.ResetTrigger("Header");
			footballer.animator.ResetTrigger("Turn180");
			footballer.animator.ResetTrigger("GK_Save");
			
			footballer.animator.ResetTrigger("Turn");
			footballer.animator.ResetTrigger("StepTackle");
			footballer.animator.ResetTrigger("GK_Pass");
			footballer.animator.ResetTrigger("SetPiece");
			
			footballer.animator.ResetTrigger("GK_Shock");
			footballer.animator.ResetTrigger("WallJump");
			footballer.animator.ResetTrigger("Turn");
			
			footballer.animator.SetBool("IsGK", false);
			footballer.animator.SetBool("Success", false);
			footballer.animator.SetBool("WalkBack", false);
			footballer.animator.SetBool("WallIdle", false);
			
			footballer.animator.CrossFade(Animator.StringToHash("Idle.Idle"), 0.0f);
			
			footballer.recieveBallProjectileList = null;
        }
    }

    private void SetAllFootballerToPositionCheckPoint()
    {
        foreach (FootballerBase footballer in listAllFootballerBase)
        {
            footballer.transform.position = footballer.positionCheckPoint.transform.position;
        }
    }

    /// <summary>
    /// The {0:0} format shows each score as a whole number.
    /// </summary>
    private void UpdateScoreLabel()
    {
        if (_textPlayerScore != null)
        {
            _textPlayerScore.text = string.Format("{0:0}", teamScore1);
        }
        if (_textOppoScore != null)
        {
            _textOppoScore.text = string.Format("{0:0}", teamScore2);
        }
    }

    /// <summary>
    /// 12.75 game minutes gives minute 12 and second 45, so the label shows 12:45.
    /// </summary>
    private void UpdateTimeLabel()
    {	
        if (_textTime != null)
        {
            int minute = Mathf.FloorToInt(_matchTime);
            int second = Mathf.FloorToInt((_matchTime - minute) * 60);
            string text = string.Format("{0:00}:{1:00}", minute, second);
            _textTime.text = text;
        }
    }

    /// <summary>
    /// PVP matches can end in a draw. In any other mission type a draw counts as a loss.
    /// </summary>
    private void UpdateMatchResult()
    {
    	if (GameData.Instance.matchMissionData.type == MissionData.Type.kPVPMission) {
    		if (teamScore1 > teamScore2) {
	    		currentMatchState = MatchState.RESULT_PLAYER_WIN;
	    	}
	    	else if (teamScore1 == teamScore2) {
	    		currentMatchState = MatchState.RESULT_PLAYER_DRAW;
	    	}
	    	else {
	    		currentMatchState = MatchState.RESULT_PLAYER_LOSE;
	    	}
    	}
    	else {
	    	if (teamScore1 > teamScore2) {
	    		currentMatchState = MatchState.RESULT_PLAYER_WIN;
	    	}
	    	else {
	    		currentMatchState = MatchState.RESULT_PLAYER_LOSE;
	    	}
    	}
	}

    /// <summary>
    /// Resets the clock and the half label, reloads both chemistry lists, applies chemistry, and
    /// then runs each footballer's first-half-start hook.
    /// </summary>
    private void SetupFirstHalf()
    {
		_isFirstHalf = true;
        _matchTime = 0;

        _textHalf.text = K_Localization.Get("lblFirstHalf");

        _listPlayerChemistryData = teamDataPlayer.GetAllActivatedChemistry();
		chemCount = _listPlayerChemistryData.Count;
		
		_listOppoChemistryData = teamDataOppo.GetAllActivatedChemistry();
		
		// Chemistry for both sides is applied before any footballer's first-half hook runs.
		ApplyChemistryEffect(true);
		
		foreach (FootballerBase footballer in listAllFootballerBase) {
			footballer.ApplyFirstHalfStartChemistryEffect();
		}
	}

    /// <summary>
    /// Keeps the chemistry lists as they are, so StartSecondHalf must refresh the player list
    /// before calling this.
    /// </summary>
    private void SetupSecondHalf()
    {
		_isFirstHalf = false;
        _matchTime = 0.0f;
        _textHalf.text = K_Localization.Get("lblSecondHalf");
        
        ApplyChemistryEffect(false);
        
		foreach (FootballerBase footballer in listAllFootballerBase) {
			footballer.ApplySecondHalfStartChemistryEffect();
		}
	}
	
	/// <summary>
	/// Optionally swaps in a new player team from the half-time screen and re-seats each
	/// footballer's data and check point, then starts the second half with an opponent kickoff and
	/// releases the pause and stamina freeze.
	/// </summary>
	public void StartSecondHalf(TeamData teamData = null)
	{
		if (teamData != null)
		{
			// A chemistry counts as new when its id is missing from the first-half list. With
			// first-half ids 3 and 5 and new ids 5 and 7, chemCount rises by one.
			foreach (ChemistryData data in teamData.GetAllActivatedChemistry()) {
				bool isNewChemistry = true;
				for (int i = 0; i < _listPlayerChemistryData.Count; i++){
					if (_listPlayerChemistryData[i].id == data.id) {
						isNewChemistry = false;
						break;
					}
				}
				if (isNewChemistry) {
					chemCount++;
				}
			}
			
			teamDataPlayer = teamData;
			// The new lineup must keep the same order as listFootballerPlayer: index 0 is the
			// keeper and 1 to 4 are outfield footballers.
			for (int i = 0; i < 5; i++) {
				FootballerBase footballer = listFootballerPlayer[i];
				footballer.footballerData = teamDataPlayer.listFootballer[i].footballerData;
				
				if (i > 0)
				{
					TeamFootballerData playerData = teamDataPlayer.listFootballer[i];
					playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position);
					
					Vector2 pos = TeamData.ConvertCoordinate(playerData.position, Mathf.RoundToInt(positionControllerPlayer.originalWidth), Mathf.RoundToInt(positionControllerPlayer.originalHeight));
					footballer.positionCheckPoint.transform.position = new Vector3(pos.x, 0.0f, pos.y);
					footballer.positionCheckPoint.GetComponent<PositionPoint>().originalPosition = new Vector3(pos.x, 0.0f, pos.y);
					footballer.strategyPosition = playerData.GetStrategyPosition();
				}
				else
				{
					TeamFootballerData playerData = teamDataPlayer.listFootballer[i];
					playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position, true);
				}
			}
			
			_listPlayerChemistryData = teamDataPlayer.GetAllActivatedChemistry();
		}
		
		if (analyticsData != null) {
			analyticsData.halfTimeTeamSubInstanceId = teamDataPlayer.GetSubInstanceIdList();
		}
		
		// The player formation is updated after the check points move, so the new lineup shapes
		// the formation from kickoff.
		positionControllerPlayer.UpdatePositions();
		
		SetupSecondHalf();
		ResetAllFootballerAction();
		// The second half always kicks off with the opponent.
		SetKickOffFootballerPosition(false);
		matchScene.PlayMessage("kickoff");
		
		_isPause = false;
		foreach (FootballerBase footballer in listAllFootballerBase)
		{
			footballer.pauseStamina = false;
		}
		cameraFollow.Reset();
	}
	
	/// <summary>
	/// Rebuilds both sides' chemistry state from scratch. It resets fever duration and passive
	/// gain, clears footballer effects, then applies each effect id either to a sync bar or to
	/// footballers of the named side, and finally adjusts fever durations.
	/// </summary>
	void ApplyChemistryEffect(bool isFirstHalf)
	{
		matchScene.matchSyncBarPlayer.feverModeDuration = MatchSyncBar.kFeverModeDuration;
		matchScene.matchSyncBarOppo.feverModeDuration = MatchSyncBar.kFeverModeDuration;
		matchScene.matchSyncBarPlayer.increaseValuePerSec = 0.0f;
		matchScene.matchSyncBarOppo.increaseValuePerSec = 0.0f;
		
		foreach (FootballerBase footballer in listAllFootballerBase) {
			footballer.ClearChemistryEffect();
		}
		
		bool playerDisableFeverModePercent = false;
		bool oppoDisableFeverModePercent = false;
		float playerSyncAdd = 0.0f;
		float oppoSyncAdd = 0.0f;
		float playerSyncLoss = 0.0f;
		float oppoSyncLoss = 0.0f;

		// Checks whether each side has any effect with id 8 before anything is applied, because id
		// 25 checks the other side's flag.
		foreach (ChemistryData chemData in _listPlayerChemistryData) {
			foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
				if (effectData.id == 8) {
					playerDisableFeverModePercent = true;
					break;
				}
			}
			if (playerDisableFeverModePercent) {
				break;
			}
		}
		
		foreach (ChemistryData chemData in _listOppoChemistryData) {
			foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
				if (effectData.id == 8) {
					oppoDisableFeverModePercent = true;
					break;
				}
			}
			if (oppoDisableFeverModePercent) {
				break;
			}
		}
		
		foreach (ChemistryData chemData in _listPlayerChemistryData) {
			foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
				switch (effectData.id) {
					case 1:
						// For both sides, id 1 adds its value to the bar at every application,
						// while id 20 adds only at the first half.
						matchScene.matchSyncBarPlayer.value += effectData.value;
						break;
						
					case 2:
						// For the player side, id 2 multiplies the duration, so two id 2 effects
						// of 0.2 give 1.44 times the base.
						matchScene.matchSyncBarPlayer.feverModeDuration *= 1 + effectData.value;
						break;
						
					case 3:
					case 4:
					case 5:
					case 6:
					case 8:
					case 15:
					case 16:
						// These ids go to every footballer of the owning side, while the next
						// group goes to every footballer of the other side.
						foreach (FootballerBase footballer in listFootballerPlayer) {
							footballer.AddChemistryEffect(effectData);
						}
						break;
						
					case 9:
					case 11:
					case 17:
					case 18:
						foreach (FootballerBase footballer in listFootballerOppo) {
							footballer.AddChemistryEffect(effectData);
						}
						break;
						
					case 10:
						//player debuff opponent, random footballer
						FootballerBase oppo = listFootballerOppo[Random.Range(0, listFootballerOppo.Count)];
						// One random opponent footballer receives this effect each time it runs,
						// so the choice can change at half time.
						oppo.AddChemistryEffect(effectData);
						break;
						
					case 7:
						// Id 7 values add up into the passive gain per second that was reset
						// above.
						matchScene.matchSyncBarPlayer.increaseValuePerSec += effectData.value;
						break;
						
					case 20:
						if (isFirstHalf)
							matchScene.matchSyncBarPlayer.value += effectData.value;
						break;
						
					case 25:
						// The player's id 25 sets the opponent's fever loss to the current
						// opponent duration times one minus the value, unless the opponent has id
						// 8.
						if (!oppoDisableFeverModePercent)
							oppoSyncLoss = matchScene.matchSyncBarOppo.feverModeDuration * (1.0f - effectData.value);
						break;
				}
			}
		}
		
		//opponent
		foreach (ChemistryData chemData in _listOppoChemistryData) {
			foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
				switch (effectData.id) {
					case 1:
						matchScene.matchSyncBarOppo.value += effectData.value;
						break;
						
					case 2:
						// For the opponent, id 2 sets the duration from the base constant, so with
						// several id 2 effects the last one decides.
						matchScene.matchSyncBarOppo.feverModeDuration = MatchSyncBar.kFeverModeDuration * (1 + effectData.value);
						break;
						
					case 3:
					case 4:
					case 5:
					case 6:
					case 8:
					case 15:
					case 16:
						foreach (FootballerBase footballer in listFootballerOppo) {
							footballer.AddChemistryEffect(effectData);
						}
						break;
						
					case 9:
					case 11:
					case 17:
					case 18:
						foreach (FootballerBase footballer in listFootballerPlayer) {
							footballer.AddChemistryEffect(effectData);
						}
						break;
						
					case 10:
						//opponent debuff player, random footballer
						FootballerBase player = listFootballerPlayer[Random.Range(0, listFootballerPlayer.Count)];
						player.AddChemistryEffect(effectData);
						break;
						
					case 7:
						matchScene.matchSyncBarOppo.increaseValuePerSec += effectData.value;
						break;
						
					case 20:
						if (isFirstHalf)
							matchScene.matchSyncBarOppo.value += effectData.value;
						break;
						
					case 25:
						// The opponent's id 25 adds to the player's fever loss unless the player
						// side has id 8, so several such effects add up.
						if (!playerDisableFeverModePercent)
							playerSyncLoss += matchScene.matchSyncBarPlayer.feverModeDuration * (1.0f - effectData.value);
						break;
				}
			}
		}
		
		matchScene.matchSyncBarPlayer.feverModeDuration = matchScene.matchSyncBarPlayer.feverModeDuration + playerSyncAdd - (oppoDisableFeverModePercent ? 0 : playerSyncLoss);
		// With an opponent duration of 10 and one player id 25 of 0.2, the loss is 10 times 0.8,
		// which is 8, leaving a duration of 2.
		matchScene.matchSyncBarOppo.feverModeDuration = matchScene.matchSyncBarOppo.feverModeDuration + oppoSyncAdd - (oppoDisableFeverModePercent ? 0 : oppoSyncLoss);
	}

    //--------
    // Events
    //--------
    
    public void OnFootballAttachChanged()
    {
    	// Every change of ball holder rolls a new attack strategy.
    	UpdateAttackStrategy();
    }

    /// <summary>
    /// Counts only in NORMAL, so a ball that keeps touching the net after the first trigger cannot
    /// score twice. The collider's parent name identifies the net, and Net_Player means the
    /// opponent scored.
    /// </summary>
    public void OnGoalAreaCallback(Collider collider)
    {
		if (currentMatchState == MatchState.NORMAL) {
    		if (collider.gameObject.transform.parent.name == "Net_Player") {
				teamScore2 += 1;
    			currentMatchState = MatchState.GOAL_OPPO;
    		}
    		else {
				teamScore1 += 1;
    			currentMatchState = MatchState.GOAL_PLAYER;
    		}
    		
    		// Everyone is idled and the sync bars paused until the goal message finishes. The goal
    		// branch of OnSpriteMessageAniFinish then resets for kickoff.
    		SetAllFootballerIdle();
            UpdateScoreLabel();
			
			matchScene.matchSyncBarPlayer.isPause = true;
			matchScene.matchSyncBarOppo.isPause = true;
			
    		matchScene.PlayGoalAnimation(collider.gameObject.transform.parent.name);
			
			SoundManager.Instance.PlaySoundEffect("goal");
    	}
    }

    /// <summary>
    /// Decides the restart when the ball leaves the field. The collider name chooses the line, the
    /// ball's out state chooses goal kick or corner, and the last toucher chooses the side-out
    /// team.
    /// </summary>
    public void OnOutCallback(Collider collider)
    {
		// After 45 minutes any out ends the half instead of starting a restart.
		if (_matchTime >= kMATCH_HALF_TIME)
		{
			MatchTimeup();
		}
		else if (currentMatchState == MatchState.NORMAL && football.prevAttachedTo != null)
		{
			// Restarts only apply in NORMAL once someone has touched the ball. Out_Opponent is the
			// line at the opponent's end.
			if (collider.gameObject.name.Contains("Out_Opponent"))
			{
				// The coroutine reads currentMatchState only after its first wait, so setting the
				// state after StartCoroutine is still seen in time.
				if (football.currentState == Football.StateID.OUT_OPPONENT_PLAYER) {
					// isLeft is true when the out collider's name contains Right.
					StartCoroutine(WaitForGoalKick(collider.gameObject.name.Contains("Right")));
					currentMatchState = MatchState.GOAL_OUT_OPPO;
				}
				else {
					StartCoroutine(WaitForCornerKick(collider.gameObject.name.Contains("Right")));
					currentMatchState = MatchState.GOAL_OUT_CORNER_PLAYER;
				}
				
				SoundManager.Instance.PlaySoundEffect("whistle");				
			}
			else if (collider.gameObject.name.Contains("Out_Player"))
			{
				if (football.currentState == Football.StateID.OUT_PLAYER_OPPONENT) {
					currentMatchState = MatchState.GOAL_OUT_PLAYER;
					StartCoroutine(WaitForGoalKick(collider.gameObject.name.Contains("Right")));
				}
				else {
					currentMatchState = MatchState.GOAL_OUT_CORNER_OPPO;
					StartCoroutine(WaitForCornerKick(collider.gameObject.name.Contains("Right")));
				}
				
				SoundManager.Instance.PlaySoundEffect("whistle");
			}
			else if (collider.gameObject.name.Contains("Out_Side"))
			{
				// The side that did not touch the ball last gets the throw-in from the point where
				// the ball crossed the line.
				currentMatchState = football.prevAttachedTo.GetType() == typeof(FootballerPlayer) ? MatchState.SIDE_OUT_OPPO : MatchState.SIDE_OUT_PLAYER;
				StartCoroutine(WaitForThrowIn(football.transform.position));
	
				SoundManager.Instance.PlaySoundEffect("whistle");
			}
		}
    }

    /// <summary>
    /// defender is the footballer who committed the foul, since OnFootballerActionEvent passes the
    /// tackler, and attacker is the one who was fouled and will take the kick. The penalty test
    /// uses the attacker's attacking direction.
    /// </summary>
    public void OnFoulCallback(FootballerBase attacker, FootballerBase defender)
    {
		if (currentMatchState == MatchState.NORMAL)
		{
			if (defender.GetType() == typeof(FootballerPlayer)) {
				// A foul by a player footballer becomes a penalty when the ball lies in the zone
				// that IsPenaltyKick checks. Otherwise it leads to an ordinary free kick for the
				// opponent.
				currentMatchState = IsPenaltyKick(attacker) ? MatchState.FOUL_PENALTY_PLAYER : MatchState.FOUL_PLAYER;
				StartCoroutine(WaitForFreeKick(attacker, true));
			}
			else {
				currentMatchState = IsPenaltyKick(attacker) ? MatchState.FOUL_PENALTY_OPPO : MatchState.FOUL_OPPO;
				StartCoroutine(WaitForFreeKick(attacker, true));
			}
			
			SoundManager.Instance.PlaySoundEffect("whistle");
		}
    }
    
    /// <summary>
    /// Idles everyone and frees the ball, waits, resets everyone to their check points, and then
    /// places the ball and the defending keeper for a goal kick before switching to the kick state.
    /// </summary>
    private IEnumerator WaitForGoalKick(bool isLeft)
	{
		SetAllFootballerIdle();
		football.currAttachedTo = null;
		// WaitForSeconds counts scaled time, and the requested length is also multiplied by the
		// current time scale. At a time scale of 1 the wait is half a second.
		yield return new WaitForSeconds(0.5f * Time.timeScale);
		ResetAllFootballerAction();
		
		football.StopEffect();
		football.ResetOut();

		SetAllFootballerToPositionCheckPoint();
		
		// The clip's FootballDetach event gives the ball offset from the kicker's feet, which is
		// used to stand the keeper at the ball.
		FootballerAnimationInfo.FootballerAnimationEvent footballAnimationEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionSetPiecePass.GetAnimationName(isLeft)).GetEvent("FootballDetach");
		if (currentMatchState == MatchState.GOAL_OUT_OPPO) {
			// The ball goes to a fixed spot 9 units off centre near the opponent end. The keeper
			// stands at the clip's ball offset from it, with the offset's sign flipped for the
			// player keeper at the other end.
			football.transform.position = new Vector3(9 * (isLeft ? -1 : 1), football.radius, 47.6f);
			gkOppoenet.transform.position = football.transform.position + footballAnimationEvent.footballPosition;
			// Two frames pass with everything placed before the state switches to the kick state,
			// which starts UpdateCheckPoints' goal kick layout.
			yield return 0;
			yield return 0;
			currentMatchState = MatchState.GOAL_KICK_OPPO;
		}
		else if (currentMatchState == MatchState.GOAL_OUT_PLAYER) {
			football.transform.position = new Vector3(9 * (isLeft ? 1 : -1), football.radius, -47.6f);
			gkPlayer.transform.position = football.transform.position - footballAnimationEvent.footballPosition;
			yield return 0;
			yield return 0;
			currentMatchState = MatchState.GOAL_KICK_PLAYER;
		}
		
		// The camera snaps to the ball so the restart starts framed on it.
		cameraFollow.target = football.gameObject;
		cameraFollow.ResetToTarget();
	}

    /// <summary>
    /// Handles both fouls and penalties. It idles and resets everyone, then for a penalty puts the
    /// ball on a fixed spot, and for a free kick leaves the ball where the foul happened, places
    /// the taker and builds a wall from the fouling side.
    /// </summary>
    private IEnumerator WaitForFreeKick(FootballerBase freeKickTaker, bool isLeft)
	{
		freeKickFootballer = freeKickTaker;
		football.currAttachedTo = null;
		SetAllFootballerIdle();

		yield return new WaitForSeconds(1.3f * Time.timeScale);
		ResetAllFootballerAction();
		
		football.StopEffect();
		football.ResetOut();

		SetAllFootballerToPositionCheckPoint();
		
		FootballerAnimationInfo.FootballerAnimationEvent footballAnimationEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionSetPiecePass.GetAnimationName(isLeft)).GetEvent("FootballDetach");
		
		// front follows the taker, so the penalty spot and the wall sides are measured in the
		// taker's attacking direction.
		int front = GetFrontDirection(freeKickTaker);
		
		// side is -1 when the ball's x, signed by the taker's direction, is positive, and 1
		// otherwise. The wall grows toward that side first.
		int side = football.transform.position.x * front > 0.0f ? -1 : 1;
		
		if (currentMatchState == MatchState.FOUL_PENALTY_PLAYER || currentMatchState == MatchState.FOUL_PENALTY_OPPO) {
			// The penalty spot sits 43.3 units from the centre in the taker's attacking direction.
			// The state is switched before the taker is placed with the clip's ball offset.
			football.transform.position = new Vector3(0, 0, 43.3f * front);
			if (currentMatchState == MatchState.FOUL_PENALTY_PLAYER) {
				currentMatchState = MatchState.PENALTY_KICK_OPPO;
				freeKickTaker.transform.position = football.transform.position + footballAnimationEvent.footballPosition;
			}
			else if (currentMatchState == MatchState.FOUL_PENALTY_OPPO) {
				currentMatchState = MatchState.PENALTY_KICK_PLAYER;
				freeKickTaker.transform.position = football.transform.position - footballAnimationEvent.footballPosition;
			}
		}
		else {
			// The wall comes from the side that committed the foul, while the fouled footballer
			// takes the kick.
			List<FootballerBase> wallFootballer = null;
			if (currentMatchState == MatchState.FOUL_PLAYER) {
				currentMatchState = MatchState.FREE_KICK_OPPO;
				freeKickTaker.transform.position = football.transform.position + footballAnimationEvent.footballPosition;
				wallFootballer = listFootballerPlayer;
			}
			else if (currentMatchState == MatchState.FOUL_OPPO) {
				currentMatchState = MatchState.FREE_KICK_PLAYER;
				freeKickTaker.transform.position = football.transform.position - footballAnimationEvent.footballPosition;
				wallFootballer = listFootballerOppo;
			}
			
			GameObject goal = GetTargetGoalPos(freeKickTaker);
			Vector3 dirToGoal = Util.GetHPosition(goal.transform.position) - Util.GetHPosition(football.transform.position);
			// The first wall footballer stands 10 units from the ball on the horizontal line to
			// the target goal position.
			Vector3 firstFootballerPos = Util.GetHPosition(football.transform.position) + (dirToGoal.normalized * 10.0f);
			
			FootballerBase oldFootballer = null;
			FootballerBase newFootballer = null;
			// The wall size depends on the squared distance from the ball to the goal.
			int setWallFootballerAmount = GetNumberOfFreeKickWall(dirToGoal.sqrMagnitude);
			int setWallFootballerIdx = 0;
			foreach (FootballerBase footballer in wallFootballer)
			{
				if (setWallFootballerIdx >= setWallFootballerAmount)
					break;
				
				if (footballer.isGK == false)
				{
					footballer.transform.position = firstFootballerPos;
					footballer.transform.LookAt(football.transform);
					footballer.footballerActions.Add(new FootballerActionWallIdle(footballer));

					FootballerBase target = null;
					// Each new wall footballer goes 1.2 units sideways from the current outermost
					// one on the side given by side, which flips after every placement. The wall
					// therefore grows left and right in turn from the first footballer, and
					// goalkeepers are skipped without using up a wall slot.
					if (oldFootballer == null && newFootballer == null) {
						oldFootballer = footballer;
						newFootballer = footballer;
						target = footballer;
					}
					else {
						if (side == -1) {
							oldFootballer = footballer;
							target = newFootballer;
						}
						else {
							newFootballer = footballer;
							target = oldFootballer;
						}
					}
					
					firstFootballerPos = target.transform.TransformPoint(new Vector3(1.2f * side, 0, 0));
					side *= -1;
					setWallFootballerIdx++;
				}
			}
		}
		
		cameraFollow.target = football.gameObject;
		cameraFollow.ResetToTarget();
	}

	/// <summary>
	/// True when the ball is within 18.85 units of the centre line along x and at least 39.4 units
	/// up the field in the fouled footballer's attacking direction. A ball at x 10 and z 40 for a
	/// player attacker qualifies.
	/// </summary>
	private bool IsPenaltyKick(FootballerBase attacker)
	{
		return Mathf.Abs(football.transform.position.x) <= 18.85f && (football.transform.position.z * GetFrontDirection(attacker) >= 39.4f);
	}

	/// <summary>
	/// A ball more than 20 units off centre gets a one-footballer wall. Otherwise the count is 2
	/// under 30 units from the goal, 1 under 50, and none beyond that; at 40 units the squared
	/// distance is 1600, giving 1.
	/// </summary>
	private int GetNumberOfFreeKickWall(float distanceSqr)
	{
		if (Mathf.Abs(football.transform.position.x) > 20)
			return 1;
		
		if (distanceSqr < 900)
			return 2;
		else if (distanceSqr < 2500)
			return 1;
		else
			return 0;
	}

    /// <summary>
    /// Places the ball at a corner and picks the kicker. It then settles the delivery with a
    /// kicker-against-keeper comparison, which chooses the keeper, a friendly target or an opposing
    /// outfielder, and queues the set-piece pass before handing the camera to the ball.
    /// </summary>
    private IEnumerator WaitForCornerKick(bool isLeft)
	{
		SetAllFootballerIdle();
		football.currAttachedTo = null;

        yield return new WaitForSeconds(0.5f * Time.timeScale);
		ResetAllFootballerAction();
		
		football.StopEffect();
		football.ResetOut();

		SetAllFootballerToPositionCheckPoint();
		
		FootballerBase cornerKicker = null;
		
		FootballerAnimationInfo.FootballerAnimationEvent footballAnimationEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionSetPiecePass.GetAnimationName(isLeft)).GetEvent("FootballDetach");
		if (currentMatchState == MatchState.GOAL_OUT_CORNER_PLAYER) {
			// The kicker is the available player footballer nearest the ball. It stands back from
			// the ball along the diagonal it kicks, at the horizontal length of the clip's ball
			// offset.
			football.transform.position = new Vector3(36.6f * (isLeft ? -1 : 1), football.radius, 55.4f);
			cornerKicker = listFootballerFromNearestToPos(football.transform.position, typeof(FootballerPlayer), true)[0];
			Vector3 lookDir = new Vector3(isLeft ? 1 : -1, 0, -1).normalized;
			cornerKicker.transform.position = Util.GetHPosition(football.transform.position) - lookDir * Util.GetHPosition(footballAnimationEvent.footballPosition).magnitude;
			yield return 0;
			yield return 0;
			currentMatchState = MatchState.CORNER_KICK_PLAYER;
		}
		else if (currentMatchState == MatchState.GOAL_OUT_CORNER_OPPO) {
			football.transform.position = new Vector3(36.6f * (isLeft ? 1 : -1), football.radius, -55.4f);
			cornerKicker = listFootballerFromNearestToPos(football.transform.position, typeof(FootballerOpponent), true)[0];
			Vector3 lookDir = new Vector3(isLeft ? -1 : 1, 0, 1).normalized;
			cornerKicker.transform.position = Util.GetHPosition(football.transform.position) - lookDir * Util.GetHPosition(footballAnimationEvent.footballPosition).magnitude;
			yield return 0;
			yield return 0;
			currentMatchState = MatchState.CORNER_KICK_OPPO;
		}
		
		GameObject oppoGKPos = GetTargetGoalPos(cornerKicker);
		FootballerBase oppoGK = GetOpponentGK(cornerKicker);
		// A LOSE or LOSE_TOTALLY result sends the ball straight to the opposing keeper.
		BattleData.Result result = Formula.CompareCornerKick(cornerKicker, oppoGK);
		FootballerBase passTarget = null;
		if (result == BattleData.Result.LOSE || result == BattleData.Result.LOSE_TOTALLY) {
			passTarget = oppoGK;
		}
		else {
			// A WIN sends the ball to the kicker's own outfield footballer nearest the target
			// goal. Any other non-losing result sends it to the opposing outfielder nearest that
			// goal.
			bool isOuter = result == BattleData.Result.WIN;
			//find far one
			foreach (FootballerBase footballer in listFootballerFromNearestToPos(oppoGKPos.transform.position, cornerKicker, isOuter)) {
				if (!footballer.isGK) {
					passTarget = footballer;
					break;
				}
			}
		}

		// side is -1 when the ball's x, signed by the kicker's direction, is positive, and it sets
		// which side the set-piece pass curls from.
		int side = GetFrontDirection(cornerKicker) * football.transform.position.x > 0.0f ? -1 : 1;
		
		// Within 15 units of the keeper the pass goes to the foot, or slides in if the target is
		// the keeper himself. Farther out it has an even chance of going to the foot or to the
		// head.
		if (Vector3.Distance(passTarget.transform.position, oppoGK.transform.position) < 15) {
			cornerKicker.footballerActions.Add(new FootballerActionSetPiecePass(cornerKicker, passTarget, Vector3.zero, side, passTarget == oppoGK ? FootballerActionPass.Type.KToFootSlide : FootballerActionPass.Type.kToFoot, result));
		}
		else {
			cornerKicker.footballerActions.Add(new FootballerActionSetPiecePass(cornerKicker, passTarget, Vector3.zero, side, passTarget == oppoGK ? FootballerActionPass.Type.KToFootSlide : (Random.Range(0, 2) == 0 ? FootballerActionPass.Type.kToFoot : FootballerActionPass.Type.kToHead), result));
		}
		
		cameraFollow.target = football.gameObject;
		cameraFollow.ResetToTarget();
	}
	
	/// <summary>
	/// The kicker-side footballer nearest the out point takes the throw from that exact point and
	/// throws to the second nearest. The state returns to NORMAL at once, so the throw-in plays out
	/// in open play.
	/// </summary>
	private IEnumerator WaitForThrowIn(Vector3 outPosition)
	{
		SetAllFootballerIdle();
        yield return new WaitForSeconds(0.5f * Time.timeScale);
		ResetAllFootballerAction();
		
		football.StopEffect();
		football.ResetOut();

		SetAllFootballerToPositionCheckPoint();
		
		Debug.Log("out position: " + outPosition);
		Debug.Log("currentMatchState: " + currentMatchState);
		
		List<FootballerBase> throwInFootballers = null;
		if (currentMatchState == MatchState.SIDE_OUT_PLAYER) {
			throwInFootballers = listFootballerFromNearestToPos(outPosition, typeof(FootballerPlayer), true);
		}
		else if (currentMatchState == MatchState.SIDE_OUT_OPPO) {
			throwInFootballers = listFootballerFromNearestToPos(outPosition, typeof(FootballerOpponent), true);
		}

		throwInFootballers[0].transform.position = outPosition;
		throwInFootballers[0].footballerActions.Add(new FootballerActionPassByThrowIn(throwInFootballers[0], throwInFootballers[1], Vector3.zero, FootballerActionPass.Type.kToFoot, BattleData.Result.NO_RESULT));
		currentMatchState = MatchState.NORMAL;
	}
	
	/// <summary>
	/// Receives the name of the message animation that just finished and moves the match to the
	/// next step: starting a kickoff, resetting after a goal, opening half time or routing the end
	/// of the match.
	/// </summary>
	public void OnSpriteMessageAniFinish(string aniName)
	{
		switch (aniName) {
			case "kickoff":
				UpdateAttackStrategy();
				football.StartEffect();
				matchScene.matchSyncBarPlayer.isPause = false;
				matchScene.matchSyncBarOppo.isPause = false;
				
				// Any other state is only logged; the chemistry re-check below still runs.
				if (currentMatchState == MatchState.WAIT_KICK_OFF_PLAYER)
				{
					currentMatchState = MatchState.KICK_OFF_PLAYER;
				}
				else if (currentMatchState == MatchState.WAIT_KICK_OFF_OPPO)
				{
					currentMatchState = MatchState.KICK_OFF_OPPO;
				}
				else
				{
					Debug.LogError("OnSpriteMessageAniFinish Wrong State: " + currentMatchState);
				}
				
				// Effect id 12 is removed from every footballer of the owning side and added back
				// only while that side trails, so it is re-checked at each kickoff.
				foreach (ChemistryData data in _listPlayerChemistryData) {
					foreach (ChemistryData.ChemistryEffectData effect in data.chemistryEffectList) {
						switch (effect.id) {
							case 12:
								foreach (FootballerBase footballer in listFootballerPlayer) {
									footballer.RemoveChemistryEffect(effect);
								}
				
								if (teamScore2 > teamScore1) {
									foreach (FootballerBase footballer in listFootballerPlayer) {
										footballer.AddChemistryEffect(effect);
									}
								}
								break;
						}
					}
				}
				
				foreach (ChemistryData data in _listOppoChemistryData) {
					foreach (ChemistryData.ChemistryEffectData effect in data.chemistryEffectList) {
						switch (effect.id) {
							case 12:
								foreach (FootballerBase footballer in listFootballerOppo) {
									footballer.RemoveChemistryEffect(effect);
								}
				
								if (teamScore1 > teamScore2) {
									foreach (FootballerBase footballer in listFootballerOppo) {
										footballer.AddChemistryEffect(effect);
									}
								}
								break;
						}
					}
				}
				break;
			
			case "goal":
				// Five goals for either side ends the match at once through the EndGame message.
				if (teamScore1 >= 5 || teamScore2 >= 5)
					matchScene.PlayMessage("EndGame");
				else
				{
					// The fever reset runs before placement, and the side that conceded kicks off:
					// GOAL_OPPO gives a player kickoff.
					SetGoalSyncBarValue(currentMatchState);
					SetKickOffFootballerPosition(currentMatchState == MatchState.GOAL_OPPO);
					matchScene.PlayMessage("kickoff");
					cameraFollow.Reset();
					football.StopEffect();
				}
				break;
			
			case "HalfTime":
				// Play stays paused until StartSecondHalf clears the flag after the half-time
				// layout is dismissed.
				_isPause = true;
				
				foreach (FootballerBase footballer in listAllFootballerBase)
				{
					footballer.AddHalfTimeStamina();
				}
				matchScene.ShowHalfTimeLayout();
				break;
			
			case "EndGame":
				
				// Routes by result. The tutorial goes to character select, a won chained mission
				// goes to the next team, and a non-PVP loss may offer a continue. Everything else
				// goes to the post match scene.
				UpdateMatchResult();

				// Resets the time scale before leaving, because the shoot tutorial can leave it at
				// zero.
				Time.timeScale = 1.0f;
				
				if (matchScene.tutorialIndex == 2) {
                    PlayerPrefs.SetInt("TUTORIAL_STEP", 3);
                    PlayerPrefs.Save();
					LoadLevelManager.Instance.LoadLevel("TutorialSelectChar");
				}
				else if (GameData.Instance.matchMissionData.HasNextTeam() && currentMatchState == MatchState.RESULT_PLAYER_WIN) {
					//for AttributeUpdateUI
					GameData.Instance.matchMissionData.currTeamIdx++;

                    // Each chained match appends its score and a comma, so two matches ending 2
                    // and 1 for the player leave 2,1, in the first cache.
                    GameData.Instance.s1TeamScoreCache = GameData.Instance.s1TeamScoreCache + teamScore1 + ",";
                    GameData.Instance.s2TeamScoreCache = GameData.Instance.s2TeamScoreCache + teamScore2 + ",";

	            	LoadLevelManager.Instance.LoadLevel("PreMatchScene");
	           	}
	           	else if (currentMatchState == MatchState.RESULT_PLAYER_LOSE && GameData.Instance.matchMissionData.type != MissionData.Type.kPVPMission) {
	            	if (GameData.Instance.userData.numContinueCoupon > 0) {
						PopupManager.Instance.ShowYesNo(K_Localization.Get("continueMsgTitle"), string.Format(K_Localization.Get("continueMsg1"), "1", K_Localization.Get("lblItemContinueCoupon")) + "\n" + string.Format(K_Localization.Get("continueMsg2"), GameData.Instance.userData.numContinueCoupon.ToString(), K_Localization.Get("lblItemContinueCoupon")), ContinuePopupCallback);
					}
					else if (GameData.Instance.userData.realCoin > 0) {
						PopupManager.Instance.ShowYesNo(K_Localization.Get("continueMsgTitle"), string.Format(K_Localization.Get("continueMsg1"), "1", K_Localization.Get("lblItemRealCoin")) + "\n" + string.Format(K_Localization.Get("continueMsg2"), GameData.Instance.userData.realCoin.ToString(), K_Localization.Get("lblItemRealCoin")), ContinuePopupCallback);
					}
					else {
						// DontDestroyOnLoad keeps this object, with its scores and counters, alive
						// into the post match scene.
						DontDestroyOnLoad(this);
		           		LoadLevelManager.Instance.LoadLevel("PostMatchScene");
					}
				}
				else {
					DontDestroyOnLoad(this);
		           	LoadLevelManager.Instance.LoadLevel("PostMatchScene");
				}
				
				// Sends ContinueFinish when any continue was used this mission, and Finish
				// otherwise.
				if (analyticsData != null) {
					if (continueCount > 0) {
						analyticsData.SendData(AnalyticsData_MissionProgression.MissionProgressType.ContinueFinish);
					}
					else {
						analyticsData.SendData(AnalyticsData_MissionProgression.MissionProgressType.Finish);
					}
				}
				break;
			
			case "Foul":
				break;
        }
    }
	
	public void OnFootballerAttachBall(FootballerBase attachedFootballer)
	{
	}
	
	/// <summary>
	/// Reacts to the start of a ball pass or shot by preparing its receiver. A goalkeeper gets a
	/// timed save, a field receiver gets the pass type and flight path to meet the ball, and a
	/// nearby opponent may get a header that cuts out a high pass.
	/// </summary>
	public void OnFootballActionEvent(FootballAction sender,  FootballerBase fromFootballer, FootballerBase toFootballer, string eventName)
	{
		if (sender.GetType().IsSubclassOf(typeof(FootballActionPass)) && eventName == "start")
		{
			FootballActionPass type = sender as FootballActionPass;
			// For a hand pass to the keeper, the keeper waits out the flight and then plays the
			// save clip, so the ball lands in its hands as the clip reaches FootballAttach.
			if (sender.GetType() == typeof(FootballActionPassGKHand)) {
				toFootballer.agent.Stop();
				toFootballer.ClearAction();
				
				FootballActionPassGKHand action = (FootballActionPassGKHand)sender;
				
				FootballerAnimationInfo.FootballerAnimationEvent animEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(0, action.height, action.isLeft)).GetEvent("FootballAttach");
				
				// With a 1.5 second flight and a FootballAttach event at 0.4 seconds, the keeper
				// waits 1.1 seconds.
				float delay = football.currentAction.projectilePathList.duration - animEvent.time;
				
				toFootballer.footballerActions.Add(new FootballerActionDelay(toFootballer, delay));
				toFootballer.footballerActions.Add(new FootballerActionGKSave(toFootballer, 0, action.height, action.isLeft, action.battleResult, action.rotation));
			}
			else if (sender.GetType() == typeof(FootballActionPassGKHandSlide)) {
				toFootballer.agent.Stop();
				toFootballer.ClearAction();
				
				FootballActionPassGKHandSlide action = (FootballActionPassGKHandSlide)sender;
				
				FootballerAnimationInfo.FootballerAnimationEvent animEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(0, action.height, action.isLeft)).GetEvent("FootballAttach");
				float delay = football.currentAction.projectilePathList.duration - animEvent.time;
				
				toFootballer.footballerActions.Add(new FootballerActionDelay(toFootballer, delay));
				toFootballer.footballerActions.Add(new FootballerActionGKSave(toFootballer, 0, 0, action.isLeft, action.battleResult, action.rotation));
			}
			else
			{			
				toFootballer.ClearAction();
				toFootballer.agent.Stop();
				// Only these four pass kinds give the receiver a pass type and a copy of the
				// flight path to run onto.
				if (sender.GetType() == typeof(FootballActionPassFollow) || sender.GetType() == typeof(FootballActionPassFootSlide) || sender.GetType() == typeof(FootballActionPassChest) || sender.GetType() == typeof(FootballActionPassHead))
				{
					if (sender.GetType() == typeof(FootballActionPassFootSlide)) {
						toFootballer.recieveBallPassType = FootballerActionPass.Type.KToFootSlide;
					}
					else if (sender.GetType() == typeof(FootballActionPassChest)) {
						toFootballer.recieveBallPassType = FootballerActionPass.Type.kToChest;
					}
					else if (sender.GetType() == typeof(FootballActionPassHead)) {
						toFootballer.recieveBallPassType = FootballerActionPass.Type.kToHead;
						
						//Catch ball: prevent header pass but receiver successfully catch it!
						FootballerBase head = GetNearstFootballer(toFootballer, false, 0, false);
						// The nearest opponent, with no minimum distance, is only used when it
						// stands within 4 horizontal units, which is 16 in squared terms.
						if (head != null && Vector3.SqrMagnitude(Util.GetHPosition(head.transform.position) - Util.GetHPosition(toFootballer.transform.position)) < 4.0f * 4.0f) {
							head.ClearAction();
							head.agent.Stop();
							// Its header is delayed by the flight time left minus the header
							// clip's FootballDetach time, so the head meets the ball on arrival
							// and knocks it away at random.
							head.footballerActions.Add(new FootballerActionDelay(head, football.currentAction.projectilePathList.remainTime - footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionPassByHead.GetAnimationName()).GetEvent("FootballDetach").time));
							head.footballerActions.Add(new FootballerActionPassByHead(head, null, Vector3.zero, FootballerActionPass.Type.kToRandom, BattleData.Result.LOSE_TOTALLY));
						}
					}
					else {
						toFootballer.recieveBallPassType = FootballerActionPass.Type.kToFoot;
					}
					
					// The receiver gets its own clone of the flight path, with its index set to
					// the last point.
					toFootballer.recieveBallProjectileList = football.currentAction.projectilePathList.Clone();
					toFootballer.recieveBallProjectileIdx = football.currentAction.projectilePathList.list.Count - 1;
				}
			}
		}
		else if (sender.GetType().IsSubclassOf(typeof(FootballActionShoot)) && eventName == "start")
		{
			// The shot's target, stopped and cleared, only gets an action when the shot needs a
			// save, timed by the same flight-minus-attach rule as a keeper pass.
			toFootballer.ClearAction();
			toFootballer.agent.Stop();
			
			FootballActionShoot action = sender as FootballActionShoot;
			if (action.needSave) {
				FootballerAnimationInfo.FootballerAnimationEvent animEvent = footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(action.side, action.heightValue, action.isLeft)).GetEvent("FootballAttach");
				float delay = football.currentAction.projectilePathList.duration - animEvent.time;
				
				toFootballer.footballerActions.Add(new FootballerActionDelay(toFootballer, delay));
				toFootballer.footballerActions.Add(new FootballerActionGKSave(toFootballer, action.side, action.heightValue, action.isLeft, action.battleResult, action.gkRotation));
			}
		}
	}
	
	/// <summary>
	/// Handles footballer action state changes. A start may trigger the shoot tutorial, a battle
	/// and stamina costs, an end may signal a foul, a ball attach settles tackle and one-on-one
	/// outcomes, and a ball detach ends any set piece.
	/// </summary>
	public void OnFootballerActionEvent(FootballerAction sender)
	{
		// In tutorial step 2, the first time a player-side holder in open play is within 26 units
		// of the target goal, the match freezes and shows the shoot button.
		if (matchScene.tutorialIndex == 2 && !shootTutorial && !_tutorialed) {
			FootballerBase footballer = sender.footballer;
			if (football.currAttachedTo == footballer && footballer.GetType() == typeof(FootballerPlayer) && currentMatchState == MatchState.NORMAL) {
				float distance = Vector3.Distance(Util.GetHPosition(GetTargetGoalPos(footballer).transform.position), Util.GetHPosition(footballer.transform.position));
				if (distance < 26) {
					// A time scale of 0 stops Update and the match until the tutorial flow
					// restores it.
					Time.timeScale = 0.0f;
					footballer.footballerActions.Clear();
					shootTutorial = true;
					_tutorialed = true;
					
					matchScene.StartTutorialShootButton();
					return;
				}
			}
		}
		
		if (sender.state == FootballerAction.State.kStarted) {
			FootballerBase footballer = sender.footballer;
			
			if (sender.GetType().IsSubclassOf(typeof(FootballerActionBattle))) {
				// When a shot starts, the opposing keeper waits 2.5 seconds and then turns toward
				// the shooter for half a second.
				if (sender.GetType().IsSubclassOf(typeof(FootballerActionShoot))) {
					FootballerBase oppoGK = (sender as FootballerActionShoot).oppoGK;
					
					oppoGK.ClearAction();
	            	oppoGK.agent.Stop();
					oppoGK.footballerActions.Add(new FootballerActionDelay(oppoGK, 2.5f));
					oppoGK.footballerActions.Add(new FootballerActionLookAt(oppoGK, footballer.gameObject, 0.5f));
				}
				
				OnFootballerBattleEvent(sender as FootballerActionBattle);
			}
			
			// Stamina is only charged for shots, passes, dribbles and tackles, including their
			// subclasses.
			if (sender.GetType() == typeof(FootballerActionShoot) || sender.GetType().IsSubclassOf(typeof(FootballerActionShoot)) || sender.GetType() == typeof(FootballerActionPass) || sender.GetType().IsSubclassOf(typeof(FootballerActionPass)) || sender.GetType() == typeof(FootballerActionDribble) || sender.GetType().IsSubclassOf(typeof(FootballerActionDribble)) || sender.GetType() == typeof(FootballerActionTackle) || sender.GetType().IsSubclassOf(typeof(FootballerActionTackle)))
			{
				float staminaCost = 0;
				List<ChemistryData> MyChemistryData = null;
				List<ChemistryData> OppoChemistryData = null;
				
				if (footballer.GetType() == typeof(FootballerPlayer))
				{
					MyChemistryData = _listPlayerChemistryData;
					OppoChemistryData = _listOppoChemistryData;
					
					if (sender.GetType() == typeof(FootballerActionShoot) || sender.GetType().IsSubclassOf(typeof(FootballerActionShoot)))
					{
						// This is the smaller of 5 percent of total stamina and 10. A total of 100
						// costs 5, and a total of 300 is capped at 10.
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 10 ? 10 : 0.05f * footballer.footballerData.totalStamina;
                    }
                    else if (sender.GetType() == typeof(FootballerActionPass) || sender.GetType().IsSubclassOf(typeof(FootballerActionPass)))
                    {
						staminaCost = 0.03f * footballer.footballerData.totalStamina >= 5 ? 5 : 0.03f * footballer.footballerData.totalStamina;
                    }
                    else if (sender.GetType() == typeof(FootballerActionDribble) || sender.GetType().IsSubclassOf(typeof(FootballerActionDribble)))
                    {
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 8 ? 8 : 0.05f * footballer.footballerData.totalStamina;
                    }
                    else if (sender.GetType() == typeof(FootballerActionTackle) || sender.GetType().IsSubclassOf(typeof(FootballerActionTackle)))
                    {
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 8 ? 8 : 0.05f * footballer.footballerData.totalStamina;
                    }
				}
				else
				{
					MyChemistryData = _listOppoChemistryData;
					OppoChemistryData = _listPlayerChemistryData;
					
					if (sender.GetType() == typeof(FootballerActionShoot) || sender.GetType().IsSubclassOf(typeof(FootballerActionShoot)))
					{
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 10 ? 10 : 0.05f * footballer.footballerData.totalStamina;
						// Opponent footballers pay 80 percent of the same capped cost.
						staminaCost = staminaCost * 0.8f;
					}
					else if (sender.GetType() == typeof(FootballerActionPass) || sender.GetType().IsSubclassOf(typeof(FootballerActionPass)))
					{
						staminaCost = 0.03f * footballer.footballerData.totalStamina >= 5 ? 5 : 0.03f * footballer.footballerData.totalStamina;
						staminaCost = staminaCost * 0.8f;
					}
					else if (sender.GetType() == typeof(FootballerActionDribble) || sender.GetType().IsSubclassOf(typeof(FootballerActionDribble)))
					{
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 8 ? 8 : 0.05f * footballer.footballerData.totalStamina;
						staminaCost = staminaCost * 0.8f;
					}
					else if (sender.GetType() == typeof(FootballerActionTackle) || sender.GetType().IsSubclassOf(typeof(FootballerActionTackle)))
					{
						staminaCost = 0.05f * footballer.footballerData.totalStamina >= 8 ? 8 : 0.05f * footballer.footballerData.totalStamina;
						staminaCost = staminaCost * 0.8f;
					}
				}

				bool disableFeverModeStaminaCost = false;
				
				// The owning side's chemistry adjusts the cost: id 5 cuts it by its value, id 22
				// makes it free one time in ten, and id 8 is only recorded.
				foreach (ChemistryData chemData in MyChemistryData) {
					foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
						switch (effectData.id) {
							case 5:
								// An id 5 value of 0.2 leaves 80 percent of the cost, and two such
								// effects leave 64 percent.
								staminaCost *= (1 -effectData.value);
								break;
								
							case 8:
								disableFeverModeStaminaCost = true;
								break;
								
							case 22:
								if (Random.Range(0.0f, 1.0f) <= 0.1f) {
									staminaCost = 0.0f;
								}
								break;
						}
					}
				}

				// The other side's id 24 raises the cost by its value, unless this footballer is
				// in fever mode and its side has id 8.
				if (!(disableFeverModeStaminaCost && footballer.isFeverMode)) {
					foreach (ChemistryData chemData in OppoChemistryData) {
						foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
							switch (effectData.id) {
								case 24:
									staminaCost *= 1 + effectData.value;
									break;
							}
						}
					}
				}

				if (footballer.GetType() == typeof(FootballerPlayer))
				{
					// The mission's exhausted value applies last and only to player footballers.
					staminaCost *= (1 + playerExhaustedValue);
				}

				footballer.stamina -= staminaCost;
			}
		}
		else if (sender.state == FootballerAction.State.kEnded) {
			// A tackle that ends in a foul shows the Foul message and passes the tackled
			// footballer first and the tackler second to OnFoulCallback.
			if (sender.GetType().IsSubclassOf(typeof(FootballerActionTackle)) && ((FootballerActionTackle)sender).battleResult == BattleData.Result.FOUL) {
				matchScene.PlayMessage("Foul");
				OnFoulCallback(((FootballerActionTackle)sender).targetFootballer, ((FootballerActionTackle)sender).footballer);
			}
		}
		else if (sender.state == FootballerAction.State.kAttachFootball) {
            // A won tackle sends the tackled footballer into a dribble-loss reaction and a 1.3
            // second pause, stumbling toward the side away from the tackler.
            if (sender.GetType().IsSubclassOf(typeof(FootballerActionTackle))) {
            	FootballerActionTackle action = (FootballerActionTackle)sender;
            	if (action.battleResult == BattleData.Result.WIN || action.battleResult == BattleData.Result.WIN_TOTALLY || action.battleResult == BattleData.Result.WIN_MID) {
            		if (action.targetFootballer != null) {
            			FootballerBase target = action.targetFootballer;
						bool onLeft = target.ObjectOnLeftSide(sender.footballer.gameObject);
						bool onRight = !onLeft;
						
						target.agent.Stop();
						target.ClearAction();
						// The direction argument is -1 when the tackler is on the target's right
						// and 1 when on its left.
						target.footballerActions.Add(new FootballerActionDribble(target, action.battleResult, onRight ? -1 : 1));
						target.footballerActions.Add(new FootballerActionDelay(target, 1.3f));
					}
            	}
            }
            else if (sender.GetType().IsSubclassOf(typeof(FootballerActionGKSave1v1))) {
				// In a one-on-one save with a WIN, LOSE or LOSE_TOTALLY result, the footballer it
				// is played against gets the same stumble and pause.
				FootballerActionGKSave1v1 action = (FootballerActionGKSave1v1)sender;
				if (action.battleResult == BattleData.Result.WIN || action.battleResult == BattleData.Result.LOSE || action.battleResult == BattleData.Result.LOSE_TOTALLY) {
            		if (action.targetFootballer != null) {
            			FootballerBase target = action.targetFootballer;
						bool onLeft = target.ObjectOnLeftSide(sender.footballer.gameObject);
						bool onRight = !onLeft;
						
						target.agent.Stop();
						target.ClearAction();
						target.footballerActions.Add(new FootballerActionDribble(target, action.battleResult, onRight ? -1 : 1));
						target.footballerActions.Add(new FootballerActionDelay(target, 1.3f));
					}
            	}
            }
		}
		else if (sender.state == FootballerAction.State.kDetachFootball) {
			// The first touch away from any restart, kickoff included, ends the set piece and
			// returns both the match and the ball to normal play.
			switch (currentMatchState) {
				case MatchState.GOAL_KICK_PLAYER:
				case MatchState.GOAL_KICK_OPPO:
				case MatchState.CORNER_KICK_PLAYER:
				case MatchState.CORNER_KICK_OPPO:
				case MatchState.FREE_KICK_PLAYER:
				case MatchState.FREE_KICK_OPPO:
				case MatchState.PENALTY_KICK_PLAYER:
				case MatchState.PENALTY_KICK_OPPO:
				case MatchState.KICK_OFF_PLAYER:
				case MatchState.KICK_OFF_OPPO:
					// On a free kick, every wall footballer still idling jumps as the ball leaves.
					if (currentMatchState == MatchState.FREE_KICK_PLAYER || currentMatchState == MatchState.FREE_KICK_OPPO) {
						foreach (FootballerBase footballer in listAllFootballerBase) {
							if (footballer.currAction.GetType() == typeof(FootballerActionWallIdle)) {
								footballer.animator.SetBool("WallIdle", false);
								footballer.ClearAction();
								footballer.footballerActions.Add(new FootballerActionWallJump(footballer));
							}
						}
					}
					
					currentMatchState = MatchState.NORMAL;
					football.currentState = Football.StateID.NORMAL;
					break;
            }
		}
	}

	/// <summary>
	/// Adds sync bar gain for a successful battle action. The gain comes from the acting side's
	/// team attack against the other side's defence, scaled by action type and both sides'
	/// chemistry. A side already in fever gains nothing.
	/// </summary>
	public void OnFootballerBattleEvent(FootballerActionBattle footballerActionBattle)
	{		
		FootballerBase footballer = footballerActionBattle.footballer;
		
		MatchSyncBar syncBar  = null;
		List<FootballerBase> teamList;
		List<ChemistryData> MyChemistryData = null;
		List<ChemistryData> OppoChemistryData = null;
		
		int MyAttackValue = 0;
		int OppoDefenceValue = 0;
		if (footballer.GetType() == typeof(FootballerPlayer))
		{
			syncBar = matchScene.matchSyncBarPlayer;
			teamList = listFootballerPlayer;
			MyAttackValue = teamDataPlayer.GetAttackValue();
			OppoDefenceValue = teamDataOppo.GetDefenceValue();
			
			MyChemistryData = _listPlayerChemistryData;
			OppoChemistryData = _listOppoChemistryData;
		}
		else
		{
			syncBar = matchScene.matchSyncBarOppo;
			teamList = listFootballerOppo;
			
			MyAttackValue = teamDataOppo.GetAttackValue();
			OppoDefenceValue = teamDataPlayer.GetDefenceValue();
			
			MyChemistryData = _listOppoChemistryData;
			OppoChemistryData = _listPlayerChemistryData;
		}
		
		// Gains are ignored while the acting side's bar is in fever mode.
		if (syncBar.isInFeverMode)
			return;
		
		if (footballerActionBattle.isSuccess)
		{
			// The coefficient is 1.2 for a keeper save, 0.8 for pass subclasses, 1.0 for a plain
			// dribble, 0.5 for shoot subclasses and 1.0 for tackle subclasses. Any other action
			// type gains nothing.
			float goalTypeCoeff = 0.0f;
			if (footballerActionBattle.GetType() == typeof(FootballerActionGKSave))
			{
				goalTypeCoeff = 1.2f;
			}
			else if (footballerActionBattle.GetType().IsSubclassOf(typeof(FootballerActionPass)))
			{
				goalTypeCoeff = 0.8f;
			}
			else if (footballerActionBattle.GetType() == typeof(FootballerActionDribble))
			{
				goalTypeCoeff = 1.0f;
			}
			else if (footballerActionBattle.GetType().IsSubclassOf(typeof(FootballerActionShoot)))
			{
				goalTypeCoeff = 0.5f;
			}
			else if (footballerActionBattle.GetType().IsSubclassOf(typeof(FootballerActionTackle)))
			{
				goalTypeCoeff = 1.0f;
			}

			float specialAttributeCompensation = 1;
			
			// Attack 400 against defence 200 on a dribble gives 400 divided by 5, which is 80,
			// divided by 400, for a gain of 0.2.
			float gainPos = MyAttackValue / 5.0f / (OppoDefenceValue * 2.0f) * goalTypeCoeff * specialAttributeCompensation;
			
			// Id 14 raises the gain by its value, and ids 19, 21 and 23 do the same only when the
			// other team is of the matching type.
			foreach (ChemistryData chemData in MyChemistryData) {
				foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
					switch (effectData.id) {
						case 11:
							// A successful tackle with id 11 counts up the tackled footballer's
							// counter, unless that footballer is in fever mode and carries effect
							// 8.
							if (footballerActionBattle.GetType().IsSubclassOf(typeof(FootballerActionTackle)) && footballerActionBattle.isSuccess) {
								FootballerBase target = ((FootballerActionTackle)footballerActionBattle).targetFootballer;
								if (!(target.isFeverMode && target.ContainChemistryEffect(8)))
									target.chemEffect11Count++;
							}
							break;
							
						case 14:
							gainPos *= 1 + effectData.value;
							break;
							
						case 19:
							if ((footballer.GetType() == typeof(FootballerPlayer) && teamDataOppo.GetTeamType() == FootballerData.Type.TEC) || (footballer.GetType() == typeof(FootballerOpponent) && teamDataPlayer.GetTeamType() == FootballerData.Type.TEC))
								gainPos *= 1 + effectData.value;
							break;
							
						case 21:
							if ((footballer.GetType() == typeof(FootballerPlayer) && teamDataOppo.GetTeamType() == FootballerData.Type.SPE) || (footballer.GetType() == typeof(FootballerOpponent) && teamDataPlayer.GetTeamType() == FootballerData.Type.SPE))
								gainPos *= 1 + effectData.value;
							break;
							
						case 23:
							if ((footballer.GetType() == typeof(FootballerPlayer) && teamDataOppo.GetTeamType() == FootballerData.Type.POW) || (footballer.GetType() == typeof(FootballerOpponent) && teamDataPlayer.GetTeamType() == FootballerData.Type.POW))
								gainPos *= 1 + effectData.value;
							break;
						
						case 12:
						case 13:
							break;
					}
				}
			}
			
			// The other side's id 13 cuts the gain while the acting side leads, and id 26 always
			// cuts it. Each one multiplies by one minus its value.
			foreach (ChemistryData chemData in OppoChemistryData) {
				foreach (ChemistryData.ChemistryEffectData effectData in chemData.chemistryEffectList) {
				switch (effectData.id) {
						case 13:
							if ((footballer.GetType() == typeof(FootballerPlayer) && teamScore1 > teamScore2) || (footballer.GetType() == typeof(FootballerOpponent) && teamScore1 < teamScore2))
								gainPos *= 1.0f - effectData.value;
							break;
							
						case 26:
							gainPos *= 1.0f - effectData.value;
							break;
					}
				}
			}
			
			// The gain is added to the bar.
			syncBar.value += gainPos;
		}
	}

    /// <summary>
    /// Replays the mission after a paid continue. It reports the continue, restores the team copied
    /// in Start, clears scores, counters and match properties, reapplies mission conditions and
    /// footballer data, and schedules a fresh first-half kickoff.
    /// </summary>
    public void ResetMatchInfo()
    {
    	continueCount++;
		if (analyticsData != null) {
			analyticsData.SendData(AnalyticsData_MissionProgression.MissionProgressType.Continue);
		}

		// Builds a fresh TeamData from the cache, so the restored team does not share the cache's
		// object.
		GameData.Instance.matchTeamData = new TeamData(GameData.Instance.matchTeamDataCache);
		
		teamDataPlayer = GameData.Instance.matchTeamData;
		teamDataOppo = GameData.Instance.matchMissionData.currTeamData;

        matchScene.matchSyncBarPlayer.value = 0;
		teamScore1 = 0;
		teamScore2 = 0;
		shootCount = 0;
		skillCount = 0;
		syncCount = 0;
		chemCount = 0;
		oppoSynicStartValue = 0;
        
		playerLockAllskill = false;
		isOppoSteelGoalKeeper = false;
		playerExhaustedValue = 0;
		
		// Formula's match properties are cleared before mission conditions are applied again.
		Formula.ResetAllMatchProperties();
		ApplyMissionCondition();
		
        // Player footballers get their restored data and check points the same way Start sets
        // them, and both sides get full stamina.
        for (int i = 0; i < 5; i++)
        {
        	FootballerBase player = listFootballerPlayer[i];
	        player.footballerData = teamDataPlayer.listFootballer[i].footballerData;
	        player.ResetStamina();
	        
	        if (i > 0)
	        {
	        	TeamFootballerData playerData = teamDataPlayer.listFootballer[i];
				playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position);
				
	        	Vector2 pos = TeamData.ConvertCoordinate(playerData.position, Mathf.RoundToInt(positionControllerPlayer.originalWidth), Mathf.RoundToInt(positionControllerPlayer.originalHeight));
	        	player.positionCheckPoint.transform.position = new Vector3(pos.x, 0.0f, pos.y);
	        	player.positionCheckPoint.GetComponent<PositionPoint>().originalPosition = new Vector3(pos.x, 0.0f, pos.y);
				player.strategyPosition = playerData.GetStrategyPosition();
			}
			else
			{
				TeamFootballerData playerData = teamDataPlayer.listFootballer[i];
				playerData.footballerData.coefficientValue = playerData.footballerData.GetCoefficientValue(playerData.position, true);
			}

			FootballerBase oppo = listFootballerOppo[i];
	        oppo.ResetStamina();
        }
        
        UpdateScoreLabel();
        // Formations are updated at once so the first frame after the continue is already laid
        // out.
        UpdateCheckPoints();

		ResetAllFootballerAction();
		
		_isPause = false;
		isCallForShoot = false;

		_audioSource1.PlayDelayed(0);
		_audioSource2.PlayDelayed(3);
		
		cameraFollow.Reset();
		matchScene.ResetAll();
		
		// Kickoff setup runs a frame later. It resets the clock and the half flag, reloads and
		// reapplies chemistry, and places a player kickoff.
		StartCoroutine(WaitForSetupKickOff());
    }

    /// <summary>
    /// On Yes, posts a continue request with the match counters to the mission or event endpoint,
    /// and OnContinueCallback restarts on success. Any other button goes to the post match scene.
    /// </summary>
    private void ContinuePopupCallback(Popup popup, Button button)
	{
		if (button.name == "ButtonYes")
		{
			string url = string.Empty;
			string misionIDStr = string.Empty;
			int useItem = 0;
			// use_item is 1 when a coupon is available and 0 otherwise, matching the coupon-first
			// order of the popup shown at full time.
			if (GameData.Instance.userData.numContinueCoupon > 0) {
				useItem = 1;
			}
			else if (GameData.Instance.userData.realCoin > 0) {
				useItem = 0;
			}
			else {
				useItem = 0;
			}

			// Mission and hard-quest missions use the mission id key, and event missions use the
			// event id key.
			if (GameData.Instance.matchMissionData.type == MissionData.Type.kMisson) {
				if (GameData.Instance.matchMissionData.isHardQuestMission)
					url = Request.API_HARD_MISSION_CONTINUE;
				else
					url = Request.API_MISSION_CONTINUE;
				
				misionIDStr = "mission_start_id";
			}
			else if (GameData.Instance.matchMissionData.type == MissionData.Type.kEventMission) {
				url = Request.API_EVENT_MISSION_CONTINUE;
				
				misionIDStr = "event_mission_start_id";
			}

			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("use_item", useItem.ToString());
			data.Add("s1", teamScore1.ToString());
			data.Add("s2", teamScore2.ToString());
			data.Add(misionIDStr, GameData.Instance.matchMissionData.startID.ToString());
			data.Add("shoot_count", shootCount.ToString());
			data.Add("skill_count", skillCount.ToString());
			data.Add("sync_count", syncCount.ToString());
			data.Add("chem_count", chemCount.ToString());

			// The reply arrives in OnContinueCallback, so the match stays frozen until then.
			Request.Instance.CallAPI(url, data, OnContinueCallback);
		}
		else
		{
			// Declining keeps this object alive into the post match scene with the final score.
			DontDestroyOnLoad(this);
		    LoadLevelManager.Instance.LoadLevel("PostMatchScene");
		}
	}
	
	private void OnContinueCallback(JSONNode jsonNode)
	{
		// Only error code 0 restarts the match. Any other code leaves the current screen as it is.
		if (jsonNode["error_code"].AsInt == 0)
		{
			ResetMatchInfo();
		}
	}
}
