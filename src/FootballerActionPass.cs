/*
 * Plays a pass and sends the ball to a receiving footballer. The constructor settles the pass
 * type: it keeps the caller's type or picks one from the two footballers' types and distance. For
 * long passes it also sets a sideways force. When the animator fires FootballDetach, the ball is
 * released. CalculateToPos then derives a target point and speed cap from the receiver's catch
 * clip and gives the ball a matching flight action. Subclasses fire the animator triggers and
 * decide when the action ends.
 */
using UnityEngine;

public class FootballerActionPass : FootballerActionBattle
{
	/// <summary>
	/// Stays kToRandom when no receiver is given, because the constructor returns before setting
	/// it.
	/// </summary>
	protected Type passType = Type.kToRandom;
	protected Vector3 toPos;
	/// <summary>
	/// While true, UpdateAction turns the passer toward the receiver, or toward the ball when there
	/// is none. The detach event clears it.
	/// </summary>
	protected bool _shouldLookToFootball = true;
	/// <summary>
	/// Sideways push given to every ball flight action. Only the random long-pass branch makes it
	/// nonzero.
	/// </summary>
	protected Vector3 _externalForce;
	public FootballerBase toFootballer;

	public enum Type
	{
		kToRandom = 0,
		kToFoot,
		kToChest,
		kToHead,
		kToGKHand,
		kToGKHandSlide,
		KToFootSlide,
	}

	/// <summary>
	/// Compared squared, so a pass counts as long when the squared distance exceeds 625.
	/// </summary>
	public static float kLONG_PASS_RANGE = 25f;

	public FootballerActionPass(FootballerBase footballer, FootballerBase toFootballer, Vector3 toPos, int side, Type passType, BattleData.Result battleResult, bool lookToTarget = true) : base(footballer, side, battleResult){
		if (footballer == null) {
			Debug.LogError ("Error Occured");
		}
		this.toFootballer = toFootballer;
		this.toPos = toPos;
        _shouldLookToFootball = lookToTarget;

		// CalculateToPos reads toFootballer, so a receiver must be set before FootballDetach
		// fires.
		if (toFootballer == null) {
			return;
		}

		if (passType == Type.kToGKHand || passType == Type.kToGKHandSlide) {
			this.passType = passType;
		} else if (passType == Type.kToRandom) {
			// Footballers of different runtime types get a slide reception with no push. It goes
			// into the hands if the receiver is a goalkeeper, otherwise it is a foot slide.
			if (footballer.GetType () != toFootballer.GetType ()) {
				_externalForce = Vector3.zero;
				if (toFootballer.isGK) {
					this.passType = Type.kToGKHand;
				} else {
					this.passType = Type.KToFootSlide;
				}
			} else if (Vector3.SqrMagnitude (footballer.transform.position - toFootballer.transform.position) > kLONG_PASS_RANGE * kLONG_PASS_RANGE &&
			           footballer.GetType() == toFootballer.GetType()) {
				// Four equally likely outcomes: 0 gives chest, 1 depends on nearby opponents, and
				// 2 or 3 give foot.
				switch (Random.Range(0, 4)) {
				case 0:
					this.passType = Type.kToChest;
					break;
				case 1:
					// When an opponent is within 5 units, a header pass is never answered by
					// another header. A goalkeeper receiver takes the ball at the feet rather than
					// the head.
					if (footballer.matchInfo.GetNearbyOpponentList (footballer, 5.0f).Count > 0) {
						if (GetType () == typeof(FootballerActionPassByHead)) {
							this.passType = Random.Range (0, 2) == 0 ? Type.kToChest : Type.kToFoot;
						} else {
							this.passType = toFootballer.isGK ? Type.kToFoot : Type.kToHead;
						}
					} else {
						this.passType = Random.Range (0, 2) == 0 ? Type.kToChest : Type.kToFoot;
					}
					break;
				default:
					this.passType = Type.kToFoot;
					break;
				}
				// The push is 3 per unit of side, e.g. side -1 gives x = -3.
				_externalForce = new Vector3 (side * 3, 0, 0);
			} else {
				_externalForce = Vector3.zero;
				this.passType = Type.kToFoot;
			}
		} else {
			this.passType = passType;
		}
	}

	public override bool isSuccess {
		get {

			switch(battleResult) {
			case BattleData.Result.WIN:
			case BattleData.Result.WIN_MID:
			case BattleData.Result.WIN_TOTALLY:
				return true;
			}	
			return false;
		}
	}

	public override void StartAction () {
		if (isActive) {
			base.StartAction ();
			footballer.animator.SetBool ("IsGK", false);
			if (footballer.isTriggerSkill) {
				_skillEffectTriggered = footballer.ApplySkillEffect (SkillData.Type.kPass);
			}
		}
	}

