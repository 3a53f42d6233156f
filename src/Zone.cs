/*
 * Two serializable structs pair a zone, AttackZone for passing and DefendZone for moving, with
 * five flags selecting which positions and shapes it applies to.
 */
using UnityEngine;

[System.Serializable]
public struct AttackZoneForPass
{
    public AttackZone attackZone;
    // 대상 위치
    public bool forAttack;
    public bool forNormal;
    public bool forDefend;
    // 대상 형태
    public bool forCenter;
    public bool forSide;
}

[System.Serializable]
public struct DefendZoneForMove
{
    public DefendZone defendZone;
    // 대상 위치
    public bool forAttack;
    public bool forNormal;
    public bool forDefend;
    // 대상 형태
    public bool forCenter;
    public bool forSide;
}
