/*
 * Maps a footballer to a debug color: blue only for the exact FootballerPlayer type, otherwise
 * red.
 */
using UnityEngine;

public class DebugUtil
{
    public static Color GetColor(FootballerBase character)
    {
        if (character.GetType() == typeof(FootballerPlayer))
        {
            return Color.blue;
        }
        else
        {
            return Color.red;
        }
    }
}
