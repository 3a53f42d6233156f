/*
 * One-on-one goalkeeper save that fixes side and height to 0, so the base StartAction always plays
 * the centre low save and sets IsLeft; it also records the attacking footballer.
 */
using UnityEngine;

public class FootballerActionGKSave1v1 : FootballerActionGKSave
{
	public FootballerBase targetFootballer;

	public FootballerActionGKSave1v1(FootballerBase footballer, FootballerBase targetFootballer, bool isLeft, BattleData.Result battleResult, Quaternion rotation) : base(footballer, 0, 0, isLeft, battleResult, rotation)
	{
		this.targetFootballer = targetFootballer;
	}

	public static string GetAnimationName(bool isLeft)
	{
		return isLeft ? "GK_SaveMidLowLeft" : "GK_SaveMidLowRight";
	}
}