	public override void UpdateAction () {
		if (isActive) {
			base.UpdateAction ();
			if (_shouldLookToFootball) {
				var lookToVec = toFootballer == null ? footballer.matchInfo.football.transform.position - footballer.transform.position : toFootballer.transform.position - footballer.transform.position;
				lookToVec.y = 0;

				var slowRotation = Quaternion.LookRotation (lookToVec);
				if (!Util.IsNaN (slowRotation)) {
					// The lerp factor is Time.time times 0.005 and is clamped to 1. At 100 seconds
					// of game time it is 0.5. From 200 seconds on, the turn completes in one
					// frame.
					var temp2 = Quaternion.Lerp (footballer.transform.rotation, slowRotation, Time.time * 0.005f);
					footballer.transform.rotation = temp2;
				}
			}
		}
	}

	public override void OnAnimationEvent(AnimationEvent e) {
		if (isActive) {
            switch (e.stringParameter)
            {
                case "FootballAttach":
                    footballer.matchInfo.football.AttachTo(footballer);
                    break;
                case "FootballDetach":
                    // The kick sound is skipped while layer 0 plays the goalkeeper roll or throw
                    // state.
                    if(
                        footballer.animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("GK_Pass.GK_RollBall") &&
                        footballer.animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("GK_Pass.GK_Throw")
                        ) { 
                        SoundManager.Instance.PlaySoundEffect("ballkick");
                    }
				// Releasing the ball before CalculateToPos means the flight is computed from the
				// ball's release position.
				_shouldLookToFootball = false;
				footballer.matchInfo.football.Detach ();
				CalculateToPos ();
				// A triggered pass skill passes the footballer's first kPass skill to the ball. An
				// empty list applies nothing.
				if(_skillEffectTriggered){
					var skillList = footballer.footballerData.GetSkillData (SkillData.Type.kPass);
					if(skillList.Count > 0){
						var data = skillList[0];
						footballer.matchInfo.football.ApplySkillEffect (data);
					}
				}

                // The match is notified only after the ball flight action has been added.
                state = State.kDetachFootball;
                if(footballer.matchInfo != null) {
                    footballer.matchInfo.OnFootballerActionEvent(this);
                }
                break;
            case "HeaderAniBegin":
            case "GK_ThrowAniBegin":
            case "GK_ThrowInAniBegin":
            case "GK_RollBallAniBegin":
                break;
            case "HeaderAniFinish":
			case "GK_ThrowAniFinish":
			case "GK_ThrowInAniFinish":
			case "GK_RollBallAniFinish":
				break;
			}
		}
	}

	/// <summary>
	/// Retargets the pass. It clears the ball's flight actions and zeroes toPos so the target is
	/// recomputed for the new receiver, then launches a new flight.
	/// </summary>
	public void ResetToFootballer(FootballerBase newTargetFootballer){
		footballer.matchInfo.football.ClearFootballAction ();
		toFootballer = newTargetFootballer;
		toPos = Vector3.zero;
		CalculateToPos ();
	}

