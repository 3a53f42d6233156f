/*
 * Holds the record of one battle: the footballers on the attacking side, those on the defending
 * side, a result that starts as NO_RESULT until something sets it, and a battle type.
 */
using UnityEngine;
using System.Collections.Generic;


	public class BattleData {
		/// <summary>
		/// Draw is 0, the three wins are 1 to 3, the three losses are 4 to 6, a foul is 7, and the
		/// -2 default stays outside all of these.
		/// </summary>
		public enum Result {
			NO_RESULT	= -2,
			FOUL 		= 7,
			LOSE_TOTALLY = 6,
			LOSE_MID     = 5,
			LOSE         = 4,
			DRAW         = 0,
			WIN          = 1,
			WIN_MID      = 2,
			WIN_TOTALLY  = 3
		}
		
		public enum Type {
			NULL = -1,
			NORMAL = 0
		}

		public List<FootballerBase>  attackCharacters;	
		public List<FootballerBase>  defenceCharacters;	
		public Result   result;
		public Type     battleType;
		
		public BattleData() {
			attackCharacters  = new List<FootballerBase> ();
			defenceCharacters = new List<FootballerBase> ();
			result            = Result.NO_RESULT;
		}
	}
