/*
 * Copies the integer "success_level" and "breakthrought" values of a JSON node into two public
 * fields.
 */
using UnityEngine;
using SimpleJSON;

public class LevelupBreakThroughData
{
	#region - Value -
	public int successLevel;
	public int breakThrough;
	#endregion


    public LevelupBreakThroughData(JSONNode jsonNode)
    {
		successLevel = jsonNode["success_level"].AsInt;
		breakThrough = jsonNode["breakthrought"].AsInt;
    }
}