    /// <summary>
    /// Looks up the receiver's catch clip for the pass type and reads the time and local ball
    /// position of its event. From these it derives a speed cap and target, then adds one ball
    /// flight action.
    /// </summary>
    private void CalculateToPos() {
        int side = 0;
        bool xsideFlag = true;
		var distance = Vector3.SqrMagnitude (footballer.matchInfo.football.transform.position - toFootballer.transform.position);
		// The base cap is 16 when the ball is over 20 units from the receiver, otherwise 14. The
		// distance here is squared.
		var passSpeedCap = distance > 20 * 20 ? 16f : 14f;
        FootballerAnimationInfo.FootballerAnimationEvent foot = null;

        switch (passType)
        {
            case Type.KToFootSlide:
                // Foot slides pick the receive side at random. Hand slides below pick it from
                // where the ball lies relative to the goalkeeper.
                xsideFlag = Random.Range(0, 2) == 0;
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionRecieveSlide.GetAnimationName(xsideFlag)).GetEvent("FootballAttach");
                break;
            case Type.kToChest:
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionReceiveChest.GetAnimationName()).GetEvent("FootballAttach");
                break;
            case Type.kToHead:
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionPassByHead.GetAnimationName()).GetEvent("FootballDetach");
                break;
            case Type.kToGKHand:
                side = Random.Range(1, 3);
                xsideFlag = Random.Range(0, 2) == 0;
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(0, side, xsideFlag)).GetEvent("FootballAttach");
                break;
            case Type.kToGKHandSlide:
                var radiusOffset = toFootballer.transform.InverseTransformPoint(footballer.matchInfo.football.transform.position);
                xsideFlag = radiusOffset.x < 0;
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(0, 0, xsideFlag)).GetEvent("FootballAttach");
                break;
            default:
                xsideFlag = toFootballer.transform.InverseTransformPoint (footballer.matchInfo.football.transform.position).x > 0;
                foot = footballer.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionReceiveFoot.GetAnimationName(xsideFlag)).GetEvent("FootballAttach");
                break;
        }
        if (foot != null)
        {
            // Lowers the cap so the ball reaches the event position no sooner than the clip's
            // event time. For example, 12 units over 1 second gives 12, which replaces a cap of
            // 14.
            passSpeedCap = Mathf.Min(Vector3.Distance(footballer.matchInfo.football.transform.position, toFootballer.transform.TransformPoint(foot.footballPosition)) / foot.time, passSpeedCap);
        }
        // A header aimed within 5 units of the receiver flies at a quarter of the cap.
        if (GetType() == typeof(FootballerActionPassByHead) &&
            Vector3.SqrMagnitude(footballer.matchInfo.football.targetPosition - toFootballer.transform.position) < 1.0f * 1.0f * 5 * 5) {
            passSpeedCap /= 4;
        }

		// distance is squared, so this tests for a flight longer than 5 seconds at the cap. The
		// cap then becomes a quarter of the distance.
		if (distance / (passSpeedCap * passSpeedCap) > 25) {
			passSpeedCap = Mathf.Sqrt (distance) / 4;
			Debug.Break ();
		}

        // A zero toPos means no target was given, and each branch then fills one in. The chest,
        // hand, foot-slide and head branches set the height from the event's ball position.
        if (passType == Type.kToFoot) {
            if (toPos == new Vector3()) {
                // The receiver is turned toward the ball only to convert the event position to
                // world space. Its rotation is then restored, so no visible turn remains.
                var temp = toFootballer.transform.rotation;
                toFootballer.transform.LookAt(Util.GetHPosition(footballer.matchInfo.football.transform.position));
                toPos = toFootballer.transform.TransformPoint(foot.footballPosition);
                toFootballer.transform.rotation = temp;
            }
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassFollow(footballer, toFootballer, toPos, passSpeedCap, _externalForce, 2, 0.66f, footballer.matchInfo.football.radius));
        }
		else if (passType == Type.kToChest) {
			if(toPos == new Vector3()) {
				// With no target given, the point lies at the event's H reach from the receiver,
				// toward the ball, plus 0.1 seconds of the receiver's agent velocity. For example,
				// a velocity of (2,0,0) adds 0.2 on x.
				toPos = toFootballer.transform.position + (footballer.matchInfo.football.transform.position - toFootballer.transform.position).normalized * Util.GetHPosition(foot.footballPosition).magnitude + toFootballer.agent.velocity * 0.1f;
			}
			toPos.y = foot.footballPosition.y;
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassChest(footballer, toFootballer, toPos, passSpeedCap, _externalForce, 1, 1f, footballer.matchInfo.football.radius));
		}
		else if (passType == Type.kToGKHand) {
			if(toPos == new Vector3()) {
				toPos = toFootballer.transform.position + (footballer.matchInfo.football.transform.position - toFootballer.transform.position).normalized * Util.GetHPosition(foot.footballPosition).magnitude + toFootballer.agent.velocity * 0.1f;
			}
			toPos.y = foot.footballPosition.y;
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassGKHand(footballer, toFootballer, battleResult, side, xsideFlag, toPos, passSpeedCap, _externalForce, 1, 1f, footballer.matchInfo.football.radius));
		}
		else if (passType == Type.kToGKHandSlide) {
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassGKHandSlide(footballer, toFootballer, battleResult, xsideFlag, toPos, passSpeedCap, _externalForce, 1, 1f, footballer.matchInfo.football.radius));
		}
		else if (passType == Type.KToFootSlide) {
            if (toPos == new Vector3()) {
				// Foot slides first shift the point one unit to the receiver's local left or
				// right, chosen at random.
				toPos = toFootballer.transform.TransformPoint (Random.Range(0, 2) == 0?new Vector3(1, 0, 0):new Vector3(-1, 0, 0)) + (footballer.matchInfo.football.transform.position - toFootballer.transform.position).normalized * Util.GetHPosition(foot.footballPosition).magnitude + toFootballer.agent.velocity * 0.1f;
			}
			toPos.y = foot.footballPosition.y;
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassFootSlide(footballer, toFootballer, toPos, passSpeedCap, _externalForce, 2, 0.66f, footballer.matchInfo.football.radius, battleResult));
		}
		else {
			// With a receiver set, only kToHead reaches this branch.
			if(toPos == new Vector3()) {
				toPos = toFootballer.transform.position + (footballer.matchInfo.football.transform.position - toFootballer.transform.position).normalized * Util.GetHPosition(foot.footballPosition).magnitude + toFootballer.agent.velocity * 0.1f;
			}

			toPos.y = foot.footballPosition.y;
            footballer.matchInfo.football.AddFootballAction(new FootballActionPassHead(footballer, toFootballer, toPos, passSpeedCap, _externalForce, 1, 1f, footballer.matchInfo.football.radius));
		}
    }
}
