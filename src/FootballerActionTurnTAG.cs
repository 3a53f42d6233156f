/*
 * Defines two one-time turning actions that work the same way. Each one starts only when isActive
 * is true and fires an animator trigger: "Turn180", which also writes the side to "Side", or
 * "Turn". Each ends when an animation event with its exact finish name arrives. GetAnimationName
 * maps a side value to the matching 180-degree clip name.
 */
using UnityEngine;

public class FootballerActionTurn180 : FootballerActionOneTime
{
    public FootballerActionTurn180(FootballerBase footballer, int side)
        : base(footballer, side)
    {
    }

    public override void StartAction()
    {
        if (isActive)
        {
            base.StartAction();

            footballer.animator.SetTrigger("Turn180");
            footballer.animator.SetInteger("Side", side);
        }
    }
    public override void OnAnimationEvent(AnimationEvent e)
    {
        if (!isActive) return;
        base.OnAnimationEvent(e);

        string parameter = e.stringParameter;
        // The event string must match exactly, unlike the substring checks in the goalkeeper step
        // action, and all other strings are ignored.
        switch (parameter)
        {
            case "Turning180AniFinish":
                EndAction();
                break;
        }
    }
    public static string GetAnimationName(int side)
    {
        switch(side)
        {
            case -1: return "Turning180Left";
            case 1: return "Turning180Right";
            // Any side other than -1 or 1, for example 0, logs an error and returns null, so the
            // caller gets no clip name.
            default: Debug.LogError("Error Occured!!"); return null;
        }
    }
}

public class FootballerActionTurn45 : FootballerActionOneTime
{
    public FootballerActionTurn45(FootballerBase footballer, int side)
        : base(footballer, side)
    {
    }

    public override void StartAction()
    {
        if (isActive)
        {
            base.StartAction();

            footballer.animator.SetTrigger("Turn");
        }
    }

    public override void OnAnimationEvent(AnimationEvent e)
    {
        if (!isActive) return;
        base.OnAnimationEvent(e);

        string parameter = e.stringParameter;
        // Only the exact "TurnAniFinish" string ends the 45-degree turn.
        switch (parameter)
        {
            case "TurnAniFinish":
                EndAction();
                break;
        }
    }
}
