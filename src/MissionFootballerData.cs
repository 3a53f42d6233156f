/*
 * Pairs a footballer with its formation coordinates and buckets those coordinates into a coarse
 * column and line.
 */
using UnityEngine;

public class MissionFootballerData
{
    #region - Value -
    public FootballerData footballerData = null;
    public Vector2 position;
    #endregion


    public MissionFootballerData(FootballerData footballerData, int x, int y)
    {
        this.footballerData = footballerData;
        this.position = new Vector2(x, y);
    }

    #region - Function -
    /// <summary>
    /// Example: (90, -50) gives (1, 1). An x of exactly ±80 already counts as a side.
    /// </summary>
    public Vector2 GetStrategyPosition()
    {
        Vector2 localPosition = Vector2.zero;

        //-1 = Left | 0 = Center | 1 = Right
        localPosition.x = position.x >= 80 ? 1 : position.x <= -80 ? -1 : 0;

        //0 = DF | 1 = MF | 2 = AMF | 3 = FW
        localPosition.y = position.y <= -140 ? 0 : position.y <= -20 ? 1 : position.y <= 100 ? 2 : 3;

        return localPosition;
    }
    #endregion
}
