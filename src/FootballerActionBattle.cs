/*
 * One-time action that carries a battle result; isSuccess is always true here but can be
 * overridden.
 */
using UnityEngine;
using BattleText;

public class FootballerActionBattle : FootballerActionOneTime
{
	public BattleData.Result battleResult;

	public FootballerActionBattle(FootballerBase footballer, int side, BattleData.Result battleResult) : base(footballer, side) {
		this.battleResult = battleResult;
	}
	
	public virtual bool isSuccess {
		get {
			return true;
		}
	}
	
}
