/*
 * Runs a one-time goalkeeper step animation. Starting it sets the animator's Speed to 1 and IsGK
 * to true. The action ends when an animation event reports that the step has finished. Both
 * overrides do nothing while isActive is false.
 */
using UnityEngine;

public class FootballerActionGKStepMove : FootballerActionOneTime
{
    public static Vector3 kOffset = new Vector3(0f, 0f, 0.8f);

    public FootballerActionGKStepMove(FootballerBase footballer, int side)
        : base(footballer, side)
    {
    }

    public override void StartAction()
    {
        if (isActive)
        {
            base.StartAction();

            footballer.animator.SetFloat("Speed", 1f);
            footballer.animator.SetBool("IsGK", true);
        }
    }
    public override void OnAnimationEvent (AnimationEvent e)
    {
        if (!isActive) return;
        base.OnAnimationEvent(e);

        string parameter = e.stringParameter;
        // Matching is by substring, so any event name containing both "GK_StepMove" and
        // "AniFinish" ends the action. "AniBegin" events are accepted but change nothing.
        if (parameter.Contains("GK_StepMove"))
        {
            if (parameter.Contains("AniBegin")) {
            } else if (parameter.Contains("AniFinish")) {
                EndAction();
            }
        }
    }
}
