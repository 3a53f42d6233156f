using UnityEngine;

/// <summary>
/// Base for footballer actions, moving state from kNotStarted to kStarted in StartAction and to
/// kEnded in EndAction, and reporting each change to matchInfo when one is set. StartAction first
/// resets every listed animator trigger and the IsGK, Success, WalkBack and WallIdle bools, so
/// leftovers from an earlier action cannot fire. It also clears _skillEffectTriggered for
/// subclasses; UpdateAction and OnAnimationEvent are empty hooks for overrides.
/// </summary>
public class FootballerAction {
	public enum State {
		kNotStarted,
		kStarted,
		kEnded,

		/// <summary>
		/// Not set by this class; subclasses may use these values.
		/// </summary>
		kAttachFootball,
		kDetachFootball
	};

	public State state;
	public FootballerBase footballer;
	public bool isActive;
	protected bool _skillEffectTriggered;

	//=======================================================================================
	public FootballerAction(FootballerBase footballer) {
		this.state = State.kNotStarted;
		this.footballer = footballer;
		// New actions start active.
		this.isActive = true;
	}

	//=======================================================================================
	public virtual void StartAction() {
		footballer.animator.ResetTrigger("Reset");
		footballer.animator.ResetTrigger("Pass");
		footballer.animator.ResetTrigger("SlideTackle");
		footballer.animator.ResetTrigger("ReceiveBall");
		footballer.animator.ResetTrigger("Shoot");
		footballer.animator.ResetTrigger("Dribble");
		footballer.animator.ResetTrigger("DribbleFail");
		footballer.animator.ResetTrigger("Header");
		footballer.animator.ResetTrigger("Turn180");
		footballer.animator.ResetTrigger("GK_Save");
		footballer.animator.ResetTrigger("Turn");
		footballer.animator.ResetTrigger("StepTackle");
		footballer.animator.ResetTrigger("GK_Pass");
		footballer.animator.ResetTrigger("SetPiece");
		footballer.animator.ResetTrigger("GK_Shock");
		footballer.animator.ResetTrigger("WallJump");
		footballer.animator.ResetTrigger("Turn");

		footballer.animator.SetBool("IsGK", false);

		footballer.animator.SetBool("Success", false);
		footballer.animator.SetBool("WalkBack", false);
		footballer.animator.SetBool("WallIdle", false);

		this._skillEffectTriggered = false;
		this.state = State.kStarted;

		if (footballer.matchInfo != null)
		{
			footballer.matchInfo.OnFootballerActionEvent(this);
		}
	}

	//=======================================================================================
	public virtual void UpdateAction() {}

	//=======================================================================================
	public virtual void EndAction() {
		this.state = State.kEnded;
		if (footballer.matchInfo != null)
		{
			footballer.matchInfo.OnFootballerActionEvent(this);
		}
	}

	//=======================================================================================
	public virtual void OnAnimationEvent(AnimationEvent e) {}
	
}
