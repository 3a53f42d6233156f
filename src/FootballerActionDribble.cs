/*
 * Plays a dribble animation chosen by the battle result and ends when the animator reports a
 * dribble clip finishing. Wins fire the success clip. Losses and fouls fire the fail clip, with
 * IntValue picking the variant. Each ended action adds one to the football's dribble combo count.
 */
using UnityEngine;

public class FootballerActionDribble : FootballerActionBattle
{
	public FootballerActionDribble(FootballerBase footballer, BattleData.Result battleResult, int side) : base(footballer, side, battleResult){
	}

	public override bool isSuccess {
		get {
			switch (battleResult) {
			case BattleData.Result.WIN:
			case BattleData.Result.WIN_MID:
			case BattleData.Result.WIN_TOTALLY:
				return true;
			}	
			return false;
		}
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();

			switch (battleResult) {
			case BattleData.Result.WIN:
			case BattleData.Result.WIN_MID:
			case BattleData.Result.WIN_TOTALLY:
				footballer.animator.SetTrigger ("Dribble");
				break;
			case BattleData.Result.LOSE:
			case BattleData.Result.LOSE_MID:
				// The integer Random.Range excludes its upper bound, so ordinary losses get fail
				// variant 0 or 1. Variant 2 is left to total losses and fouls.
				footballer.animator.SetInteger ("IntValue", UnityEngine.Random.Range(0,2));
				footballer.animator.SetTrigger ("DribbleFail");
				break;
			case BattleData.Result.LOSE_TOTALLY:
			case BattleData.Result.FOUL:
				footballer.animator.SetInteger ("IntValue",2);
				footballer.animator.SetTrigger ("DribbleFail");
				break;
			default:
				Debug.LogError ("Error Occured!!! " + battleResult);
				break;
			}

			if (footballer.isTriggerSkill) {
				footballer.ApplySkillEffect (SkillData.Type.kDribble);
			}
		}
	}

	public override void EndAction () {
		base.EndAction ();
		footballer.matchInfo.football.comboCountDribble += 1;
	}

	public override void OnAnimationEvent(AnimationEvent e) {
		if (isActive) {
			base.OnAnimationEvent (e);
			var eventName = e.stringParameter;
			// The ball is attached only when someone else holds it, so the current holder is never
			// re-attached.
			if (eventName == "FootballAttach" && footballer.matchInfo.football.currAttachedTo != footballer) {
				footballer.matchInfo.football.AttachTo (footballer);
			} else if (eventName.Contains ("Dribble")) {
				// Only a dribble event that names AniFinish and not AniBegin ends the action, e.g.
				// 'DribbleAniFinish'.
				if (!eventName.Contains ("AniBegin") && eventName.Contains ("AniFinish")) {
					EndAction ();
				}
			}
		}
	}

	/// <summary>
	/// Side -1 maps to the left clip and 1 to the right. Any other side logs an error and returns
	/// an empty name.
	/// </summary>
	public static string GetAnimationName(int side) {
		switch (side) {
		case -1:
			return "DribblePassLeft3";
		case 1:
			return "DribblePassRight3";
		default:
			Debug.LogError ("Error Occur!!!");
			return string.Empty;
		}
	}
}
