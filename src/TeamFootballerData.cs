/*
 * Places one footballer, identified by instance id, at a 2D position in a team formation, and
 * resolves that id to full footballer data on demand. GetStrategyPosition sorts the coordinates
 * into a column and a row, and the chemistry properties read through to the resolved footballer.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TeamFootballerData
{
    public int footabllerInstanceID;
    public Vector2 position;
    public bool isGKPos = false;

    /// <summary>
    /// The integer coordinates are stored as a Vector2.
    /// </summary>
    public TeamFootballerData(int footabllerInstanceID, int x, int y)
    {
        this.footabllerInstanceID = footabllerInstanceID;
        this.position = new Vector2(x, y);
    }

    public FootballerData footballerData
    {
        get
        {
            // Looks in the user's own footballers first. If the id is not there, it uses the match
            // friend's footballer only when that footballer's instanceID equals this id, and
            // otherwise returns null. The lookup runs again on every access.
            FootballerData _fdata = Singleton<GameData>.Instance.userData.GetFootballerData(footabllerInstanceID);
            if (_fdata == null)
            {
                if (Singleton<GameData>.Instance.matchFriendFootballerData != null)
                {
                    if (Singleton<GameData>.Instance.matchFriendFootballerData.instanceID == footabllerInstanceID)
                    {
                        _fdata = Singleton<GameData>.Instance.matchFriendFootballerData;
                    }
                }
            }
            return _fdata;
        }
    }

    /// <summary>
    /// 마치화면 공격과 방어 포지션을 위한 데이터
    /// </summary>
    public Vector2 GetStrategyPosition()
    {
        Vector2 atkDeffPos = Vector2.zero;

        // Column: x ≥ 80 gives 1, x ≤ -80 gives -1, and anything in between gives 0.
        atkDeffPos.x = position.x >= 80 ? 1 : position.x <= -80 ? -1 : 0;

        // Row from y: ≤ -140 gives 0, ≤ -20 gives 1, ≤ 100 gives 2, and anything above gives 3.
        // For example, position (100, 50) gives (1, 2).
        atkDeffPos.y =
          position.y <= -140 ? 0 :
          position.y <= -20 ? 1 :
          position.y <= 100 ? 2
          : 3;

        return atkDeffPos;
    }

	/// <summary>
	/// Both chemistry properties resolve footballerData on every read and dereference it, so they
	/// need that lookup to succeed.
	/// </summary>
	public List<ChemistryData> normalChemistryData {
		get 
		{
            return this.footballerData.listChemistry;
		}
	}

    public List<int> normalChemistryDataId
    {
        get
        {
            return footballerData.listChemistryId;
        }
    }

}
