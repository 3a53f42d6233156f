/*
 * Moves a kinematic ball along queued projectile paths or pins it to the footballer holding it,
 * and hands it to the physics engine after certain shots end. Update reads footballActions, which
 * AddFootballAction replaces and AttachTo and the currAttachedTo setter clear; _recentPathIdx
 * tracks the running path segment and is reset to -1 whenever the queue is cleared. Trigger hits
 * with goal and out volumes move currentState away from NORMAL and call the registered callbacks;
 * within this class only Start and ResetKickoff set it back to NORMAL. LateUpdate keeps a shadow
 * under the ball, FootballEffectContainer shows skill effects, and the trail renderer is toggled
 * here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Football : MonoBehaviour
{
	/// <summary>
	/// Ball situation; OnTriggerEnter reacts only while NORMAL. In OUT_X_Y, X is the line that was
	/// crossed and Y is PLAYER when the last footballer to touch the ball is a FootballerPlayer,
	/// otherwise OPPONENT.
	/// </summary>
	public enum StateID
	{
		NORMAL,
		PASSING,
		SHOOTING,
		GOAL_PLAYER,
		GOAL_OPPONENT,
		OUT_PLAYER_PLAYER,
		OUT_PLAYER_OPPONENT,
		OUT_OPPONENT_PLAYER,
		OUT_OPPONENT_OPPONENT,
		OUT_SIDE_PLAYER,
		OUT_SIDE_OPPONENT
	}
	/// <summary>
	/// Largest shadow scale; LateUpdate clamps the computed scale to the range 0.01 up to this
	/// value.
	/// </summary>
	public const float kShadow_Scale = 2.8f; // 2.8f

	public StateID currentState;
	
	public ParticleSystem particleSystem;

	private FootballerBase _currAttachedTo;
	/// <summary>
	/// Written by the currAttachedTo setter when the holder changes; LastTouch falls back to it
	/// once the ball is loose.
	/// </summary>
	private FootballerBase _prevAttachedTo;
	private Vector3 _prevDetachPos;
	private Rigidbody _rigidbody;
	private SphereCollider _collider;

	/// <summary>
	/// Processed from index 0 by Update; AddFootballAction clears the list before adding, so it
	/// holds at most one entry that way.
	/// </summary>
	public List<FootballAction> footballActions = new List<FootballAction>();
	public List<ProjectilePathList> listPassProjectilePathList = new List<ProjectilePathList>();
	
	private Vector3 _outPosition;
	private float _moveSpeed;
	private bool _isPause;

	protected Vector3 _initPos = new Vector3(0f,0f,0f);
	protected MatchInfo _matchInfo = null;
	protected Vector3 _velocity = Vector3.zero;
	protected float _radius;

	// for shadow
	protected GameObject _shadow = null;
	protected TrailRenderer _trailRenderer = null;
	public FootballEffectContainer footballEffectContainer = null;
	
	public System.Action onAttachTypeChanged = null;
	
	public delegate void OnGoalAreaCallback(Collider collider);
	public OnGoalAreaCallback onGoalAreaCallback = null;
	
	public delegate void OnOutCallback(Collider collider);
	public OnOutCallback onOutCallback = null;
	
	// set camera target
	CameraFollow _cameraFollow = null;

	[SerializeField]
	int _comboCount;
	[SerializeField]
	int _comboCountDribble;
	
	public int comboCount { get { return _comboCount; } }
	public int comboCountDribble { get { return _comboCountDribble; } set { _comboCountDribble = value; } }

	/// <summary>
	/// Index into the current action's path list; -1 means no segment is running yet, and Update
	/// then starts at 0.
	/// </summary>
	int _recentPathIdx = -1;

	public FootballerBase currAttachedTo {
		get {
			return this._currAttachedTo;
		}
		// Only a change away from a non-null holder records it as the previous holder with its
		// position and drops queued actions; assigning the same holder, or a holder to a loose
		// ball, only sets the field.
		set {
			if (this._currAttachedTo != null && this._currAttachedTo != value) {
				this._prevAttachedTo = this._currAttachedTo;
				this._prevDetachPos = this._prevAttachedTo.transform.position;
				this.ClearFootballAction();
			}
			this._currAttachedTo = value;
		}
	}

	public FootballerBase prevAttachedTo {
		get {
			return this._prevAttachedTo;
		}
	}

	public Vector3 prevDetachPos {
		get {
			return this._prevDetachPos;
		}
	}

	public Vector3 velocity {
		get {
			return this._velocity;
		}
	}

	public float speed {
		get {
			return this._velocity.magnitude;
		}
	}

	public Vector3 targetPosition {
		get {
			// currentAction yields a new FootballActionNone when the queue is empty, so this type
			// test also covers an empty queue, and the ball's own position is returned.
			if (this.currentAction.GetType() == typeof(FootballActionNone) || this.currentAction.projectilePathList == null)
			{
				return this.transform.position;
			}
			return this.currentAction.projectilePathList.endPos;
		}
	}

	public float actionRemainTime {
		get {
			// Same empty-queue rule as targetPosition; zero means nothing is in flight.
			if (this.currentAction.GetType() == typeof(FootballActionNone) || this.currentAction.projectilePathList == null)
			{
				return 0.0f;
			}
			return this.currentAction.projectilePathList.remainTime;
		}
	}

	public FootballAction currentAction {
		get {
			if (this.footballActions.Count > 0)
				return this.footballActions[0];
			// A fresh instance on each call, never stored, so callers compare by type rather than
			// by reference.
			return new FootballActionNone();
		}
	}

	public float radius {
		get {
			// Uses only the x scale of the transform to scale the collider radius.
			return this._radius * this.transform.localScale.x;
		}
	}

	//=======================================================================================

	//=======================================================================================
	void Awake() {
		_rigidbody = GetComponent<Rigidbody>();
		_collider = GetComponent<SphereCollider>();
		_radius = GetComponent<SphereCollider>().radius;

		particleSystem = GetComponent<ParticleSystem>();

		_trailRenderer = GetComponent<TrailRenderer>();

		// The camera is looked up by name once; AttachTo and Detach then point it at the holder or
		// at the ball.
		_cameraFollow = GameObject.Find("Main Camera").GetComponent<CameraFollow>();

		// create shadow
		if (GameObject.Find("Shadows")) {
			_shadow = Instantiate(Resources.Load("UI/Match/Shadow")) as GameObject;
			if (_shadow != null) {
				_shadow.name = "Shadow_" + name;
				_shadow.transform.parent = GameObject.Find("Shadows").transform;
			}
		}
	
	}

	//=======================================================================================
	void Start() {
		_initPos = transform.position;
		currentState = StateID.NORMAL;

		_moveSpeed = 0f;

		particleSystem.Stop();

		_matchInfo = GameObject.FindObjectOfType<MatchInfo>();

		this._velocity = Vector3.zero;
		this._recentPathIdx = -1;
	}

	//=======================================================================================
	void Update() {
		// With time frozen, Time.deltaTime is zero, so the velocity division below would have a
		// zero divisor; the ball holds still instead.
		if (_isPause || Time.timeScale == 0f)
		{
			return;
		}

		// Only a kinematic ball is driven here; once a shot hands it to physics, the Rigidbody
		// moves it.
		if (this._rigidbody.isKinematic == true)
		{
			if (this.currAttachedTo == null)
			{
				//attach 되어 있지 않다면, action list를 실행한다.
				if (this.footballActions.Count > 0)
				{
					// Debug.Break pauses the editor when more than one action is queued; only the
					// first one runs.
					if (this.footballActions.Count > 1)
					{
						Debug.Break();
					}

					FootballAction fAction = this.footballActions[0];

					// The path is built from wherever the ball is on the first frame the action
					// runs, not where it was when queued.
					if (fAction.isStarted == false)
					{
						fAction.StartAction(this.transform.position);
					}

					ProjectilePathList projectilePathList = fAction.projectilePathList;

					if (projectilePathList != null && projectilePathList.list.Count > 0)
					{
						// -1 left by a clear means begin at the first segment.
						if (this._recentPathIdx == -1)
						{
							this._recentPathIdx = 0;
						}

						Vector3 fromPos = this.transform.position;

						ProjectilePath projectilePath = projectilePathList.list[this._recentPathIdx];

						projectilePath.AddTime(Time.deltaTime);

						this.transform.position = projectilePath.GetRecentPosition();

						Vector3 toPos = this.transform.position;

						Vector3 diffPos = toPos - fromPos;

						// Turns the displacement into rotation about x and z so the ball spins in
						// its travel direction; moving 0.1 along +z adds about 5.7 degrees about
						// local x.
						this.transform.Rotate(new Vector3(diffPos.z * Mathf.Rad2Deg, 0.0f, -diffPos.x * Mathf.Rad2Deg), Space.Self);

						// A segment ends when its time equals its duration; the next frame
						// continues with the following segment.
						if (projectilePath.now == projectilePath.duration)
						{
							this._recentPathIdx += 1;
							// After the last segment the list is emptied and the action dropped;
							// if the queue is then empty and the action was a ShootGoal, a
							// ShootOut or a subclass of FootballActionFree (not FootballActionFree
							// itself), the ball turns non-kinematic and keeps _velocity, measured
							// on the previous frame, as its physics velocity.
							if (this._recentPathIdx >= projectilePathList.list.Count)
							{
								this._recentPathIdx = -1;
								projectilePathList.list.Clear();
								this.footballActions.RemoveAt(0);

								if (this.footballActions.Count == 0)
								{
									if (fAction.GetType() == typeof(FootballActionShootGoal) || fAction.GetType() == typeof(FootballActionShootOut) || fAction.GetType().IsSubclassOf(typeof(FootballActionFree)))
									{
										this.GetComponent<Rigidbody>().isKinematic = false;
										this.GetComponent<Rigidbody>().velocity = this._velocity;
									}
								}
							}
						}

						// Per-second velocity from this frame's step, e.g. 0.2 units over 0.02 s
						// gives 10 units/s; GetPredictPos and FootballEffectContainer read it.
						this._velocity = diffPos / Time.deltaTime;
					}
					else
					{
						// An action without segments is dropped so a following one can run.
						this.footballActions.RemoveAt(0);
					}
				}
			}
			else
			{
				// Held ball: snapped to the holder's footballPosition each frame, with velocity
				// and spin derived from the jump.
				Vector3 fromPos = this.transform.position;
				Vector3 recentPos = this.currAttachedTo.footballPosition.transform.position;
				this.transform.position = new Vector3(recentPos.x, recentPos.y, recentPos.z);

				Vector3 diffPos = this.transform.position - fromPos;
				this._velocity = diffPos / Time.fixedDeltaTime;

				this.transform.Rotate(new Vector3(diffPos.z * Mathf.Rad2Deg, 0.0f, -diffPos.x * Mathf.Rad2Deg), Space.Self);
			}
		}
	}

	//=======================================================================================
	void LateUpdate() {
		if (_isPause || Time.timeScale == 0f)
		{
			return;
		}
		// move shadow
		if (_shadow != null) {
			// The shadow shrinks with height above ground: a gap of 10 gives 2.8 × 0.5 = 1.4, a
			// gap of 20 or more hits the 0.01 floor, and below ground it is capped at 2.8.
			float sc = Mathf.Clamp(kShadow_Scale * (1f - (transform.position.y - radius)/20f), 0.01f, kShadow_Scale);
			_shadow.transform.localScale = new Vector3(sc, sc, sc);
			// Kept on the ground plane at y 0.05 directly under the ball.
			_shadow.transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
		}
	}

	//=======================================================================================
	void FixedUpdate() {
	}

	//===========================================================================
	void OnDrawGizmos() {
		if (this.currentAction == null || this.currentAction.projectilePathList == null || this.currentAction.GetType() == typeof(FootballActionNone)) {
			return;
		}
		Gizmos.color = Color.blue;

		foreach (ProjectilePath projectilePath in this.currentAction.projectilePathList.list) {
			// Each path segment is drawn as 100 straight pieces sampled from 0% to 100% of its
			// length.
			for (int i = 0; i < 100; i++) {
				Gizmos.DrawLine(projectilePath.GetPositionAtPercentage(i / 100.0f), projectilePath.GetPositionAtPercentage((i + 1) / 100.0f));
			}
		}
	}

	//=======================================================================================
	public void AttachTo(FootballerBase footballer) {
		// Actions and effects are cleared before the setter runs so the new holder starts with an
		// empty queue; the setter then moves the old holder into _prevAttachedTo for the combo
		// check below.
		_rigidbody.isKinematic = true;
		this.ClearFootballAction();
		this.StopEffect();
		this.ClearSkillEffect();
		this.currAttachedTo = footballer;
		if (_cameraFollow != null) {
			_cameraFollow.target = footballer.gameObject;
		}
		if (this._prevAttachedTo != null) {
			// Consecutive touches by the same footballer type grow the combo; a change of type
			// resets both counters and fires onAttachTypeChanged. With no previous holder, as
			// after ResetOut or ResetKickoff, the counters stay as they are.
			if (this._prevAttachedTo.GetType() == this._currAttachedTo.GetType()) {
				this._comboCount += 1;
			} else {
				this._comboCount = 0;
				this._comboCountDribble = 0;

				if ( this.onAttachTypeChanged != null )
				{
					this.onAttachTypeChanged();
				}
			}
		}
	}

	//=======================================================================================
	public void Detach() {
		// Goes through the setter, so the holder becomes prevAttachedTo and queued actions are
		// cleared; the camera then follows the ball and the trail is turned on.
		this.currAttachedTo = null;
		if (_cameraFollow != null) {
			_cameraFollow.target = this.gameObject;
		}
		StartEffect();
	}

	//=======================================================================================
	public void ApplySkillEffect(SkillData skillData) {
		// One skill effect at a time: the old one is destroyed first, and the trail is hidden
		// while the new effect shows.
		this.ClearSkillEffect();

		if (this.footballEffectContainer != null)
		{
			this.footballEffectContainer.AddEffect(skillData);
		}
		_trailRenderer.enabled = false;
	}

	//=======================================================================================
	public void ClearSkillEffect() {

		if (this.footballEffectContainer != null)
		{
			this.footballEffectContainer.RemoveEffect();
		}

		// Clearing a skill effect brings the trail back; StopEffect turns it off again right
		// after.
		_trailRenderer.enabled = true;
	}
	
	//=======================================================================================
	public Vector3 GetPredictPos(float time) {
		// With no action, extrapolates `time` units along the direction of travel (the velocity is
		// normalized, so speed does not scale it) and passes the result through Util.GetHPosition.
		// Only an exact FootballActionFree with a path returns its landing point; any other action
		// gives the current position.
		if (this.currentAction.GetType() == typeof(FootballActionNone)) {
			return Util.GetHPosition(this.transform.position + this._velocity.normalized * time);
		} else if (this.currentAction.GetType() == typeof(FootballActionFree) && ((FootballActionFree)this.currentAction).projectilePathList != null) {
			return ((FootballActionFree)this.currentAction).projectilePathList.endPos;
		}
		return this.transform.position;
	}

	public int GetProjectPathSections() {
		// Same exact-type test as GetPredictPos; 0 for any other action or a missing path.
		if (this.currentAction.GetType() == typeof(FootballActionFree) && ((FootballActionFree)this.currentAction).projectilePathList != null) {
			return ((FootballActionFree)this.currentAction).projectilePathList.section;
		}
		return 0;
	}

	//=======================================================================================
	void OnTriggerEnter(Collider collider) {
		// Only the first goal or out trigger entered while NORMAL counts; later entries are
		// ignored until the state is set back.
		if (currentState == StateID.NORMAL)
		{
			bool isOut = false;
			if ( collider.name.Contains("GoalArea") )
			{
				// A goal area whose parent is named Net_Player scores for the opponent; any other
				// goal area scores for the player.
				if ( collider.gameObject.transform.parent.name == "Net_Player" )
					this.currentState = StateID.GOAL_OPPONENT;
				else
					this.currentState = StateID.GOAL_PLAYER;
				
				if ( this.footballEffectContainer != null )
				{
					footballEffectContainer.StopEffect();
				}

				if (onGoalAreaCallback != null) {
					onGoalAreaCallback(collider);
				}

			}
			else if( collider.name.Contains("Out_Side") )
			{
				// Crossing the touchline counts unless the holder is taking a throw-in pass.
				if ( (this.currAttachedTo == null) || 
				    ((this.currAttachedTo != null) && (this.currAttachedTo.currAction.GetType() != typeof(FootballerActionPassByThrowIn))) )
				{
					if ( this.LastTouch().GetType() == typeof(FootballerPlayer) )
						this.currentState = StateID.OUT_SIDE_PLAYER;
					else
						this.currentState = StateID.OUT_SIDE_OPPONENT;
					
					isOut = true;
				}
			}
			else if( collider.name.Contains("Out_Player") )
			{
				// The Out_Player and Out_Opponent volumes count only for a loose ball.
				if ( this._currAttachedTo == null )
				{
					if ( this.LastTouch().GetType() == typeof(FootballerPlayer) )
						this.currentState = StateID.OUT_PLAYER_PLAYER;
					else
						this.currentState = StateID.OUT_PLAYER_OPPONENT;
					
					isOut = true;
				}
			}
			else if( collider.name.Contains("Out_Opponent") )
			{
				if ( this._currAttachedTo == null )
				{
					if ( this.LastTouch().GetType() == typeof(FootballerPlayer) )
						this.currentState = StateID.OUT_OPPONENT_PLAYER;
					else
						this.currentState = StateID.OUT_OPPONENT_OPPONENT;
					
					isOut = true;
				}
			}
			
			// Records where the ball went out and stops trail and skill effect before the listener
			// runs.
			if (isOut) {
				_outPosition = transform.position;
				StopEffect();

				if (onOutCallback != null) {
					onOutCallback(collider);
				}
				
			}
		}
	}
	
	//=======================================================================================
	public void ResetOut() {
		// Clears holders and actions and stops the ball, but leaves currentState and position
		// unchanged.
		_currAttachedTo = null;
		_prevAttachedTo = null;
		_rigidbody.isKinematic = true;
		_rigidbody.velocity = new Vector3(0f,0f,0f);
		ClearFootballAction();
	}
	
	//=======================================================================================
	public void ResetKickoff() {
		// Restores NORMAL and the position saved in Start; queued actions are not cleared here.
		currentState = StateID.NORMAL;
		_currAttachedTo = null;
		_prevAttachedTo = null;
		transform.position = _initPos;
		_rigidbody.isKinematic = true;
		_rigidbody.velocity = new Vector3(0f,0f,0f);
	}
	
	//=======================================================================================
	public void StartEffect() {
		_trailRenderer.enabled = true;
	}

	//=======================================================================================
	public void StopEffect() {
		this.ClearSkillEffect();

		_trailRenderer.enabled = false;
	}
	
	//=======================================================================================
	public void SetPause(bool b) {
		_isPause = b;
	}

	//=======================================================================================
	public void AddFootballAction(FootballAction FootballAction) {
		// Replaces rather than appends, so this method leaves exactly one action queued.
		this.ClearFootballAction();
		this.footballActions.Add(FootballAction);
	}

	//=======================================================================================
	public void ClearFootballAction() {
		// The index is reset together with the list so the next action starts at its first
		// segment.
		this._recentPathIdx = -1;
		
		this.footballActions.Clear();
	}
	
	// 마지막 터치 캐릭터 (OUT)
	FootballerBase LastTouch() {
		// The holder if there is one, else the previous holder; when both were cleared, logs an
		// error and returns null.
		if ( this._currAttachedTo != null )
			return this._currAttachedTo;
		if ( this._prevAttachedTo != null )
			return this._prevAttachedTo;
		
		Debug.LogError("Last Touch Should not be null");
		return null;
	}
}
