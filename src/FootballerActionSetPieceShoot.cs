/*
 * Set-piece shot built on the regular shot. StartAction has no isActive check here; it turns the
 * kicker toward the ball and fires SetPiece. On "FootballDetach" the ball is attached to the
 * kicker just before the base shot logic releases it and launches the flight. Events containing
 * SetPiece and AniFinish end the action.
 */
using UnityEngine;

public class FootballerActionSetPieceShoot : FootballerActionShoot
{
	public FootballerActionSetPieceShoot(FootballerBase footballer, FootballerBase oppoGK, Vector3 toPos, int side, BattleData.Result battleResult, int saveSide, int saveHeightValue, bool saveIsLeft, bool needSave = true) : base(footballer, oppoGK, toPos, side, battleResult, saveSide, saveHeightValue, saveIsLeft, needSave)
	{
	}

	public override void StartAction()
	{
		base.StartAction();

		footballer.transform.LookAt(footballer.matchInfo.football.transform);
		footballer.animator.SetTrigger("SetPiece");
		// This second LookAt replaces the rotation set by the first one.
		footballer.transform.LookAt(Util.GetHPosition(footballer.matchInfo.football.transform.position));
	}

	public override void UpdateAction()
	{
		base.UpdateAction();
	}

	public override void OnAnimationEvent(AnimationEvent e)
	{
		switch (e.stringParameter)
		{
			// Only this event reaches the base handler, so the base "FootballAttach" handling
			// never runs for set pieces.
			case "FootballDetach":
				footballer.matchInfo.football.AttachTo(footballer);
				base.OnAnimationEvent(e);
				break;
			default:
				if (e.stringParameter.Contains("SetPiece"))
				{
					if (e.stringParameter.Contains("AniBegin"))
					{
					}
					else if (e.stringParameter.Contains("AniFinish"))
					{
						EndAction();
					}
				}
				break;
		}
	}

	public static string GetAnimationName(bool isLeft)
	{
		return isLeft ? "SetpieceLeft" : "SetpieceRight";
	}
}
