/*
 * Base shot action. The constructor stores the target, the keeper's planned save values and a
 * sideways force for high shots, and counts shots by FootballerPlayer. On "FootballDetach" the
 * ball is released and given a flight chosen by result: a goal flight for WIN_MID and WIN_TOTALLY,
 * a save flight for WIN, LOSE and LOSE_TOTALLY, and an out flight for LOSE_MID. The state then
 * becomes detached and the match is notified; subclasses supply the animation and the end event.
 */
using UnityEngine;

public class FootballerActionShoot : FootballerActionBattle
{
	public override bool isSuccess
	{
		get
		{
			// True only for WIN_MID and WIN_TOTALLY, the results that get a goal flight.
			switch (battleResult)
			{
				case BattleData.Result.WIN_MID:
				case BattleData.Result.WIN_TOTALLY:
					return true;
				default:
					return false;
			}
		}
	}

	public FootballerBase oppoGK;

	protected Vector3 toPos;
	/// <summary>
	/// The save side, height and direction are only forwarded to the ball flight actions.
	/// </summary>
	public int saveSide;
	public int saveHeightValue;
	public bool saveIsLeft;
	public bool needSave;
	protected bool _shouldLookTo;
	/// <summary>
	/// Set to (4 * side, 0, 0) when toPos.y is above 3, otherwise zero; e.g. side -1 with y 3.5
	/// gives (-4, 0, 0).
	/// </summary>
	protected Vector3 _externalForce;

	public FootballerActionShoot(FootballerBase footballer, FootballerBase oppoGK, Vector3 toPos, int side, BattleData.Result battleResult, int saveSide, int saveHeightValue, bool saveIsLeft, bool needSave = true) : base(footballer, side, battleResult)
	{
		this.oppoGK = oppoGK;
		this.toPos = toPos;
		this.saveSide = saveSide;
		this.saveHeightValue = saveHeightValue;
		this.saveIsLeft = saveIsLeft;
		this.needSave = needSave;
		if (toPos.y > 3f)
		{
			_externalForce = new Vector3(4 * side, 0, 0);
		}
		else
		{
			_externalForce = Vector3.zero;
		}

		// An exact type check, so subclasses of FootballerPlayer are not counted.
		if (footballer.GetType() == typeof(FootballerPlayer))
		{
			footballer.matchInfo.shootCount += 1;
		}
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			// For WIN, LOSE and LOSE_TOTALLY the shooter keeps its current facing.
			if (battleResult != BattleData.Result.WIN && battleResult != BattleData.Result.LOSE && battleResult != BattleData.Result.LOSE_TOTALLY)
			{
				footballer.transform.LookAt(Util.GetHPosition(toPos));
			}
		}
	}

	public override void UpdateAction()
	{
		if (isActive)
		{
			base.UpdateAction();
		}
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		if (isActive)
		{
			base.OnAnimationEvent(e);

			switch (e.stringParameter)
			{
				case "FootballAttach":
					footballer.matchInfo.football.AttachTo(footballer);
					break;
				case "FootballDetach":
					(Singleton<SoundManager>.Instance as SoundManager).PlaySoundEffect("ballkick");
					_shouldLookTo = false;
					footballer.matchInfo.football.Detach();
					float speed = 0f;
					switch (battleResult)
					{
						case BattleData.Result.WIN_MID:
						case BattleData.Result.WIN_TOTALLY:
							{
								speed = 22f;
								footballer.matchInfo.football.AddFootballAction(new FootballActionShootGoal(footballer, oppoGK, toPos, battleResult, speed, _externalForce, 1, 1f, footballer.matchInfo.football.radius, saveSide, saveHeightValue, saveIsLeft, needSave));
							}
							break;
						case BattleData.Result.WIN:
						case BattleData.Result.LOSE:
						case BattleData.Result.LOSE_TOTALLY:
							{
								// toPos is transformed through the keeper's transform here. Speed
								// is its distance from the ball capped at 22: 15 units gives 15,
								// 30 units gives 22.
								speed = Mathf.Min(Vector3.Distance(Util.GetHPosition(oppoGK.transform.TransformPoint(toPos)), Util.GetHPosition(footballer.matchInfo.football.transform.position)), 22f);
								footballer.matchInfo.football.AddFootballAction(new FootballActionShootSave(footballer, oppoGK, toPos, battleResult, speed, _externalForce, 1, 1f, footballer.matchInfo.football.radius, saveSide, saveHeightValue, saveIsLeft, needSave));
							}
							break;
						case BattleData.Result.LOSE_MID:
							{
								speed = 22f;
								footballer.matchInfo.football.AddFootballAction(new FootballActionShootOut(footballer, oppoGK, toPos, battleResult, speed, _externalForce, 1, 1f, footballer.matchInfo.football.radius, saveSide, saveHeightValue, saveIsLeft, needSave));
							}
							break;
						default:
							// Other results log an error but still reach the state change and
							// notification below.
							Debug.LogError("Error Occured!!!");
							break;
					}
					// Subclasses set _skillEffectTriggered in StartAction; only the first shoot
					// skill is applied, and an empty list applies none.
					if (_skillEffectTriggered)
					{
						var skillDataList = footballer.footballerData.GetSkillData(SkillData.Type.kShoot);
						if (skillDataList.Count > 0)
						{
							var skillData = skillDataList[0];
							footballer.matchInfo.football.ApplySkillEffect(skillData);
						}
					}
					state = State.kDetachFootball;
					if (footballer.matchInfo != null)
					{
						footballer.matchInfo.OnFootballerActionEvent(this);
					}
					break;
				default:
					break;
			}
		}
	}
}
