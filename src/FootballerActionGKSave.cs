/*
 * Plays a goalkeeper's save reaction as a battle action. The constructor stores the dive height,
 * direction and facing; StartAction turns the keeper and sets animator parameters for either a
 * shock clip or a save clip. On the "FootballAttach" event, WIN, LOSE and LOSE_TOTALLY attach the
 * ball to the keeper. WIN and LOSE then release it at once into a new flight toward points on the
 * keeper's own goal and notify the match, while LOSE_TOTALLY only attaches it. "Gk_SaveAniFinish"
 * ends the action.
 */
using UnityEngine;

public class FootballerActionGKSave : FootballerActionBattle
{
	public override bool isSuccess
	{
		get
		{
			// True for WIN, LOSE and LOSE_TOTALLY, the same three results for which the attach
			// event gives the ball to the keeper; WIN_TOTALLY and every other result return false.
			switch (battleResult)
			{
				case BattleData.Result.WIN:
				case BattleData.Result.LOSE:
				case BattleData.Result.LOSE_TOTALLY:
					return true;
				default:
					return false;
			}
		}
	}

	public int heightValue;
	/// <summary>
	/// Selects the left or right centre low save, but StartAction only passes it on when
	/// heightValue and side are both 0.
	/// </summary>
	public bool isLeft;
	public Quaternion rotation;

	public FootballerActionGKSave(FootballerBase footballer, int side, int heightValue, bool isLeft, BattleData.Result battleResult, Quaternion rotation) : base(footballer, side, battleResult)
	{
		this.heightValue = heightValue;
		this.isLeft = isLeft;
		this.rotation = rotation;
	}

	public override void StartAction()
	{
		if (isActive)
		{
			base.StartAction();

			footballer.transform.rotation = rotation;

			if (battleResult == BattleData.Result.WIN_TOTALLY)
			{
				footballer.animator.SetTrigger("GK_Shock");
				// Side is -1 when the ball is on the keeper's left and 1 otherwise.
				footballer.animator.SetInteger("Side", footballer.ObjectOnLeftSide(footballer.matchInfo.football.gameObject) ? -1 : 1);
			}
			else
			{
				footballer.animator.SetBool("Success", battleResult == BattleData.Result.LOSE_TOTALLY);
				// IntValue copies heightValue except for LOSE_TOTALLY at height 3, which is sent
				// as 2: height 3 with LOSE gives 3, with LOSE_TOTALLY gives 2.
				footballer.animator.SetInteger("IntValue", battleResult == BattleData.Result.LOSE_TOTALLY && heightValue == 3 ? 2 : heightValue);
				footballer.animator.SetTrigger("GK_Save");
				if (heightValue == 0 && side == 0)
				{
					footballer.animator.SetBool("IsLeft", isLeft);
				}
			}

			if (footballer.isTriggerSkill)
			{
				footballer.ApplySkillEffect(SkillData.Type.kSave);
			}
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
					if (battleResult == BattleData.Result.WIN || battleResult == BattleData.Result.LOSE || battleResult == BattleData.Result.LOSE_TOTALLY)
					{
						footballer.matchInfo.football.AttachTo(footballer);
						if (battleResult == BattleData.Result.WIN || battleResult == BattleData.Result.LOSE)
						{
							// Attach and release happen in the same event, so for WIN and LOSE the
							// keeper never keeps possession.
							footballer.matchInfo.football.Detach();

							Vector3 toPos;
							float speed;
							var bounceTime = 1;
							if (battleResult == BattleData.Result.LOSE)
							{
								var toGoal = footballer.matchInfo.GetMyGoalPos(footballer);
								// Target is 20 units along the goal object's local z, with a
								// random lateral offset from -30 to 30, converted to world space.
								toPos = toGoal.transform.TransformPoint(new Vector3(Random.Range(-30f, 30f), 0, 20));
								Debug.Log(toGoal.name + " toPos: " + toPos);
								// Integer Random.Range excludes its upper bound, so bounceTime is
								// 1 or 2.
								bounceTime = Random.Range(1, 3);
								speed = 12f;
								footballer.matchInfo.football.AddFootballAction(new FootballActionFree(footballer, toPos, speed, Physics.gravity, bounceTime, 0.66f, footballer.matchInfo.football.radius));
							}
							else
							{
								var toGoal = footballer.matchInfo.GetMyGoal(footballer);
								// A centre save (side 0) always uses direction "2"; other sides
								// pick "0" or "2" at random. For example, side -1 with "0" looks
								// up SaveOutPoint/SaveOutPoint_0_-1.
								var directionStr = side == 0 ? "2" : Random.Range(0, 2) == 0 ? "0" : "2";
								toPos = toGoal.transform.Find("SaveOutPoint/SaveOutPoint_" + directionStr + "_" + side).position;
								speed = 8f;
								footballer.matchInfo.football.AddFootballAction(new FootballActionFreeOut(footballer, toPos, speed, Physics.gravity, bounceTime, 0.66f, footballer.matchInfo.football.radius));
							}
							(Singleton<SoundManager>.Instance as SoundManager).PlaySoundEffect("ballkick");
							// State change and notification happen only in the WIN and LOSE path;
							// LOSE_TOTALLY attaches without notifying the match here.
							state = State.kAttachFootball;
							if (footballer.matchInfo != null)
							{
								footballer.matchInfo.OnFootballerActionEvent(this);
							}
						}
					}
					break;
				case "Gk_SaveAniFinish":
					EndAction();
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Side 0 accepts heights 0 to 2, sides -1 and 1 accept 0, 2 and 3, and any other pair logs an
	/// error and returns null; isLeft matters only for side 0 at height 0.
	/// </summary>
	public static string GetAnimationName(int side, int heightValue, bool isLeft)
	{
		switch (side)
		{
			case -1:
				switch (heightValue)
				{
					case 0:
						return "GK_SaveLowLeft";
					case 2:
						return "GK_SaveLeft";
					case 3:
						return "GK_BlockLeft";
					default:
						Debug.LogError("Error Occured!!");
						return null;
				}
			case 0:
				switch (heightValue)
				{
					case 0:
						return isLeft ? "GK_SaveMidLowLeft" : "GK_SaveMidLowRight";
					case 1:
						return "GK_SaveMid";
					case 2:
						return "GK_JumpCatch";
					default:
						Debug.LogError("Error Occured!!");
						return null;
				}
			case 1:
				switch (heightValue)
				{
					case 0:
						return "GK_SaveLowRight";
					case 2:
						return "GK_SaveRight";
					case 3:
						return "GK_BlockRight";
					default:
						Debug.LogError("Error Occured!!");
						return null;
				}
		}
		Debug.LogError("Error Occured!!");
		return null;
	}
}
