/*
 * Interface for objects exposing readable and writable stamina and skill point values as floats.
 */
using UnityEngine;
using DG.Tweening;

public interface IconMatchinfo
{
    float stamina { get; set; }
    float skillPoint { get; set; }
}
