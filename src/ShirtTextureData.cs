/*
 * Describes one shirt texture: where the number is drawn and at what scale, and the colour sets
 * the shirt can use. Colour sets are looked up by id through a dictionary built lazily from
 * colorDataList, with the first entry as the fallback.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShirtTextureData
{
    // shirt texture id
    public string id;

    // shirt number position and scale
    public List<ShirtNumberData> numberDatas;

    // shirt color datas
    public List<ShirtColorData> colorDataList;

    [System.NonSerialized]
    private Dictionary<int, ShirtColorData> _dictShirtColorData;
    public ShirtColorData GetShirtColorData(int colorId)
    {

        // The dictionary is rebuilt whenever it is missing or empty, so an empty colorDataList
        // rebuilds it on every call; a duplicate shirtColorId makes Add throw.
        if(_dictShirtColorData == null || _dictShirtColorData.Count < 1)
        {
            _dictShirtColorData = new Dictionary<int, ShirtColorData>();
            for(int i=0;i< colorDataList.Count;i++){
                _dictShirtColorData.Add( colorDataList[i].shirtColorId,colorDataList[i] );
            }
        }

        if (_dictShirtColorData.Count > 0)
        {
            if(_dictShirtColorData.ContainsKey(colorId))
            {
                return _dictShirtColorData[colorId];
            }
            else
            {
                // An unknown id falls back to the first listed colour set.
                return colorDataList.Count > 0 ? colorDataList[0] : null;
            }
        }
        else
        {
            return null;
        }
    }
}

[System.Serializable]
public class ShirtNumberData
{
    public Vector2 position;
    public float scale;
}
[System.Serializable]
public class ShirtColorData
{
    public int shirtColorId;
    public List<Color> numberColorList;

    public List<int> conflictColorIdList;
    public int oppoShirtColorId;

    /// <summary>
    /// An index outside the list returns magenta instead of throwing.
    /// </summary>
    public Color GetNumberColor(int index)
    {
        if (index < 0 || index >= numberColorList.Count)
        {
            return Color.magenta;
        }

        return numberColorList[index];
    }

    /// <summary>
    /// Returns a colour id rather than a flag: with conflictColorIdList [3, 5] and oppoShirtColorId
    /// 7, passing 5 returns 7 and passing 2 returns 2.
    /// </summary>
    public int IsColorIdConflict(int colorId)
    {
        if(conflictColorIdList.Contains(colorId))
        {
            return oppoShirtColorId;
        }
        else
        {
            return colorId;
        }
    }
}
