/*
 * Declares a one-time footballer action that inherits all its behavior, adding none.
 */
using UnityEngine;

public class FootballerActionReceive : FootballerActionOneTime
{
    public FootballerActionReceive(FootballerBase footballer, int side) : base(footballer, side) { }
}
