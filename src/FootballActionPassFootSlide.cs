/*
 * A follow pass that also carries a battle result, which defaults to NO_RESULT when the caller
 * gives none.
 */
using UnityEngine;
using BattleText;

public class FootballActionPassFootSlide : FootballActionPassFollow
{
	public BattleData.Result battleResult;

	public FootballActionPassFootSlide(FootballerBase fromFootballer, FootballerBase toFootballer, Vector3 toPos, float hSpeed, Vector3 externalForce, int section, float sectionPercent, float groundOffset, BattleData.Result battleResult = BattleData.Result.NO_RESULT) : base(fromFootballer, toFootballer, toPos, hSpeed, externalForce, section, sectionPercent, groundOffset) {
        this.battleResult = battleResult;
    }

}
