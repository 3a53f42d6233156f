/*
 * Runs the post-match result screen. Start reads the MatchInfo object and GameData, shows a win,
 * draw or lose banner with its sound, and posts the match result to a server API chosen by mission
 * type. The response callback parses rewards, level-up steps, super-train progress and, for PvP,
 * point changes into fields, then SceneBegin starts the first experience-bar leg. Each tap goes
 * through OnNextClicked into NextPage, a state machine that moves from page 1 to page 4
 * (super-train panels), then page 2 (rewards), then page 3 (PvP points) or an add-friend popup
 * chain, and finally loads the Main scene. Level-ups are consumed one at a time: each exp-slider
 * completion removes the first LevelupExp and shows a popup whose confirm starts the slider for
 * the next entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Tapjoy;
using SimpleJSON;

/// <summary>
/// Awake caches UI references by GameObject name, so every named object must exist in the scene.
/// Start then hides most of them, so it has to run after Awake.
/// </summary>
public class PostMatchScene : MonoBehaviour
{
	/// <summary>
	/// States that NextPage steps through. The on-screen order is page 1, 4, 2, then 3 for PvP, not
	/// the numeric order. popupAddFriend and gotoMenu have no case of their own in NextPage, so
	/// both fall to its default branch and load the Main scene.
	/// </summary>
	public enum State
	{
		kPage_1,
		kPage_2,
		kPage_3,
		kPage_4,

		popupAddFriend,
		gotoMenu
	}

	public State currState;

	/// <summary>
	/// Found by name in Start. OnDestroy destroys its GameObject, so the match result goes away
	/// with this scene.
	/// </summary>
	private MatchInfo		 _matchInfo;

	//Page 1
	public Sprite spriteWinBG;
	public Sprite spriteDrawBG;
	public Sprite spriteLoseBG;

	//Page 2
	private List<RewardItem>          _rewardItems;

	//Page 3
	private List<LevelupExp>          _levelUpExps;
	/// <summary>
	/// One entry per player footballer whose instance ID appears in the response's
	/// super_train_data, in team order. InitPage4 binds entry 0 to the scene panel and clones one
	/// panel for each later entry.
	/// </summary>
	private List<SuperTrainData>      _superTrainDatas;
	/// <summary>
	/// Panels cloned for entries 1 onward. InitPage4 replaces the list, and the kPage_4 branch of
	/// NextPage plays and skips these panels alongside the scene panel.
	/// </summary>
	private List<PostMatchSuperTrainPanel> _cloneSuperTrainPanel = new List<PostMatchSuperTrainPanel>();
	/// <summary>
	/// Hidden in Start and shown for one second per level-up by PlayLevelupEffect.
	/// </summary>
	private GameObject                _levelupEffect;

	/// <summary>
	/// Set only by the PvP response. InitPage3 falls back to the stored pvp record point while this
	/// is null, which is always the case during Start.
	/// </summary>
	private PvpDetail _pvpDetail;

	/// <summary>
	/// Reward shown as an icon on page 2. rarity is -1 when the JSON node has no "r" key.
	/// </summary>
	public class RewardItem : RewardData
	{
		public int		rarity;

		public RewardItem(JSONNode jsonNode)
			:base(jsonNode)
		{
			rarity = jsonNode["r"] == null ? -1 : jsonNode["r"].AsInt;
		}
	}

	/// <summary>
	/// Adds no fields. The response handlers create it for rewards whose type is kFootballer.
	/// </summary>
	public class RewardFootballerData : RewardItem
	{
		public RewardFootballerData(JSONNode jsonNode)
			:base(jsonNode)
		{
		}
	}

	public class RewardItemData : RewardItem
	{
		public ItemData.Type itemType;

		public RewardItemData(JSONNode jsonNode)
			:base(jsonNode)
		{
			// Item kind derived from the numeric "i" field through ItemData.IDToType.
			itemType = ItemData.IDToType(jsonNode["i"].AsInt);
		}
	}

	/// <summary>
	/// One leg of the experience-bar animation. from and to are exp values inside a level that
	/// needs req exp, and req -1 clears the bar instead. The other fields are the level and the
	/// stamina and team cost before and after. StartExpSliderAni always plays entry 0 and
	/// PlayLevelupEffect removes it, so list order is the order in which levels are played.
	/// </summary>
	private class LevelupExp
	{
		public int	from;
		public int	to;
		public int	req;
		public int	staminaFrom;
		public int	teamcostFrom;
		public int	staminaTo;
		public int	teamcostTo;
		public int  level;

		public LevelupExp(JSONNode jsonNode)
		{
			from = jsonNode["from"].AsInt;
			to = jsonNode["to"].AsInt;
			req = jsonNode["req"].AsInt;
			staminaFrom = jsonNode["stamina_f"].AsInt;
			teamcostFrom = jsonNode["teamcost_f"].AsInt;
			staminaTo = jsonNode["stamina_t"].AsInt;
			teamcostTo = jsonNode["teamcost_t"].AsInt;
			level = jsonNode["lv"].AsInt;
		}
	}

	/// <summary>
	/// Super-train progress for one footballer. original is the starting state and affterList the
	/// successive states read from "after_arr". A missing "original" becomes require 3, from 0, to
	/// 0.
	/// </summary>
	[Serializable]
	public class SuperTrainData
	{
		public FootballerData footballerData;
		public SuperTrainExpData original;
		public List<SuperTrainExpData> affterList;

		public SuperTrainData(FootballerData _footballerData, JSONNode jsonNode)
		{
			footballerData = _footballerData;
			if(jsonNode["original"] != null)
			{
				original = new SuperTrainExpData(jsonNode["original"]);
			}
			else
			{
				original = new SuperTrainExpData(3, 0, 0);
			}

			affterList = new List<SuperTrainExpData>();
			foreach (JSONNode n in jsonNode["after_arr"].AsArray)
			{
				affterList.Add(new SuperTrainExpData(n));
			}
		}

		/// <summary>
		/// Progress inside one stage, where from and to are measured against require.
		/// </summary>
		[Serializable]
		public struct SuperTrainExpData
		{
			public int require;
			public int from;
			public int to;

			public SuperTrainExpData(int _require, int _from, int _to)
			{
				this.require = _require;
				this.from = _from;
				this.to = _to;

			}
				
			/// <summary>
			/// Missing keys default to 0, except a missing "to", which copies from. A node holding
			/// only require 10 and from 4 therefore gives to 4, which is a stage with no movement.
			/// </summary>
			public SuperTrainExpData(JSONNode jsonNode)
			{
				if(jsonNode["require"] != null)
				{
					this.require = jsonNode["require"].AsInt;
				}
				else
				{
					this.require = 0;
				}

				if(jsonNode["from"] != null)
				{
					this.from = jsonNode["from"].AsInt;
				}
				else
				{
					this.from = 0;
				}

				if(jsonNode["to"] != null)
				{
					this.to = jsonNode["to"].AsInt;
				}
				else
				{
					this.to = this.from;
				}
			}

			/// <summary>
			/// Fraction of require reached at the start. With require 0 or below it returns 1, so
			/// the stage shows as full. For example, from 3 with require 12 gives 0.25.
			/// </summary>
			public float GetFromPercentage()
			{
				if(this.require > 0)
				{
					return (float)this.from / (float)this.require;
				}
				else
				{
					return 1;
				}
			}

			/// <summary>
			/// Same rule as GetFromPercentage but for the end value. For example, to 9 with require
			/// 12 gives 0.75.
			/// </summary>
			public float GetToPercentage()
			{
				if(this.require > 0)
				{
					return (float)this.to / (float)this.require;
				}
				else
				{
					return 1;
				}
			}
		}	
	}

	/// <summary>
	/// Read from the data.mission node of the PvP response. StartPvpSliderAni animates between the
	/// two point values, and NextPage compares the two divisions to choose between the division-up
	/// animation and the slider.
	/// </summary>
	private class PvpDetail
	{
		public int	oldPoint;
		public int	newPoint;
		public int	oldDivision;
		public int	newDivision;
		public int	status;

		public PvpDetail(JSONNode jsonNode)
		{
			oldPoint = jsonNode["old_point"].AsInt;
			newPoint = jsonNode["new_point"].AsInt;
			oldDivision = jsonNode["old_division"].AsInt;
			newDivision = jsonNode["new_division"].AsInt;
			status = jsonNode["new_status"].AsInt;
		}
	}

	//Page 4
	private RectTransform           _rtPanelPage1;
	private RectTransform           _rtPanelPage2;
	private RectTransform           _rtPanelPage3;
	private RectTransform           _rtPanelPage4;
	/// <summary>
	/// Hidden together with page 2 when the add-friend popup opens.
	/// </summary>
	private RectTransform           _rtPanelFG;

	/// <summary>
	/// Parent for footballer reward icons. Item icons go to the next container.
	/// </summary>
	private RectTransform           _rtFootballerIconContainer;
	private RectTransform           _rtItemIconContainer;
	/// <summary>
	/// Grid that InitPage3 empties and refills with division prize icons.
	/// </summary>
	private RectTransform           _rtPvpPrizeContainer;

	private Image                   _imageBG;
	private Image                   _imageBGLight;
	private Image                   _imageResultWin;
	private Image                   _imageResultDraw;
	private Image                   _imageResultLose;
	private Text                    _textTeamName1;
	private Text                    _textTeamName2;

	//ImagePvpResult
	private Text                    _textPvpPrizeTitle;

	//Division
	private Text                    _textDivison;
	private Text 					_textDivisonMaxPoints;
	/// <summary>
	/// Shows the current division points. StartPvpSliderAni moves its target to the new point
	/// value.
	/// </summary>
	private CountingLabel           _textDivisionPoints;

	//EXP
	private CountingLabel           _textExpEarn;
	private CountingLabel           _textExpOriginal;

	//Coin
	private CountingLabel           _textGoldEarn;
	private CountingLabel           _textGoldOriginal;

	//Slider
	private CountingSlider          _sliderExp;
	/// <summary>
	/// Division-point bar. Its completion callback marks prizes that the new points have reached.
	/// </summary>
	private CountingSlider 			_sliderPvp;

	/// <summary>
	/// Division-up animation. Its completion callback hides it and rebuilds page 3.
	/// </summary>
	private AnimationCallBack _divisionUpAni;
	/// <summary>
	/// Panel placed in the scene. It shows the first super-train entry and is the template for the
	/// clones.
	/// </summary>
	[SerializeField]
	private PostMatchSuperTrainPanel _defaultSuperTrainPanel;

	/// <summary>
	/// Looks up every UI object with GameObject.Find, which only returns active objects, so these
	/// must be active when the scene loads. Start deactivates several of them afterwards. Awake
	/// also wires the slider and animation completion callbacks that drive the level-up and PvP
	/// flows.
	/// </summary>
	private void Awake()
	{
		_textTeamName1 = GameObject.Find("ImageTeam1").transform.Find("Text").GetComponent<Text>();
		_textTeamName2 = GameObject.Find("ImageTeam2").transform.Find("Text").GetComponent<Text>();

		_rtFootballerIconContainer = GameObject.Find("ImageFoorballerReward").transform.Find("HorizontalLayout").GetComponent<RectTransform>();
		_rtItemIconContainer = GameObject.Find("ImageItemReward").transform.Find("HorizontalLayout").GetComponent<RectTransform>();

		_sliderExp = GameObject.Find("SliderExp").GetComponent<CountingSlider>();
		// Completion of the exp bar is where level-up handling begins.
		_sliderExp.onAniCompleteCallback = OnExpSliderAniComplete;

		_imageResultWin = GameObject.Find("ImageWinTitle").GetComponent<Image>();
		_imageResultDraw = GameObject.Find("ImageDrawTitle").GetComponent<Image>();
		_imageResultLose = GameObject.Find("ImageLoseTitle").GetComponent<Image>();

		_levelupEffect = GameObject.Find("AniLevelup");
		_textExpEarn = GameObject.Find("TextExpEarn").GetComponent<CountingLabel>();
		_textExpOriginal = GameObject.Find("TextExpOrigin").GetComponent<CountingLabel>();
		_textGoldEarn = GameObject.Find("TextCoinEarn").GetComponent<CountingLabel>();
		_textGoldOriginal = GameObject.Find("TextCoinOrigin").GetComponent<CountingLabel>();

		_rtPanelPage1 = GameObject.Find("PanelPage1").GetComponent<RectTransform>();
		_rtPanelPage2 = GameObject.Find("PanelPage2").GetComponent<RectTransform>();
		_rtPanelPage3 = GameObject.Find("PanelPage3").GetComponent<RectTransform>();
		_rtPanelPage4 = GameObject.Find("PanelPage4").GetComponent<RectTransform>();
		_rtPanelFG = GameObject.Find("PanelFG").GetComponent<RectTransform>();

		_imageBG = GameObject.Find("ImageBG").GetComponent<Image>();
		_imageBGLight = GameObject.Find("ImageBGLight").GetComponent<Image>();

		//PVP
		_rtPvpPrizeContainer = GameObject.Find("ImagePvpResult").transform.Find("GridLayout").GetComponent<RectTransform>();
		_textDivison = GameObject.Find("TextDivision").GetComponent<Text>();
		_textPvpPrizeTitle = GameObject.Find("TextPvpPrizeTitle").GetComponent<Text>();
		_textDivisonMaxPoints = GameObject.Find("TextMaxPoints").GetComponent<Text>();
		_textDivisionPoints = GameObject.Find("TextPoints").GetComponent<CountingLabel>();
		_sliderPvp = GameObject.Find("SliderPvp").GetComponent<CountingSlider>();
		_sliderPvp.onAniCompleteCallback = OnPvpSliderAniComplete;
		_divisionUpAni = GameObject.Find("DivisionUpAnimation").GetComponent<AnimationCallBack>();
		_divisionUpAni.onAniCompleteCallback = OnDivisionUpAniComplete;
	}
	
	/// <summary>
	/// Does its work only when a MatchInfo object exists. Without one, only the level-up effect is
	/// hidden and no request is sent.
	/// </summary>
	private void Start()
	{

		_levelupEffect.SetActive(false);

		if (GameObject.Find("MatchInfo") != null)
		{
			 _matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();

			_textTeamName1.text = Singleton<GameData>.Instance.userData.name;
			_textTeamName2.text = Singleton<GameData>.Instance.matchMissionData.currTeamData.teamName;
			// The original exp and coin labels start at the user's current totals. Their targets
			// equal their start until the response arrives.
			_textExpOriginal.from = Singleton<GameData>.Instance.userData.exp;
			_textGoldOriginal.from = Singleton<GameData>.Instance.userData.coin;
			
			_textExpOriginal.to = _textExpOriginal.from;
			_textGoldOriginal.to = _textGoldOriginal.from;
			// Starting bar fill. For example, exp 30 with expRequiedToNextLv 120 gives 0.25.
			_sliderExp.from = (float)Singleton<GameData>.Instance.userData.exp / (float)Singleton<GameData>.Instance.userData.expRequiedToNextLv;

			string language = string.Empty;

			// Selects the banner sprite suffix. Chinese and Vietnam have their own sprites, and
			// every other language loads the English one.
			switch(K_Localization.language)
			{
				case "Chinese":
					language = "Chinese";
					break;

				case "Vietnam":
					language = "Vietnam";
					break;

				default:
					language = "English";
					break;
			}

			if (_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN)
			{
				_imageResultWin.gameObject.SetActive(true);
				_imageResultWin.sprite = Resources.Load<Sprite>("UI/Postmatch/win_" + language);
				_imageResultWin.SetNativeSize();
				_imageResultDraw.gameObject.SetActive(false);
				_imageResultLose.gameObject.SetActive(false);
				_imageBG.sprite = spriteWinBG;

				// On a win only, the light image turns a full circle every 50 seconds with linear
				// ease, looping without end (-1). The draw and lose branches hide it instead.
				_imageBGLight.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -360), 50, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
			
				Singleton<SoundManager>.Instance.StopBGM(false);
				Singleton<SoundManager>.Instance.PlaySoundEffect("win");
			}
			else if (_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_DRAW)
			{
				_imageResultDraw.gameObject.SetActive(true);
				_imageResultDraw.sprite = Resources.Load<Sprite>("UI/Postmatch/draw_" + language);
				_imageResultDraw.SetNativeSize();
				_imageResultWin.gameObject.SetActive(false);
				_imageResultLose.gameObject.SetActive(false);
				_imageBG.sprite = spriteDrawBG;
				_imageBGLight.gameObject.SetActive(false);
				Singleton<SoundManager>.Instance.StopBGM(false);
				Singleton<SoundManager>.Instance.PlaySoundEffect("draw");
			}
			else
			{
				_imageResultWin.gameObject.SetActive(false);
				_imageResultDraw.gameObject.SetActive(false);
				_imageResultLose.gameObject.SetActive(true);
				_imageResultLose.sprite = Resources.Load<Sprite>("UI/Postmatch/lose_" + language);
				_imageResultLose.SetNativeSize();

				_imageBG.sprite = spriteLoseBG;
				_imageBGLight.gameObject.SetActive(false);
				Singleton<SoundManager>.Instance.StopBGM(false);
				Singleton<SoundManager>.Instance.PlaySoundEffect("lose_ver3");
			}

			// Runs before any response arrives, so _pvpDetail is still null and page 3 shows the
			// stored record points. It runs again after a division-up animation.
			InitPage3();

			// Only page 1 is visible at first. NextPage switches the panels from here on.
			_rtPanelPage1.gameObject.SetActive(true);
			_rtPanelPage2.gameObject.SetActive(false);
			_rtPanelPage3.gameObject.SetActive(false);
			_rtPanelPage4.gameObject.SetActive(false);

			_divisionUpAni.gameObject.SetActive(false);

			currState = State.kPage_1;

			// In debug builds, the player's score is capped at 5 before it is sent.
			if(Debug.isDebugBuild)
			{
				if(_matchInfo.teamScore1 > 5)
				{
					_matchInfo.teamScore1 = 5;
				}
			}

			Dictionary<string, string> tempParameters = new Dictionary<string, string>();

			MissionData missionData = Singleton<GameData>.Instance.matchMissionData;

			// When both cached score strings are non-empty, the current score is appended as text.
			// For example, cache "2" with score 1 sends "21". Successful responses clear both
			// caches.
			if(Singleton<GameData>.Instance.s1TeamScoreCache.Length > 0 && Singleton<GameData>.Instance.s2TeamScoreCache.Length > 0)
			{
				tempParameters["s1"] = Singleton<GameData>.Instance.s1TeamScoreCache + _matchInfo.teamScore1.ToString();
				tempParameters["s2"] = Singleton<GameData>.Instance.s2TeamScoreCache + _matchInfo.teamScore2.ToString();
			}
			else
			{
				tempParameters["s1"] = _matchInfo.teamScore1.ToString();
				tempParameters["s2"] = _matchInfo.teamScore2.ToString();
			}
				
			tempParameters.Add("shoot_count", _matchInfo.shootCount.ToString());
			tempParameters.Add("skill_count", _matchInfo.skillCount.ToString());
			tempParameters.Add("sync_count", _matchInfo.syncCount.ToString());
			tempParameters.Add("chem_count", _matchInfo.chemCount.ToString());

			string requestApi = string.Empty;
			Action<JSONNode> onCompleteRequestCallback;
			// Mission type selects the endpoint, the name of the start-id parameter and the
			// callback. PvP uses OnCompletePvpRequest because its reward data sits under
			// data.mission.
			switch (missionData.type)
			{
				case MissionData.Type.kMisson:
					if (missionData.isHardQuestMission)
					{
						requestApi = Request.API_HARD_MISSION_COMPLETE;
					}
					else
					{
						requestApi = Request.API_MISSION_COMPLETE;
					}
					tempParameters["mission_start_id"] = missionData.startID.ToString();
					onCompleteRequestCallback = OnCompleteMissionRequest;
					break;

				case MissionData.Type.kEventMission:
					requestApi = Request.API_EVENT_MISSION_COMPLETE;
					tempParameters["event_mission_start_id"] = missionData.startID.ToString();
					onCompleteRequestCallback = OnCompleteMissionRequest;
					break;

				case MissionData.Type.kPVPMission:
					requestApi = Request.API_PVP_MATCH_COMPLETE;
					tempParameters["mission_start_id"] = missionData.startID.ToString();
					onCompleteRequestCallback = OnCompletePvpRequest;
					break;

				default:
					onCompleteRequestCallback = OnCompleteMissionRequest;
					Debug.LogError("Error Occured!!!");
					break;

			}

			// The response arrives later through the chosen callback. Until then, NextPage has no
			// reward or super-train lists to work with.
			Singleton<Request>.Instance.CallAPI(requestApi, tempParameters, onCompleteRequestCallback, true);
		}
	}

	private void Update()
	{

	}

	/// <summary>
	/// Destroys the MatchInfo object carried in from the match, so it does not outlive this screen.
	/// </summary>
	private void OnDestroy()
	{
		if (_matchInfo != null)
		{
			Destroy(_matchInfo.gameObject);
		}
	}

	/// <summary>
	/// Handles quest and event mission responses. When error_code is nonzero it does nothing, so no
	/// rewards are parsed and SceneBegin never runs. On success it fills the reward, level-up and
	/// super-train fields, sets the exp and coin label targets, clears the match caches, records
	/// tutorial progress, and then calls SceneBegin.
	/// </summary>
	private void OnCompleteMissionRequest(JSONNode jsonNode)
	{
		if (jsonNode["error_code"].AsInt == 0)
		{
			_rewardItems = new List<RewardItem>();
			Dictionary<AnalyticsData_ResourceType, int> resourceDifferences = new Dictionary<AnalyticsData_ResourceType, int>();
			// Each element is a reward ID resolved through the mission's getReward. Only
			// footballer and item rewards get icons, but every reward's amount is summed per
			// analytics resource type. For example, two coin rewards of 100 and 50 produce one
			// entry of 150.
			foreach (JSONNode json in jsonNode["data"]["reward_data"]["item"].AsArray)
			{
				int id = json.AsInt;
				MissionData.MissionRewardData reward = Singleton<GameData>.Instance.matchMissionData.getReward(id);
				if (reward.type == RewardData.RewardType.kFootballer)
				{
					_rewardItems.Add(new RewardFootballerData(reward.GetJSONNode()));
				}
				else
				if (reward.type == RewardData.RewardType.kItem)
				{
					_rewardItems.Add(new RewardItemData(reward.GetJSONNode()));

				}

				AnalyticsData_ResourceType arType = AnalyticsData_Resource.GetResourceType(reward);
				if (resourceDifferences.ContainsKey(arType))
				{
					resourceDifferences[arType] += reward.amount;
				}
				else
				{
					resourceDifferences.Add(arType, reward.amount);
				}

			}

			// Only event and quest missions report here. Other types send no resource update.
			switch (Singleton<GameData>.Instance.matchMissionData.type)
			{
				case MissionData.Type.kEventMission:
					AnalyticsData_Resource.ResourceUpdate("Reward", AnalyticsData_ItemTypes.EventMission, resourceDifferences);
					break;
				case MissionData.Type.kMisson:
					AnalyticsData_Resource.ResourceUpdate("Reward", AnalyticsData_ItemTypes.QuestMission, resourceDifferences);
					break;
			}

			_levelUpExps = new List<LevelupExp>();
			foreach (JSONNode n in jsonNode["data"]["reward_data"]["levelup_exp_arr"].AsArray)
			{
				_levelUpExps.Add(new LevelupExp(n));
			}

			//Super Train
			_superTrainDatas = new List<SuperTrainData>();
			// Keeps only team footballers whose instance ID is a key in super_train_data, in the
			// team list's order.
			foreach (TeamFootballerData tfd in _matchInfo.teamDataPlayer.listFootballer)
			{
				int footballerID = tfd.footballerData.instanceID;
				if (jsonNode["data"]["reward_data"]["super_train_data"][footballerID.ToString()] != null)
				{
					_superTrainDatas.Add(new SuperTrainData(tfd.footballerData, jsonNode["data"]["reward_data"]["super_train_data"][footballerID.ToString()]));
				}
			}

			// Every entry after the first sends one level-up event carrying that entry's level.
			// For example, three entries send two events.
			if (_levelUpExps.Count > 1)
			{
				for (int i = 1; i < _levelUpExps.Count; i++)
				{
					AnalyticsManager.SendGoogleAnalyticsEvent("User", "UserLevelUp", "lv" + _levelUpExps[i].level);
				}
			}

			// The earned labels start at the full rewards. The coin target on the original label
			// adds the earned coins at once, so 500 held plus 120 earned counts up to 620. Exp
			// moves across only later, leg by leg, in StartExpSliderAni.
			_textExpEarn.from = jsonNode["data"]["reward_data"]["exp"].AsInt;
			_textGoldEarn.from = jsonNode["data"]["reward_data"]["coin"].AsInt;
			_textExpOriginal.to = _textExpOriginal.from;
			_textGoldOriginal.to = _textGoldOriginal.from + _textGoldEarn.from;
			_textGoldEarn.to = _textGoldEarn.from;
			_textExpEarn.to = _textExpEarn.from;

			// The match team data and score caches are cleared only after a successful response.
			Singleton<GameData>.Instance.matchTeamData = null;
			Singleton<GameData>.Instance.matchTeamDataCache = null;
			Singleton<GameData>.Instance.s1TeamScoreCache = string.Empty;
			Singleton<GameData>.Instance.s2TeamScoreCache = string.Empty;
			// unlockMission is true only when the server sends 1.
			Singleton<GameData>.Instance.unlockMission = jsonNode["data"]["unlock_mission"].AsInt == 1 ? true : false;

			// At tutorial indices 5, 9 and 12, a win saves the next step (6, 10 or 13). Any other
			// result saves the same index unchanged.
			if(Singleton<TutorialManager>.Instance.tutorialIndex == 5)
			{
				if(_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN)
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 6);
					PlayerPrefs.Save();
				}
				else
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 5);
					PlayerPrefs.Save();
				}
			}
			else if(Singleton<TutorialManager>.Instance.tutorialIndex == 9)
			{
				if(_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN)
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 10);
					PlayerPrefs.Save();
				}
				else
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 9);
					PlayerPrefs.Save();
				}
			}
			else if(Singleton<TutorialManager>.Instance.tutorialIndex == 12)
			{
				if(_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN)
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 13);
					PlayerPrefs.Save();
				}
				else
				{
					PlayerPrefs.SetInt("TUTORIAL_STEP", 12);
					PlayerPrefs.Save();
				}
			}

			SceneBegin();
		}
	}

	/// <summary>
	/// Same parsing as OnCompleteMissionRequest, but read from data.mission and always reported as
	/// a PvP mission. It also builds _pvpDetail. It does not set unlockMission or touch the
	/// tutorial steps.
	/// </summary>
	private void OnCompletePvpRequest(JSONNode jsonNode)
	{
		if (jsonNode["error_code"].AsInt == 0)
		{
			_rewardItems = new List<RewardItem>();
			Dictionary<AnalyticsData_ResourceType, int> resourceDifferences = new Dictionary<AnalyticsData_ResourceType, int>();
			foreach (JSONNode json in jsonNode["data"]["mission"]["reward_data"]["item"].AsArray)
			{
				int id = json.AsInt;
				MissionData.MissionRewardData reward = Singleton<GameData>.Instance.matchMissionData.getReward(id);
				if (reward.type == RewardData.RewardType.kFootballer)
				{
					_rewardItems.Add(new RewardFootballerData(reward.GetJSONNode()));
				}
				else if (reward.type == RewardData.RewardType.kItem)
				{
					_rewardItems.Add(new RewardItemData(reward.GetJSONNode()));

				}

				AnalyticsData_ResourceType arType = AnalyticsData_Resource.GetResourceType(reward);
				if (resourceDifferences.ContainsKey(arType))
				{
					resourceDifferences[arType] += reward.amount;
				}
				else
				{
					resourceDifferences.Add(arType, reward.amount);
				}
			}
			AnalyticsData_Resource.ResourceUpdate("Reward", AnalyticsData_ItemTypes.PvpMission, resourceDifferences);
			_levelUpExps = new List<LevelupExp>();
			foreach (JSONNode n in jsonNode["data"]["mission"]["reward_data"]["levelup_exp_arr"].AsArray)
			{
				_levelUpExps.Add(new LevelupExp(n));
			}

			_superTrainDatas = new List<SuperTrainData>();
			foreach (TeamFootballerData tfd in _matchInfo.teamDataPlayer.listFootballer)
			{
				int footballerID = tfd.footballerData.instanceID;
				if(jsonNode["data"]["mission"]["reward_data"]["super_train_data"][footballerID.ToString()] != null)
				{
					_superTrainDatas.Add(new SuperTrainData(tfd.footballerData, jsonNode["data"]["mission"]["reward_data"]["super_train_data"][footballerID.ToString()]));
				}
			}
			_pvpDetail = new PvpDetail(jsonNode["data"]["mission"]);

			if (_levelUpExps.Count > 1)
			{
				for (int i = 1; i < _levelUpExps.Count; i++)
				{
					AnalyticsManager.SendGoogleAnalyticsEvent("User", "UserLevelUp", "lv" + _levelUpExps[i].level);
				}
			}
			
			_textExpEarn.from = jsonNode["data"]["mission"]["reward_data"]["exp"].AsInt;
			_textGoldEarn.from = jsonNode["data"]["mission"]["reward_data"]["coin"].AsInt;
			_textExpOriginal.to = _textExpOriginal.from;
			_textGoldOriginal.to = _textGoldOriginal.from + _textGoldEarn.from;
			_textGoldEarn.to = _textGoldEarn.from;
			_textExpEarn.to = _textExpEarn.from;

			Singleton<GameData>.Instance.matchTeamData = null;
			Singleton<GameData>.Instance.matchTeamDataCache = null;
			Singleton<GameData>.Instance.s1TeamScoreCache = string.Empty;
			Singleton<GameData>.Instance.s2TeamScoreCache = string.Empty;

			
			SceneBegin();
		}
	}

	/// <summary>
	/// Sets the earned coin target to 0 while the original coin target already includes those
	/// coins, so the two labels move the coins across. It then starts the first exp leg.
	/// </summary>
	private void SceneBegin()
	{
		_textGoldEarn.to = 0;
		StartExpSliderAni();    
	}

	/// <summary>
	/// Sets up the leg for _levelUpExps[0]. The bar runs from from/req to to/req, and the gained
	/// exp (to - from) moves from the earned label's target to the original label's. For example,
	/// from 40, to 100, req 100 gives a bar of 0.4 to 1.0 and moves 60 exp. A req of -1 zeroes the
	/// bar and both labels. An empty list changes nothing.
	/// </summary>
	private void StartExpSliderAni()
	{
		if (_levelUpExps.Count > 0)
		{
			LevelupExp data = _levelUpExps[0];
			if (data.req != -1)
			{
				_sliderExp.from = (float)data.from / (float)data.req;
				_sliderExp.to = (float)data.to / (float)data.req;

				_textExpEarn.to -= (data.to - data.from);
				_textExpOriginal.to += (data.to - data.from);
			}
			else
			{
				_sliderExp.from = 0;
				_sliderExp.to = 0;
				_textExpEarn.from = 0;
				_textExpEarn.to = 0;
				_textExpOriginal.from = 0;
				_textExpOriginal.to = 0;
			}
		}
	}

	/// <summary>
	/// More than one entry means the leg just played ended in a level-up. When only one entry
	/// remains, no popup follows and the chain stops.
	/// </summary>
	private void OnExpSliderAniComplete(CountingSlider slider)
	{
		if (_levelUpExps.Count > 1)
		{
			Singleton<SoundManager>.Instance.PlaySoundEffect("levelup");

			StartCoroutine(PlayLevelupEffect());

		}
	}

	/// <summary>
	/// Shows the effect for one second, then removes the finished entry and builds a popup from it.
	/// Removing the entry first is what makes the confirm's StartExpSliderAni play the next level's
	/// leg.
	/// </summary>
	private IEnumerator PlayLevelupEffect()
	{
		_levelupEffect.SetActive(true);
		yield return new WaitForSeconds(1);
		_levelupEffect.SetActive(false);

		LevelupExp data = _levelUpExps[0];
		_levelUpExps.RemoveAt(0);

		// Localized lines with rich-text colour tags, showing level to level + 1 and stamina and
		// cost before and after.
		string levelupMessage = K_Localization.Get("lblLevelup") + "\n" +
								K_Localization.Get("lbSortLv") 			 + ":\t<color=#FF9912>" + data.level 				  + "\t>\t" + (data.level + 1) 			+ "</color>" + "\n" +
								K_Localization.Get("lbStamina") 		 + ":\t<color=#FF9912>" + data.staminaFrom 	      + "\t>\t" + data.staminaTo 			+ "</color>" + "\n" +
								K_Localization.Get("lbCost") 			+ ":\t<color=#FF9912>" + data.teamcostFrom         + "\t>\t" + data.teamcostTo 			+ "</color>" + "\n";

		Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblCongratulations"), levelupMessage, OnLevelupConfirmClick);

	}

	/// <summary>
	/// Continues the level-up chain with the entry that PlayLevelupEffect left at the front.
	/// </summary>
	private void OnLevelupConfirmClick(Popup popup, Button button)
	{
		StartExpSliderAni();
	}

	/// <summary>
	/// Does nothing before a successful response, because _rewardItems is still null then. Sorting
	/// by reward type keeps each type's icons together. Start animations are staggered by 0.5 s
	/// each, so the third icon starts at 1.0 s.
	/// </summary>
	private void InitPage2()
	{
		if (_rewardItems != null)
		{
			float delay = 0;

			_rewardItems.Sort(
				delegate(RewardItem x, RewardItem y)
				{
					return x.type.CompareTo(y.type);
				}
			);


			foreach (RewardItem data in _rewardItems)
			{

				PostMatchRewardImage prizeIcon = Instantiate(Resources.Load<GameObject>("Prefab/Common/PostMatchRewardImage")).GetComponent<PostMatchRewardImage>();

				// Footballer and item rewards go to separate rows.
				if (data.type == RewardData.RewardType.kFootballer)
				{
					prizeIcon.GetComponent<RectTransform>().SetParent(_rtFootballerIconContainer, false);
				}
				else if (data.type == RewardData.RewardType.kItem)
				{
					prizeIcon.GetComponent<RectTransform>().SetParent(_rtItemIconContainer, false);
				}
				prizeIcon.rewardData = data;
				prizeIcon.StartAnimation(delay);

				delay += 0.5f;
			}
		}
	}

	/// <summary>
	/// Fills page 3 from the stored pvp record: division, max points, current points and bar fill.
	/// It uses _pvpDetail.newPoint once the PvP response has arrived. For example, 300 points of
	/// 1000 gives a fill of 0.3.
	/// </summary>
	private void InitPage3()
	{
		int currentPoint = _pvpDetail != null ? _pvpDetail.newPoint : Singleton<GameData>.Instance.userData.pvpRecord.point;

		_textDivison.text = Singleton<GameData>.Instance.userData.pvpRecord.division.ToString();
		_textDivisonMaxPoints.text = "/" + Singleton<GameData>.Instance.userData.pvpRecord.maxPoint.ToString() + "pts";
		_textDivisionPoints.from = currentPoint;
		_textDivisionPoints.to = currentPoint;
		_sliderPvp.from = (float)currentPoint / (float)Singleton<GameData>.Instance.userData.pvpRecord.maxPoint;

		_textPvpPrizeTitle.text = string.Format(K_Localization.Get("txtPvpDivisonPrize"), Singleton<GameData>.Instance.userData.pvpRecord.division);
		if (Singleton<GameData>.Instance.userData.pvpRecord.listDivisionReward.Count > 0)
		{
			// Old icons are destroyed first, so a second call after the division-up animation does
			// not add a duplicate set. Destroy takes effect at the end of the frame.
			foreach (Transform child in _rtPvpPrizeContainer)
			{
				Destroy(child.gameObject);
			}

			Canvas.ForceUpdateCanvases();
			foreach (PvpRecordData.DivisionRewardData data in Singleton<GameData>.Instance.userData.pvpRecord.listDivisionReward)
			{
				PvpPrizeIcon prizeIcon = Instantiate(Resources.Load<GameObject>("Prefab/Popup/PvpPrizeIcon")).GetComponent<PvpPrizeIcon>();
				prizeIcon.divisionRewardData = data;
				// Prizes already reached are marked with AddGetImage(false).
				// OnPvpSliderAniComplete marks newly reached ones with true.
				if (data.requirePoints <= currentPoint)
				{
					prizeIcon.AddGetImage(false);
				}

				RectTransform rtPrizeIcon = prizeIcon.GetComponent<RectTransform>();
				rtPrizeIcon.SetParent(_rtPvpPrizeContainer, false);

			}

		}

	}

	/// <summary>
	/// Clones the scene panel once per entry after the first and binds entry 0 to the scene panel
	/// itself. Three entries give two clones. With no entries, nothing is bound and no clones are
	/// made.
	/// </summary>
	private void InitPage4()
	{
		_cloneSuperTrainPanel = new List<PostMatchSuperTrainPanel>();
		for (int i = 1; i < _superTrainDatas.Count; i++)
		{
			GameObject clone = GameObject.Instantiate(_defaultSuperTrainPanel.gameObject);
			// SetParent without a second argument keeps the world transform, so the template's
			// local scale, position and rotation are copied explicitly afterwards.
			clone.transform.SetParent(_defaultSuperTrainPanel.transform.parent);
			clone.transform.localScale = _defaultSuperTrainPanel.transform.localScale;
			clone.transform.localPosition = _defaultSuperTrainPanel.transform.localPosition;
			clone.transform.localRotation = _defaultSuperTrainPanel.transform.localRotation;
			PostMatchSuperTrainPanel panel = clone.GetComponent<PostMatchSuperTrainPanel>();
			panel.superTrainData = _superTrainDatas[i];
			_cloneSuperTrainPanel.Add(panel);
		}

		if (_superTrainDatas.Count > 0)
		{
			_defaultSuperTrainPanel.superTrainData = _superTrainDatas[0];
		}
	}

	private void StartDivisionUpAni()
	{
		_divisionUpAni.gameObject.SetActive(true);
	}

	/// <summary>
	/// InitPage3 sets the points and bar straight to newPoint, so this path does not call
	/// StartPvpSliderAni.
	/// </summary>
	private void OnDivisionUpAniComplete(AnimationCallBack callback)
	{
		_divisionUpAni.gameObject.SetActive(false);
		InitPage3();
	}

	/// <summary>
	/// Animates between the old and new points as fractions of maxPoint. For example, 200 to 260 of
	/// 1000 gives 0.2 to 0.26.
	/// </summary>
	private void StartPvpSliderAni()
	{
		_sliderPvp.from = (float)_pvpDetail.oldPoint / (float)Singleton<GameData>.Instance.userData.pvpRecord.maxPoint;
		_sliderPvp.to = (float)_pvpDetail.newPoint / (float)Singleton<GameData>.Instance.userData.pvpRecord.maxPoint;
		_textDivisionPoints.to = _pvpDetail.newPoint;
	}

	/// <summary>
	/// Marks each prize not yet marked whose requirePoints is at most newPoint. Icons that
	/// InitPage3 already marked are skipped through isGet.
	/// </summary>
	private void OnPvpSliderAniComplete(CountingSlider slider)
	{
		foreach (PvpPrizeIcon child in _rtPvpPrizeContainer.GetComponentsInChildren<PvpPrizeIcon>())
		{
			if (!child.isGet)
			{
				if (_pvpDetail.newPoint >= child.divisionRewardData.requirePoints)
				{
					child.AddGetImage(true);
				}
			}
		}
	}

	/// <summary>
	/// Yes sends a friend request for the match friend. Any other button calls NextPage, which
	/// loads Main because the state is popupAddFriend.
	/// </summary>
	private void AddFriendPopupCallback(Popup popup, Button button)
	{
		if (button.name == "ButtonYes")
		{
			Dictionary<string, string> tempParameters = new Dictionary<string, string>();

			tempParameters.Add("friend_user_id", Singleton<GameData>.Instance.matchFriendData.userID.ToString());

			Singleton<Request>.Instance.CallAPI(Request.API_FRIEND_REQUEST, tempParameters, AddFriendCallback, true);
		}
		else
		{
			NextPage();
		}

	}

	/// <summary>
	/// Every outcome shows a confirm whose close calls OnPopupChainEndCallback and so leaves for
	/// Main. The exception is a full friend list on the player's side, which goes on to
	/// RequestAddFriendSize to offer an expansion. Unknown errors reuse the not-exist message.
	/// </summary>
	private void AddFriendCallback(JSONNode jsonNode)
	{
		if (jsonNode["error_code"].AsInt == 0)
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("addFriendMsg"), string.Empty, null, OnPopupChainEndCallback);
		}
		else
		{
			switch ((Request.RequestError)jsonNode["error_code"].AsInt)
			{
				case Request.RequestError.ERROR_FRIEND_NOT_EXIST:
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("idDontExist"), string.Empty, null, OnPopupChainEndCallback);
					break;
				case Request.RequestError.ERROR_FRIEND_ALREADY_FRIEND_INSTANCE:

					// An ACCEPT status shows the already-friends message. Any other status shows
					// the already-requested message.
					FriendData fdata = Singleton<GameData>.Instance.userData.GetFriendData(Singleton<GameData>.Instance.matchFriendData.userID);

					if(fdata.fdState == FriendData.FD_STATUS.ACCEPT)
					{
						Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("alreadyAddFriendMsg"), string.Empty, null, OnPopupChainEndCallback);
					}
					else
					{
						Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("alreadySendRequest"), string.Empty, null, OnPopupChainEndCallback);
					}

					break;

				case Request.RequestError.ERROR_FRIEND_SELF:
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("friendSelfErrorMsg"), string.Empty, null, OnPopupChainEndCallback);
					break;

				case Request.RequestError.ERROR_FRIEND_LIST_FULL:
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblFriendSizeFull"), string.Empty, null, RequestAddFriendSize);
					break;

				case Request.RequestError.ERROR_TARGET_FRIEND_LIST_FULL:
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lblTargetFriendSizeFull"), string.Empty, null, OnPopupChainEndCallback);
					break;

				default:
					Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("idDontExist"), string.Empty, null, OnPopupChainEndCallback);
					break;
			}
		}

	}

	/// <summary>
	/// Ends the friend popup chain. The state is popupAddFriend, so NextPage loads Main.
	/// </summary>
	private void OnPopupChainEndCallback(Popup popup, Button button)
	{
		NextPage();
	}

	/// <summary>
	/// Opens a purchase analytics record, then offers to pay with the expansion item first and real
	/// coin second. With neither, it records a not-enough failure and leaves.
	/// </summary>
	private void RequestAddFriendSize(Popup popup, Button button)
	{
		UserData userData = Singleton<GameData>.Instance.userData;

		AnalyticsData_PurchaseData adPurchaseData = AnalyticsData_PurchaseData.NewPurchaseData("IncreaseFriendSize");
		if (userData.numAddFriendSize > 0)
		{
			adPurchaseData.extraData = "ByItem";
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("lblItemAddFriendSize") + K_Localization.Get("Expend_friend_content"), IncreaseFriendSizeByItemPopupCallback);
		}
		else
		if (userData.realCoin > 0)
		{
			adPurchaseData.extraData = "ByGold";
			Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_friend_content"), IncreaseFriendSizeByGoldPopupCallback);
		}
		else
		{
			adPurchaseData.extraData = "ByGold";
			adPurchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
			AnalyticsData_PurchaseData.SendAll();
			NextPage();
		}
	}

	/// <summary>
	/// Yes spends one item (use_item 1). Declining offers gold instead and appends "_ByGold" to the
	/// record, so "ByItem" becomes "ByItem_ByGold". That value contains "ByGold", so a later
	/// success is counted as a coin purchase. Without real coin, the method records a failure and
	/// ends the chain.
	/// </summary>
	private void IncreaseFriendSizeByItemPopupCallback(Popup popup, Button button)
	{
		AnalyticsData_PurchaseData adPurchaseData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseFriendSize");
		if (button.name == "ButtonYes")
		{
			Dictionary<string, string> tempParameters = new Dictionary<string, string>();
			tempParameters.Add("use_item", "1");

			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_FRIEND_INV, tempParameters, OnIncreaseFriendListCallback, true);
		}
		else
		{
			UserData userData = Singleton<GameData>.Instance.userData;
			adPurchaseData.extraData += "_ByGold";
			if (userData.realCoin < 1)
			{
				adPurchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_NotEnough;
				AnalyticsData_PurchaseData.SendAll();
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("RealCoinsNotEnough"), string.Empty, null, OnPopupChainEndCallback);

			}
			else
			{
				Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("Expend_friend_title"), K_Localization.Get("gachaMsg1") + " 1 " + K_Localization.Get("goldCoin") + K_Localization.Get("Expend_friend_content"), IncreaseFriendSizeByGoldPopupCallback);
			}


		}

	}

	/// <summary>
	/// Yes pays with gold, sending use_item -1. No records a cancel and leaves.
	/// </summary>
	private void IncreaseFriendSizeByGoldPopupCallback(Popup popup, Button button)
	{
		AnalyticsData_PurchaseData adPurchaseData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseFriendSize");
		if (button.name == "ButtonYes")
		{
			Dictionary<string, string> tempParameters = new Dictionary<string, string>();
			tempParameters.Add("use_item", "-1");

			Singleton<Request>.Instance.CallAPI(Request.API_EXPAND_FRIEND_INV, tempParameters, OnIncreaseFriendListCallback, true);
		}
		else
		{
			adPurchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail_Cancel;
			AnalyticsData_PurchaseData.SendAll();
			NextPage();
		}
	}

	/// <summary>
	/// Sends the analytics record for both outcomes. On success it reports the friend-size change
	/// from deltaFriendSize and a cost of one coin or coupon, chosen by whether extraData contains
	/// "ByGold". It then reopens the add-friend popup so the request can be sent again. On failure
	/// it shows an error whose close leaves for Main.
	/// </summary>
	private void OnIncreaseFriendListCallback(JSONNode jsonNode)
	{
		AnalyticsData_PurchaseData adPurchaseData = AnalyticsData_PurchaseData.GetPurchaseData("IncreaseFriendSize");
		if (jsonNode["error_code"].AsInt == 0)
		{
			adPurchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Ok;
			Singleton<TapjoyController>.Instance.TrackEvent("Purchase", "IncreaseFriendListCount", (adPurchaseData.extraData.Contains("ByGold")?"RealCoin":"AddFriendCoupon"), "MatchEnd");

			Dictionary<AnalyticsData_ResourceType, int> resourceDifferences =  new Dictionary<AnalyticsData_ResourceType, int>();
			resourceDifferences.Add(AnalyticsData_ResourceType.FriendSize, Singleton<GameData>.Instance.userData.deltaFriendSize);
			if (adPurchaseData.extraData.Contains("ByGold"))
			{
				resourceDifferences.Add(AnalyticsData_ResourceType.RealCoin, -1);
			}
			else
			{
				resourceDifferences.Add(AnalyticsData_ResourceType.AddInventoryCoupon, -1);
			}
			AnalyticsData_Resource.ResourceUpdate("IncreaseFriendSize", AnalyticsData_ItemTypes.Shop, resourceDifferences);

			Singleton<PopupManager>.Instance.ShowPopupAddFriendDetail(Singleton<GameData>.Instance.matchFriendData, AddFriendPopupCallback);
		}
		else
		{
			adPurchaseData.result = AnalyticsData_PurchaseData.PurchaseResult.Fail;
			Singleton<PopupManager>.Instance.ShowConfirm("Error", string.Empty, null, OnPopupChainEndCallback);
		}
		AnalyticsData_PurchaseData.SendAll();
	}

	/// <summary>
	/// State machine run for each tap and each popup end. Every path with nothing more to show goes
	/// to default.
	/// </summary>
	private void NextPage()
	{
		switch (currState)
		{
			case State.kPage_1:
				currState = State.kPage_4;

				_rtPanelPage1.gameObject.SetActive(false);
				_rtPanelPage2.gameObject.SetActive(false);
				_rtPanelPage3.gameObject.SetActive(false);
				_rtPanelPage4.gameObject.SetActive(true);

				// Panels are built and played only when there is super-train data. Otherwise page
				// 4 stays empty, and the next tap moves on to page 2.
				InitPage4();
				if (_superTrainDatas.Count > 0)
				{
					_defaultSuperTrainPanel.Play();
					foreach (PostMatchSuperTrainPanel panel in _cloneSuperTrainPanel)
					{
						panel.Play();
					}
				}

				break;
			case State.kPage_2://show enemy pvp point or add friend
				
				if (Singleton<GameData>.Instance.matchMissionData.type == MissionData.Type.kPVPMission)
				{
					currState = State.kPage_3;

					_rtPanelPage1.gameObject.SetActive(false);
					_rtPanelPage2.gameObject.SetActive(false);
					_rtPanelPage3.gameObject.SetActive(true);
					_rtPanelPage4.gameObject.SetActive(false);

					// A division change plays the division-up animation, whose completion
					// refreshes page 3. Otherwise the points bar animates within the same
					// division.
					if (_pvpDetail.oldDivision != _pvpDetail.newDivision)
					{
						StartDivisionUpAni();
					}
					else
					{
						StartPvpSliderAni();
					}
				}
				else if (_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN)
				{
					// The friend offer appears only after a win, for a match friend with RANDOM
					// status, outside the tutorial. Every other case leaves for Main.
					if (Singleton<GameData>.Instance.matchFriendData != null && Singleton<GameData>.Instance.matchFriendData.fdState == FriendData.FD_STATUS.RANDOM)
					{
						if(Singleton<TutorialManager>.Instance.isTutorial() == false)
						{
							currState = State.popupAddFriend;

							_rtPanelPage2.gameObject.SetActive(false);
							_rtPanelFG.gameObject.SetActive(false);
							Singleton<PopupManager>.Instance.ShowPopupAddFriendDetail(Singleton<GameData>.Instance.matchFriendData, AddFriendPopupCallback);
						}
						else
						{
							goto default;
						}
					}
					else
					{
						goto default;
					}
				}
				else
				{
					goto default;
				}

				break;

			case State.kPage_3:
				// After a win that changed division, and with a user token and an initialized
				// Facebook manager, this offers a share. The share flow then decides when to
				// leave, and every other case goes to Main.
				if (_matchInfo.currentMatchState == MatchInfo.MatchState.RESULT_PLAYER_WIN && !(_pvpDetail.oldDivision == _pvpDetail.newDivision))
				{
					if (Singleton<GameData>.Instance.userData.userToken != string.Empty && Singleton<FacebookManager>.Instance.IsInitialized)
					{
						Singleton<PopupManager>.Instance.ShowYesNo(K_Localization.Get("lbSharePostTitle"), K_Localization.Get("lbSharePostMsg"), null, OnRequestSharePostPopupCallback);
					}
					else
					{
						goto default;
					}
				}
				else
				{
					goto default;
				}

				break;
			case State.kPage_4:
				// True means at least one panel is still animating; the first
				// tap skips all panels and only a later tap moves to page 2.
				bool isAnySuperPanelAnimating = false;
				if (_superTrainDatas.Count > 0)
				{
					// With no super-train entries the flag stays false, so the tap goes straight
					// to page 2.
					isAnySuperPanelAnimating = !_defaultSuperTrainPanel.isFinishAni;

					if(isAnySuperPanelAnimating == false)
					{
						for(int i = 0; i < _cloneSuperTrainPanel.Count; i++)
						{
							isAnySuperPanelAnimating = !_cloneSuperTrainPanel[i].isFinishAni;

							if(isAnySuperPanelAnimating == true)
							{
								break;
							}
						}
					}

				}
					
				if (isAnySuperPanelAnimating == true)
				{
					// Skips every panel, including ones that have already finished.
					_defaultSuperTrainPanel.Skip();
					for (int i = 0; i < _cloneSuperTrainPanel.Count; i++)
					{
						_cloneSuperTrainPanel[i].Skip();
					}
				}
				else
				{
					currState = State.kPage_2;

					_rtPanelPage1.gameObject.SetActive(false);
					_rtPanelPage2.gameObject.SetActive(true);
					_rtPanelPage3.gameObject.SetActive(false);
					_rtPanelPage4.gameObject.SetActive(false);

					InitPage2();
				}

				break;

			// Reached by gotoMenu, popupAddFriend and every goto default. It clears the match
			// friend data and loads Main.
			default:
				Singleton<GameData>.Instance.matchFriendFootballerData = null;
				Singleton<GameData>.Instance.matchFriendData = null;
				Singleton<LoadLevelManager>.Instance.LoadLevel("Main", true);
				
				break;
		}
	}

	/// <summary>
	/// Button handler that plays the click sound, then advances one NextPage step.
	/// </summary>
	public void OnNextClicked()
	{
		Singleton<SoundManager>.Instance.PlaySoundEffect("onclick");
		NextPage();
	}

	/// <summary>
	/// Yes shares at once when logged in. Otherwise it subscribes OnFbLoginCallback and starts a
	/// login. No sets gotoMenu so that NextPage loads Main.
	/// </summary>
	private void OnRequestSharePostPopupCallback(Popup popup, Button button)
	{
		if (button.name == "ButtonYes")
		{
			if (Singleton<FacebookManager>.Instance.IsLoggedIn)
			{
				FbFeedShare();
			}
			else
			{
				Singleton<FacebookManager>.Instance.onLoginCallback += OnFbLoginCallback;
				Singleton<FacebookManager>.Instance.LogInWithReadPermissions();
			}
		}
		else
		{
			currState = State.gotoMenu;
			NextPage();

		}
	}

	/// <summary>
	/// Unsubscribes first, so one login result is handled once. None of the failure paths change
	/// the state, so the player stays on page 3, and a later tap re-enters kPage_3 and offers the
	/// share again.
	/// </summary>
	private void OnFbLoginCallback(Facebook.Unity.ILoginResult result)
	{
		Singleton<FacebookManager>.Instance.onLoginCallback -= OnFbLoginCallback;
		if (result.Cancelled)
		{
			Singleton<PopupManager>.Instance.HideLoadingPopup();
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			Singleton<PopupManager>.Instance.HideLoadingPopup();
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook:\n" + result.Error));
		}
		else if (Singleton<FacebookManager>.Instance.IsLoggedIn)
		{
			FbFeedShare();
		}
		else
		{
			Singleton<PopupManager>.Instance.HideLoadingPopup();
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbLoginFailTitle"), string.Format(K_Localization.Get("lbLoginFailMsg"), "Facebook"));
		}
	}

	private void FbFeedShare()
	{
		FacebookManager fbManager = Singleton<FacebookManager>.Instance;
		// The localized share title is filled with the user's ID. The link is GameData's
		// facebookShareUrl.
		string titleText = string.Format(K_Localization.Get("lbShareUpDivisionMsg"), Singleton<GameData>.Instance.userData.userID.ToString());
		fbManager.FeedShare(string.Empty, new Uri(Singleton<GameData>.Instance.facebookShareUrl), string.Empty, string.Empty, titleText, null, string.Empty, FbFeedShareCallback);

	}

	/// <summary>
	/// Cancel and error both leave the state on page 3. Only success shows a confirm whose close
	/// sets gotoMenu and leaves for Main. Debug builds append the error text to the failure
	/// message.
	/// </summary>
	private void FbFeedShareCallback(Facebook.Unity.IShareResult result)
	{
		if (result.Cancelled)
		{
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			if (Debug.isDebugBuild)
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg") + ": " + result.Error, null, null);
			}
			else
			{
				Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostFailTitle"), K_Localization.Get("lbSharePostFailMsg"));
			}
		}
		else
		{
			Singleton<PopupManager>.Instance.ShowConfirm(K_Localization.Get("lbSharePostSuccess"), string.Empty, null, (Popup popup, Button button)=>
				{
					currState = State.gotoMenu;
					NextPage();
				});
		}
	}
}
