/*
 * Shows one daily mission row. Assigning dailyMissionData redraws the progress slider, the
 * "progress/amount" text, the title and the formatted description, and enables the claim button
 * only when the mission is complete. A claim click sends the mission id to the reward API. On a
 * reply with error_code 0 it refreshes the home page's mission text, reports each reward to
 * analytics, shows the reward popup and destroys the row. Awake must run before the setter,
 * because UpdateContent uses the components Awake looks up.
 */
using DG.Tweening;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DailyMissionItem : MonoBehaviour
{
	public Sprite completeBarSprite;
	public Sprite notCompleteBarSprite;


	DailyMissionData _dailyMissionData;
	/// <summary>
	/// Setting this redraws the row at once, so assign it only after Awake has cached the child
	/// components.
	/// </summary>
	public DailyMissionData dailyMissionData
	{
		get { return _dailyMissionData; }
		set
		{
			_dailyMissionData = value;
			UpdateContent();
		}
	}

	Slider _sliderProgress;
	Image _sliderBarImage;
	Button _btnGet;
	Button _btnReward;
	Text _textTitle;
	Text _textDesc;
	Text _textProgress;


	void Awake()
	{
		// Children are found by hierarchy path, so renaming them in the prefab makes these lookups
		// fail.
		_sliderProgress = transform.Find("SliderProgress").GetComponent<Slider>();
		_sliderBarImage = transform.Find("SliderProgress/Fill Area/Fill").GetComponent<Image>();
		_btnGet = transform.Find("ButtonGet").GetComponent<Button>();
		_btnReward = transform.Find("ButtonReward").GetComponent<Button>();
		_textDesc	= transform.Find("TextMissionDesc").GetComponent<Text>();
		_textTitle	= transform.Find("TextMissionTitle").GetComponent<Text>();
		_textProgress = transform.Find("SliderProgress/TextProgress").GetComponent<Text>();
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void UpdateContent()
	{
		// Float division, so progress 3 and amount 5 gives 0.6 rather than integer 0.
		_sliderProgress.value = (float)_dailyMissionData.progress / (float)_dailyMissionData.amount;
		_textProgress.text = _dailyMissionData.progress + "/" + _dailyMissionData.amount;
		_textTitle.text = _dailyMissionData.title;
		// desc is a format string whose {0} receives amount, e.g. "Win {0} games" with amount 5
		// becomes "Win 5 games".
		_textDesc.text = string.Format(_dailyMissionData.desc, _dailyMissionData.amount);

		// Only exact equality counts as complete; any other progress keeps the button disabled and
		// the incomplete bar sprite.
		if (_dailyMissionData.progress != _dailyMissionData.amount)
		{
			_btnGet.interactable = false;
			_sliderBarImage.sprite = notCompleteBarSprite;
		}
		else
		{
			_btnGet.interactable = true;
			_sliderBarImage.sprite = completeBarSprite;
		}
	}

	public void OnBtnClicked(Button button)
	{
		// Buttons are told apart by GameObject name, so these strings must match the prefab's
		// children.
		if (button.name == "ButtonGet")
		{
			if (_dailyMissionData != null)
			{
				Dictionary<string, string> kv = new Dictionary<string, string>();
				kv.Add("daily_mission_id", _dailyMissionData.id.ToString());
				Singleton<Request>.Instance.CallAPI(Request.API_DAILY_MISSION_REWARD, kv, OnGetDailyMissionReward);
			}
		}
		else if (button.name == "ButtonReward")
		{
			Singleton<PopupManager>.Instance.ShowDailyMissionReward(_dailyMissionData);
		}
	}

	void OnGetDailyMissionReward(JSONNode jsonNode)
	{
		if (jsonNode != null)
		{
			// Only error_code 0 counts as success; a null reply or any other code leaves the row
			// unchanged.
			if(jsonNode["error_code"].AsInt == 0)
			{
				HomePage homePage = UnityEngine.Object.FindObjectOfType<HomePage>();
				if (homePage != null)
				{
					homePage.UpdateDailyMissionText();
				}
				foreach (var reward in _dailyMissionData.listReward)
				{
					AnalyticsData_Resource.ResourceUpdate("DailyMission", AnalyticsData_ItemTypes.Server,
                        AnalyticsData_Resource.GetResourceType(reward), reward.amount);
				}

				Singleton<PopupManager>.Instance.ShowDailyMissionReward(_dailyMissionData, true);
				// The row is removed only after analytics and the popup have read
				// _dailyMissionData.
				Destroy(gameObject);
			}
		}
	}
}
