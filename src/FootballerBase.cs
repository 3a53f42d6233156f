/*
 * Drives one footballer in a match scene. Each frame it runs the front of a queue of actions, and
 * when that queue is empty it picks new actions or NavMesh moves from the match state, who has the
 * ball and whether its side is attacking. Marking links between defenders and opponents, the
 * shared matchInfo.intercepter slot, pass-target previews and Formula duel results tie the
 * footballers together through the shared MatchInfo. Stamina drains every frame, and chemistry
 * effects adjust the stat properties. Awake must find the fixed rig hierarchy before the
 * footballerData setter rebuilds hair, skin, shirt, gloves and equipment from the loaded asset
 * bundle.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using PELNEREN;

/// <summary>
/// Shared by both sides. Teammates and opponents are told apart by comparing runtime types, so an
/// intercepter of the same GetType() as this footballer counts as a teammate. FootballerPlayer-only
/// rules (exhaustion scaling, skill lock, skill count, call for shoot) key off the exact type.
/// </summary>
public class FootballerBase : MonoBehaviour 
{
	/// <summary>
	/// Coarse formation slot; ConvertAbtractPosistion maps a local field position onto these ten
	/// values.
	/// </summary>
	public enum AbstractPosition
	{
		CF = 0,
		LW = 1,
		RW = 2,
		AM = 3,
		DM = 4,
		LM = 5,
		RM = 6,
		LB = 7,
		CB = 8,
		RB = 9,
	}
	
	/// <summary>
	/// Upper bound for the shadow's uniform scale in LateUpdate; the shadow shrinks from this value
	/// as the body rises.
	/// </summary>
	public const float kShadow_Scale = 5f;
	/// <summary>
	/// Seconds an after-effect object lives. _skillAfterTimer starts equal to this value, so the
	/// timer stays idle until StartSkillEffect resets it to zero.
	/// </summary>
	public const float kSkillAfterEffectDuration = 10f;
	
	public AbstractPosition abstractPosition;
	/// <summary>
	/// Set in Awake when the checkpoint's name contains GK. It selects the goalkeeper branch of
	/// Decision, the gk_ shirt prefix and gloves in UpdateModel, and the 500 penalty in
	/// UpdatePositionValue.
	/// </summary>
	public bool isGK;
	/// <summary>
	/// Hidden marker sphere made in Awake. Decision moves it to wherever the agent is sent, actions
	/// use it as a look-at target, and the gizmos draw arrows to it.
	/// </summary>
	public GameObject moveTarget;
	/// <summary>
	/// Formation spot this footballer returns to; Awake stores a back-reference to this footballer
	/// in it.
	/// </summary>
	public PositionPoint positionCheckPoint;
	/// <summary>
	/// Action queue: element 0 is the running action (see currAction). Update removes it once it
	/// reports kEnded, and the next queued action starts on a later frame, or in the same frame
	/// through Decision when the queue is left empty.
	/// </summary>
	public List<FootballerAction> footballerActions = new List<FootballerAction>();
	public Vector2 strategyPosition = Vector2.zero;
	public GameObject skillEffectReady;
	public GameObject skillEffectAfter;
	/// <summary>
	/// Hip joint whose world position GetFootballHDistance measures against the ball.
	/// </summary>
	public GameObject footballPosition;
	public Vector3 footballPositionIdlePositionOffset;
	
	public float positionValue;			// (sum distance of all attack player) - (GK to gate distance)
	public float markedByValue;
	
	public MatchInfo matchInfo;
	public BattleData.Result battleResult;
	public Animator animator;
	public NavMeshAgent agent;
	public float afterDribbleTime;		// Why do we need this value : 持球後搶球, 對手傳球要有個最短延誤後才會真的傳出去
	/// <summary>
	/// Two-way marking link. Whenever Decision sets a defender's marking it also sets the
	/// opponent's markedBy, and it clears both ends together when the link ends.
	/// </summary>
	public FootballerBase marking;
	/// <summary>
	/// Reverse end of marking; several Decision branches test it for null to see whether an
	/// opponent is already covered.
	/// </summary>
	public FootballerBase markedBy;
	/// <summary>
	/// When non-null, Decision's first NORMAL-state branch ignores everything else. It steers this
	/// footballer to meet the ball on the segment at recieveBallProjectileIdx and sets the list
	/// back to null once a receive action is queued.
	/// </summary>
	public ProjectilePathList recieveBallProjectileList;
	public int recieveBallProjectileIdx;
	/// <summary>
	/// Chooses which receive or header animation Decision uses, and so the attach time and ball
	/// offset that decide where and when to stand.
	/// </summary>
	public FootballerActionPass.Type recieveBallPassType;
	/// <summary>
	/// While true, Update skips the per-frame stamina drain.
	/// </summary>
	public bool pauseStamina;
	
	private float _skillAfterTimer = kSkillAfterEffectDuration;
	
	/// <summary>
	/// Backing store for stamina. The stamina setter clamps at zero, while AddHalfTimeStamina
	/// writes this field directly.
	/// </summary>
	protected float _stamina;
	public int skinID = 1;
	public int shirtNumber = 10;
	public int shirtID = 1;
	protected int _shirtColorID = 1;
	public int hairID = 1;
	/// <summary>
	/// Applied effects without duplicates, in the order added; RemoveChemistryEffect undoes bonuses
	/// only for effects found here.
	/// </summary>
	protected List<ChemistryData.ChemistryEffectData> _listChemistryEffect = new List<ChemistryData.ChemistryEffectData> ();
	/// <summary>
	/// The same effects grouped by id. Gameplay checks test for the presence of an id key, so an id
	/// stays active until its last effect is removed.
	/// </summary>
	protected Dictionary<int, List<ChemistryData.ChemistryEffectData>> _dictChemistryEffect = new Dictionary<int, List<ChemistryData.ChemistryEffectData>> ();
	
	private FootballerHeadLookAt _headLookAt;
	public int aggressive;
	public int comboDribbleCount;
	/// <summary>
	/// Integer bonuses added to the base totals in the total* properties. AddChemistryEffect raises
	/// them for ids 4, 12 and 16, and RemoveChemistryEffect lowers them again.
	/// </summary>
	public int staminaChem;
	public int powerChem;
	public int shootingChem;
	public int dribblingChem;
	public int passingChem;
	public int blockingChem;
	public int speedChem;
	public int gkSavingChem;
	public int gkPKSavingChem;
	public int gkResponeChem;
	public int gkPassChem;
	
	/// <summary>
	/// Cap for chemEffect11Count: the sum of the rounded values of the applied id 11 effects.
	/// </summary>
	protected int _chemEffect11Max;
	/// <summary>
	/// Percentage points taken off every base stat in the total* properties, unless fever mode and
	/// an id 8 effect are both present.
	/// </summary>
	protected int _chemEffect11Count;
	
	protected FootballerData _footballerData;
	
	//For Pause purpose
	private bool _isPause;
	/// <summary>
	/// Agent velocity recorded when SetPause(true) stops the agent.
	/// </summary>
	private Vector3 _agentVelocity;
	
	/// <summary>
	/// Attachment transforms inside the rig, found by fixed paths in Awake; SetEquipment parents
	/// equipment pieces to them by child name.
	/// </summary>
	protected Transform _shadowContainer;
	protected Transform _hairContainer;
	protected Transform _chestContainer;
	protected Transform _LeftHandContainer;
	protected Transform _RightHandContainer;
	protected Transform _hipContainer;
	protected Transform _LeftFeetContainer;
	protected Transform _RightFeetContainer;
	
	/// <summary>
	/// Model parts under model1 whose renderers receive cubemap, skin, shirt and glove textures;
	/// _face and _hair may stay null.
	/// </summary>
	protected GameObject _main;
	protected GameObject _face;
	protected GameObject _leftEar;
	protected GameObject _rightEar;
	protected GameObject _body;
	protected GameObject _leftHand;
	protected GameObject _rightHand;
	protected GameObject _leftGrove;
	protected GameObject _rightGrove;
	protected GameObject _leftFoot;
	protected GameObject _rightFoot;
	protected GameObject _hair;
	public List<ShirtNumberData> shirtNumberDatas;
	public ShirtColorData shirtColorData;
	
	/// <summary>
	/// Ground shadow made once by UpdateModel when a Shadows object exists, then placed and scaled
	/// in LateUpdate.
	/// </summary>
	protected GameObject _shadow;
	/// <summary>
	/// isFeverMode reports this object's active state; AddSyncShieldEffect shows it and
	/// RemoveSyncShieldEffect hides it.
	/// </summary>
	protected GameObject _syncShield;
	
	/// <summary>
	/// Spawned equipment pieces and their animators, kept so SetEquipment can destroy the previous
	/// set and Update can feed moveSpeed to the animators.
	/// </summary>
	protected List<GameObject> _equipmentGameObject = new List<GameObject>();
	protected List<Animator> _equipmentAnimatorList = new List<Animator>();
	
	public FootballerUI footballerUI;
	
	/// <summary>
	/// ApplySkillEffect clears this when the footballer's own sync bar is not in fever mode, and
	/// Start resets it.
	/// </summary>
	public bool isTriggerSkill;
	
	/// <summary>
	/// Recomputed every frame in Update while this footballer holds the ball, and read by Decision;
	/// null when FindPassTarget finds nobody.
	/// </summary>
	private FootballerBase passTarget = null;
	//控制是否使用飛行路徑
	private ProjectilePathList passProjectilePathList = null;
	
	/// <summary>
	/// Editor-only debug drawing. While moveTarget is more than 0.1 away it draws a red arrow to
	/// moveTarget, a green one to the checkpoint, a magenta one to the marked opponent and a white
	/// one from the marker. The ball holder also draws its previewed pass arcs in yellow.
	/// </summary>
	void OnDrawGizmos()
	{
		if(moveTarget != null)
		{
			if(Vector3.Distance(moveTarget.transform.position, this.transform.position) > 0.1f)
			{
				Gizmos.color = Color.red;
				DrawArrow.ForGizmo(
					this.transform.position,
					moveTarget.transform.position - this.transform.position,
					0.25f,
					20f
				);
				
				if(positionCheckPoint != null)
				{
					Gizmos.color = Color.green;
					DrawArrow.ForGizmo(
						this.transform.position,
						positionCheckPoint.transform.position - this.transform.position,
						0.25f,
						20f
					);
				}
				
				if(marking != null)
				{
					Gizmos.color = Color.magenta;
					DrawArrow.ForGizmo(
						this.transform.position,
						marking.transform.position - this.transform.position,
						2f,
						20f
					);
				}
				
				if(markedBy != null)
				{
					Gizmos.color = Color.white;
					DrawArrow.ForGizmo(
						markedBy.transform.position,
						this.transform.position - markedBy.transform.position,
						2f,
						20f
					);
				}

				if(positionValue >= 0f)
				{
					Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
				}
				else
				{
					Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
				}
			}
		}

		if(matchInfo != null)
		{
			if(this == matchInfo.football.currAttachedTo)
			{
				if(passProjectilePathList != null)
				{
				    Gizmos.color = Color.yellow;
					foreach(ProjectilePath projectilePath in passProjectilePathList.list)
					{
						// Each arc is drawn as 100 straight segments between the sample points at
						// i/100 and (i+1)/100 of the path.
						for(int i = 0; i < 100; ++i)
            			    Gizmos.DrawLine(projectilePath.GetPositionAtPercentage(i / 100f), projectilePath.GetPositionAtPercentage((i + 1) / 100f));
					}
				}
			}
		}

	}
	
	/// <summary>
	/// Without a MatchInfo object the footballer gets no matchInfo, and Update and LateUpdate then
	/// return at once, so the model can be shown outside a match. The child lookups below use fixed
	/// names; apart from the head and face checks, a missing node throws here.
	/// </summary>
	protected virtual void Awake()
	{
		if(GameObject.Find("MatchInfo"))
		{
			this.matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();

			if (this.positionCheckPoint != null) {
				// Goalkeeper status comes only from the checkpoint's name; a null checkpoint
				// leaves isGK as serialized.
				if (this.positionCheckPoint.name.Contains("GK")) {
					this.isGK = true;
				} else {
					this.isGK = false;
				}
			}

			if(GameObject.Find("Scene") != null)
			{
				// The marker sphere loses its collider so it plays no part in physics, is hidden,
				// and is named after this footballer. It exists only when both MatchInfo and Scene
				// are present.
				this.moveTarget = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				
				Destroy(this.moveTarget.GetComponent<Collider>());
				this.moveTarget.name = "MoveTarget_" + this.name;
				this.moveTarget.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
				this.moveTarget.GetComponent<Renderer>().enabled = false;
				this.moveTarget.transform.parent = GameObject.Find("Scene").transform;
			}
		}

	    this.animator = GetComponent<Animator>();
		this.agent = GetComponent<NavMeshAgent>();

		this._main = this.transform.Find("main").gameObject;
		this._shadowContainer = this._main.transform.Find("ShadowContainer");
		// The head node is optional. Without it there is no hair container and no
		// FootballerHeadLookAt, so UpdateModel loads no hair and the headLook setter does nothing.
		if (this._main.transform.Find("upperbody").Find("chest").Find("head") != null) { 
			this._hairContainer = this._main.transform.Find("upperbody").Find("chest").Find("head").Find("HairContainer");
			this._headLookAt = this._hairContainer.parent.GetComponent<FootballerHeadLookAt>();
		}
		this._chestContainer = this._main.transform.Find("upperbody").Find("chest").Find("ChestContainer");
		this._LeftHandContainer = this._main.transform.Find("upperbody").Find("chest").Find("LH_up").Find("LH_fore").Find("LH_hand").Find("LHandContainer");
		this._RightHandContainer = this._main.transform.Find("upperbody").Find("chest").Find("RH_up").Find("RH_fore").Find("RH_hand").Find("RHandContainer");
		this._hipContainer = this._main.transform.Find("lowerbody").Find("hip").Find("HipContainer");
		this._LeftFeetContainer = this._main.transform.Find("lowerbody").Find("hip").Find("LF_up").Find("LF_low").Find("LF_ankle").Find("LFeetContainer");
		this._RightFeetContainer = this._main.transform.Find("lowerbody").Find("hip").Find("RF_up").Find("RF_low").Find("RF_ankle").Find("RFeetContainer");
		this.footballPosition = this._main.transform.Find("lowerbody").Find("hip").Find("joint5").gameObject;
		
		this._body = this.transform.Find("model1").Find("body").gameObject;
		// The face falls back to a head node and may stay null, which SetCubemap and
		// SetSkinTexture check for.
		if (this.transform.Find("model1").Find("face") != null) {
			this._face = this.transform.Find("model1").Find("face").gameObject;
		} else if (this.transform.Find("model1").Find("head") != null) {
			this._face = this.transform.Find("model1").Find("head").gameObject;
		}
		this._leftEar = this.transform.Find("model1").Find("L_ear").gameObject;
		this._rightEar = this.transform.Find("model1").Find("R_ear").gameObject;
		this._leftHand = this.transform.Find("model1").Find("LH").gameObject;
		this._rightHand = this.transform.Find("model1").Find("RH").gameObject;
		this._leftGrove = this.transform.Find("model1").Find("groves:LH_grove").gameObject;
		this._rightGrove = this.transform.Find("model1").Find("groves:RH_grove").gameObject;
		this._leftFoot = this.transform.Find("model1").Find("LF").gameObject;
		this._rightFoot = this.transform.Find("model1").Find("RF").gameObject;

		// Back-reference so the checkpoint knows which footballer it belongs to.
		if (this.positionCheckPoint != null) {
			this.positionCheckPoint.footballer = this;
		}
	}
	
	/// <summary>
	/// Resets per-match links and flags. positionValue is computed once here so that
	/// FindPassTarget, which Update runs before the first LateUpdate, has values to sort by.
	/// </summary>
	protected virtual void Start()
	{
		if(matchInfo != null)
		{
			UpdatePositionValue();
		}
		this.battleResult = BattleData.Result.NO_RESULT;
		this.marking = null;
		this.markedBy = null;
		this.recieveBallProjectileList = null;
		this.isTriggerSkill = false;
		this._isPause = false;
	}
	
	/// <summary>
	/// Per frame: run the head of the action queue, and if the queue is then empty let Decision
	/// fill it and run the new head in the same frame, so an ended action is not followed by an
	/// idle frame. After that come the dribble timer, walk-back animation, avoidance priority,
	/// stamina drain, skill after-effect timer, pass preview, head look and equipment animation.
	/// </summary>
	protected virtual void Update()
	{
		if (matchInfo != null &&
		    matchInfo.football.currentAction.GetType() == typeof(FootballActionFreeOut) &&
		    this.currAction.GetType().IsSubclassOf(typeof(FootballerActionPass))) {
			Debug.Break();
		}
		// Nothing runs without a match, while paused through SetPause, or while time is frozen.
		if(matchInfo == null || this._isPause || Time.timeScale == 0f)
		{
			return;
		}
		
		// currAction returns a fresh FootballerActionNone for an empty queue, so comparing its
		// type is the emptiness test.
		if(this.currAction.GetType() != typeof(FootballerActionNone))
		{
			if(this.currAction.state == FootballerAction.State.kNotStarted)
			{
				this.currAction.StartAction();
			}

			this.currAction.UpdateAction();

			if(this.currAction.state == FootballerAction.State.kEnded)
			{
				// Only the finished head is removed; if another action is queued behind it, that
				// action starts on the next frame.
				this.footballerActions.RemoveAt(0);
			}
		}
		
		// Decision runs only for an idle footballer; in the shoot tutorial footballers do not
		// decide on their own.
		if(this.currAction.GetType() == typeof(FootballerActionNone) && 
			!matchInfo.shootTutorial)
		{
			this.Decision();

			if(this.currAction.GetType() != typeof(FootballerActionNone))
			{
				if(this.currAction.state == FootballerAction.State.kNotStarted)
				{
					this.currAction.StartAction();
				}

				this.currAction.UpdateAction();

				if(this.currAction.state == FootballerAction.State.kEnded)
				{
					this.footballerActions.RemoveAt(0);
				}
			}
		}

		// Counts down to zero and is clamped there, because isAvaliable tests for exactly zero.
		this.afterDribbleTime -= Time.deltaTime;
		this.afterDribbleTime = Mathf.Max(this.afterDribbleTime, 0f);

		// Walk-back: a footballer without the ball, moving slower than 3 with horizontal velocity
		// more than 90 degrees from its facing, plays WalkBack and stops the agent turning it, so
		// it backpedals while facing forward. Example: speed 2 straight behind is 180 degrees, so
		// walkBack is true; speed 4 the same way is not.
		bool walkBack = false;
		if(this.matchInfo.football.currAttachedTo != this)
		{
			if(this.agent.velocity.magnitude > 0.1f)
			{
				if(this.agent.velocity.magnitude < 3f && Vector3.Angle(this.transform.forward.GetHPosition(), this.agent.velocity.GetHPosition()) > 90f)
				{
					walkBack = true;
				}
			}
		}
		this.agent.updateRotation = !walkBack;
		this.animator.SetBool("WalkBack", walkBack);
		
		// A lower avoidancePriority counts for more in NavMesh avoidance, so others route around
		// the ball holder (0), and attackers (50) outrank defenders (80).
		if(this.matchInfo.football.currAttachedTo == this)
		{
			this.agent.avoidancePriority = 0;
		}
		else if(this.matchInfo.IsFootballerTypeAttacking(this.GetType()))
		{
			this.agent.avoidancePriority = 50;
		}
		else
		{
			this.agent.avoidancePriority = 80;
		}

		if(this._footballerData != null && !pauseStamina)
		{
			// The drain is 0.25% of the base total stamina per second (0.5 times 0.005), before
			// chemistry and exhaustion scaling. Example: base 1000 gives 2.5 per second, about
			// 0.042 per frame at 60 fps.
			float staminaDemand = 0.5f * Time.deltaTime * this._footballerData.totalStamina * 0.005f;

			// Each id 5 effect scales the drain by one minus its value, so two effects of 0.2
			// leave 0.8 times 0.8, or 64%.
			if (this._dictChemistryEffect.ContainsKey(5)) { //20150612
				foreach (ChemistryData.ChemistryEffectData i in this._dictChemistryEffect[5]) {
					staminaDemand *= 1f - i.value; //20160717
				}
			}
			
			// Only FootballerPlayer is scaled by the match's playerExhaustedValue; a value of 0.5
			// makes the drain 1.5 times faster.
			if(this.GetType() == typeof(FootballerPlayer))
			{
				staminaDemand *= 1f + this.matchInfo.playerExhaustedValue;
			}

			// The setter keeps stamina at zero or above. The Animator gets stamina as a fraction
			// of the chem-adjusted totalStamina, while the drain above uses the base total.
			this.stamina -= staminaDemand;
			this.animator.SetFloat("Stamina", this.stamina / (float)this._footballerData.totalStamina);
		}
		
		// After-effect timer: idle while at the full duration, restarted at zero by
		// StartSkillEffect, and clearing the effect once ten seconds have passed.
		if(this._skillAfterTimer < kSkillAfterEffectDuration)
		{
			this._skillAfterTimer += Time.deltaTime;
			
			if(this._skillAfterTimer >= kSkillAfterEffectDuration)
			{
				this.ClearSkillAfterEffect();
			}
		}

		// The holder refreshes its pass target and the projectile path preview every frame. The
		// gizmos draw that preview, and Decision reads the holder's preview so an intercepter can
		// meet the ball.
		if(this == this.matchInfo.football.currAttachedTo)
		{
			//更新有身球傳球對象
			this.passTarget = this.FindPassTarget();
			if(this.passTarget == null)
			{
				this.passProjectilePathList = null;
			}
			else
			{
				// The launch angle rises from 14 to 16 when the target is more than 20 away.
				float launchAngle = Vector3.Distance(this.transform.position, passTarget.transform.position) > 20f? 16f:14f;

				this.passProjectilePathList = new ProjectilePathList(
					this.matchInfo.football.transform.position,
					passTarget.transform.position,
										launchAngle,
					Vector3.zero,
					2,
					0.55f,
					matchInfo.football.radius
				);
			}
		}
		
        // Head look-at runs only while not holding the ball and in the Idle, Walk or Run states.
        headLook = this.matchInfo.football.currAttachedTo != this && (
            this.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Idle.Idle") || 
            this.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.Walk") || 
            this.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.Run")
        );

		// Equipment animators follow the agent's current speed.
		for(int i = 0; i < this._equipmentAnimatorList.Count; i++)
		{
			this._equipmentAnimatorList[i].SetFloat("moveSpeed", this.velocity.magnitude); //20150701
		}
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so positionValue is refreshed once all
	/// footballers have decided for this frame.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if(matchInfo == null || this._isPause || Time.timeScale == 0f)
		{
			return;
		}

		this.UpdatePositionValue();

		if(this._shadow != null)
		{
			// The shadow shrinks linearly with the main transform's height above 1. y=1 gives 5,
			// y=5 gives 5*(1-0.5)=2.5, and y=9 gives 0, which is raised to 0.001 so the scale
			// never reaches zero; heights below 1 are capped at 5.
			float scale = kShadow_Scale * (1f - (this._main.transform.position.y - 1f) / 8f); //20160704

			if(scale <= 0f)
			{
				scale = 0.001f;
			}
			else if(scale > kShadow_Scale)
			{
				scale = kShadow_Scale;
			}

			this._shadow.transform.localScale = new Vector3(scale, scale, scale);
			// The shadow stays on the ground just above y=0 under the footballer, whatever the
			// body's height.
			this._shadow.transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
		}
		
		// The animator's Speed parameter follows the agent's actual velocity, not the requested
		// speed.
		this.animator.SetFloat("Speed", this.agent.velocity.magnitude); //20150522
	}
	
	/// <summary>
	/// Rescales the local position to a 374 by 560 grid. It then picks a row by depth (forward
	/// above 100, middle above -140, back otherwise) and a lane by width (-80 or less is left, 80
	/// or more is right). Example: a 68 by 105 field and local (-20, 0, 30) give x=-110 and y=160,
	/// so LW.
	/// </summary>
	public static FootballerBase.AbstractPosition ConvertAbtractPosistion(Vector3 localPosition, int fieldWidth, int fieldHeight)
	{
		Vector2 v = new Vector2(localPosition.x * 374f / (float)fieldWidth, localPosition.z * 560f / (float)fieldHeight);

		if(v.y > 100f)
		{
			if(v.x <= -80f)
				return AbstractPosition.LW;
			if(v.x >= 80f)
				return AbstractPosition.RW;
			return AbstractPosition.CF;
		}
		else if(v.y <= 100f && v.y > -140)
		{
			if(v.x <= -80f)
				return AbstractPosition.LM;
			if(v.x >= 80f)
				return AbstractPosition.RM;
			// The middle row's centre lane splits by depth: -20 or below is DM, above that is AM.
			if(v.y <= -20f)
				return AbstractPosition.DM;
			return AbstractPosition.AM;
		}
		else
		{
			if(v.x <= -80f)
				return AbstractPosition.LB;
			if(v.x >= 80f)
				return AbstractPosition.RB;
			return AbstractPosition.CB;
		}
	}

    /// <summary>
    /// Sort comparers; FindPassTarget uses the descending positionValue one, so teammates with the
    /// highest positionValue are tried first.
    /// </summary>
    public static int CompareByPosValueAsc(FootballerBase p1, FootballerBase p2)
    {
        return p1.positionValue.CompareTo(p2.positionValue);
    }
    public static int CompareByPosValueDesc(FootballerBase p1, FootballerBase p2)
    {
        return p2.positionValue.CompareTo(p1.positionValue);
    }
    public static int CompareByLocalPosZAsc(FootballerBase p1, FootballerBase p2)
    {
        return p1.transform.localPosition.z.CompareTo(p2.transform.localPosition.z);
    }
    public static int CompareByLocalPosZDesc(FootballerBase p1, FootballerBase p2)
    {
        return p2.transform.localPosition.z.CompareTo(p1.transform.localPosition.z);
    }
	
	/// <summary>
	/// Pausing records the agent velocity, stops the agent and freezes the animator, and while
	/// _isPause is set Update and LateUpdate return at once. Unpausing resumes the agent and sets
	/// the animator speed back to 1.
	/// </summary>
	public void SetPause(bool b)
	{
		this._isPause = b;
		
		if(b)
		{
		    this._agentVelocity = this.agent.velocity;
			this.agent.Stop();
			this.animator.speed = 0f;
		}
		else
		{
		    this.animator.speed = 1f;
			this.agent.Resume();
		}
	}
	
	/// <summary>
	/// Adds 20% of the base total stamina, capped at that base total rather than the chem-adjusted
	/// one. Example: base 1000 and stamina 700 give 900; stamina 900 gives 1000.
	/// </summary>
	public void AddHalfTimeStamina()
	{
		this._stamina = Mathf.Min((float)this._footballerData.totalStamina, this._stamina + (0.2f * (float)this._footballerData.totalStamina));
	}
	
	/// <summary>
	/// Showing the shield is what makes isFeverMode true.
	/// </summary>
	public virtual void AddSyncShieldEffect()
	{
		if(this._syncShield != null)
		{
			this._syncShield.transform.parent = this.transform;
			this._syncShield.transform.localPosition = Vector3.zero;
			this._syncShield.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hiding the shield ends fever mode and also destroys any skill after-effect.
	/// </summary>
	public virtual void RemoveSyncShieldEffect()
	{
		if(this._syncShield != null)
		{
			this._syncShield.SetActive(false);
		}
		
		if(this.skillEffectAfter != null)
		{
			Destroy(this.skillEffectAfter);
			this.skillEffectAfter = null;
		}
	}
	
	/// <summary>
	/// Tries to start a skill of the given type. It returns false when player skills are locked,
	/// the footballer has no such skill, or chemistry blocks it. Otherwise it hands the first
	/// matching SkillData to MatchInfo.StartSkillDelay and returns true.
	/// </summary>
	public bool ApplySkillEffect(SkillData.Type skillType)
	{
		if(this.GetType() == typeof(FootballerPlayer))
		{
			if(this.matchInfo.playerLockAllskill)
			{
				return false;
			}
		}
		
		List<SkillData> skillDataList = this.footballerData.GetSkillData(skillType);
		
		if(skillDataList.Count > 0)
		{
			SkillData skillData = skillDataList[0];

			// isTriggerSkill is cleared unless the footballer's own sync bar is in fever mode.
			if(this.GetType() == typeof(FootballerPlayer) && !this.matchInfo.matchScene.matchSyncBarPlayer.isInFeverMode ||
			   this.GetType() == typeof(FootballerOpponent) && !this.matchInfo.matchScene.matchSyncBarOppo.isInFeverMode)
			{
				this.isTriggerSkill = false;
			}
			
			// With an id 8 effect none of these blocks apply. Without one, id 18 blocks skills for
			// MF, id 17 blocks them for DF, and id 9 blocks shoot skills while the opposing side's
			// sync bar is in fever mode.
			if (!this._dictChemistryEffect.ContainsKey(8)) { //20150612
				if(this._dictChemistryEffect.ContainsKey(18) && this._footballerData.displayPosition == FootballerData.DisplayPosistion.MF ||
				   this._dictChemistryEffect.ContainsKey(17) && this._footballerData.displayPosition == FootballerData.DisplayPosistion.DF)
				{
					return false;
				}
				
				if(this._dictChemistryEffect.ContainsKey(9) && skillType == SkillData.Type.kShoot)
				{
					if((this.GetType() == typeof(FootballerPlayer) && this.matchInfo.matchScene.matchSyncBarOppo.isInFeverMode) ||
					   (this.GetType() == typeof(FootballerOpponent) && this.matchInfo.matchScene.matchSyncBarPlayer.isInFeverMode))
					{
				 	  	return false;
					}
				}
			}
			
			// Each id 3 effect rolls on its own, and a roll at or below its value adds 0.1 to this
			// side's sync bar, so two effects of 0.5 can add up to 0.2.
			if(this._dictChemistryEffect.ContainsKey(3))
			{
				foreach(ChemistryData.ChemistryEffectData effect in this._dictChemistryEffect[3])
				{
					if(Random.Range(0f, 1f) <= effect.value)
					{
						if(this.GetType() == typeof(FootballerPlayer))
						{
							matchInfo.matchScene.matchSyncBarPlayer.value += 0.1f;
						}
						else if(this.GetType() == typeof(FootballerOpponent))
						{
							matchInfo.matchScene.matchSyncBarOppo.value += 0.1f;
						}
					}
				}
			}
			
			// The ready effect is removed before the delayed skill starts; only FootballerPlayer
			// skills add to matchInfo.skillCount.
			this.ClearSkillReadyEffect();
			this.matchInfo.StartSkillDelay(this, skillData);
			
			if(this.GetType() == typeof(FootballerPlayer))
			{
				this.matchInfo.skillCount++;
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Spawns the skill's ready effect under this footballer and, when no after-effect exists yet,
	/// the after-effect too, restarting its ten-second timer. A missing ready prefab returns before
	/// the after-effect is considered, and an existing after-effect keeps its running timer.
	/// </summary>
	public void StartSkillEffect(SkillData skillData)
	{		
		var buff = skillData.GetReadyEffect();
		
		if(buff == null)
		{
			return;
		}
		
		this.skillEffectReady = Instantiate(
			buff
		) as GameObject;
		
		if(this.skillEffectReady == null)
		{
			return;
		}
		
		this.skillEffectReady.transform.parent = this.transform;
		this.skillEffectReady.transform.localPosition = Vector3.zero;
		
		if(this.skillEffectAfter == null)
		{
			buff = skillData.GetAfterEffect();
			
			if(buff == null)
			{
				return;
			}
			
			this.skillEffectAfter = Instantiate(
				buff
			) as GameObject;
			
			if(this.skillEffectAfter == null)
			{
				return;
			}
			
			this.skillEffectAfter.transform.parent = this.transform;
			this.skillEffectAfter.transform.localPosition = Vector3.zero;
			
			this._skillAfterTimer = 0f; //20150506 
		}
	}
	
	/// <summary>
	/// Destroys the ready effect and forgets it, so later null checks see none.
	/// </summary>
	public void ClearSkillReadyEffect()
	{
		if(this.skillEffectReady != null)
		{
			Destroy(this.skillEffectReady);
			this.skillEffectReady = null;
		}
	}
	
	/// <summary>
	/// Called by the after-effect timer in Update once the duration has passed.
	/// </summary>
	public void ClearSkillAfterEffect()
	{
		if(this.skillEffectAfter != null)
		{
			Destroy(this.skillEffectAfter);
			this.skillEffectAfter = null;
		}
	}
	
	/// <summary>
	/// Sets the _ToonShade cubemap on each part's material; the body has two material slots, and
	/// the face and hair are optional. Reading Renderer.materials gives each renderer its own
	/// material instances.
	/// </summary>
	public void SetCubemap(Cubemap cubemap)
	{
		this._body.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._body.GetComponent<Renderer>().materials[1].SetTexture("_ToonShade", cubemap);
		if(this._face != null)
		{
			this._face.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		}
		this._leftEar.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._rightEar.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._leftHand.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._rightHand.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._leftGrove.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._rightGrove.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._leftFoot.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		this._rightFoot.GetComponent<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		if(this._hair != null)
		{
			this._hair.GetComponentInChildren<Renderer>().materials[0].SetTexture("_ToonShade", cubemap);
		}
	}
	
	/// <summary>
	/// Forwards an animation event to the running action; with an empty queue the event goes to a
	/// temporary FootballerActionNone.
	/// </summary>
	public void SendEvent(AnimationEvent e)
	{
		this.currAction.OnAnimationEvent(e);
	}
	
	/// <summary>
	/// Chooses what an idle footballer does next, by match state. In NORMAL play it tries, in
	/// order: meeting an incoming pass, goalkeeper play, attacking play for the side in attack, and
	/// defending otherwise. Results either go into the action queue or drive the NavMesh agent
	/// directly, with moveTarget moved to the destination as a marker. Formula duel results decide
	/// which actions are queued for both footballers involved.
	/// </summary>
	public virtual void Decision()
	{
		Football football = matchInfo.football;
		
		switch(matchInfo.currentMatchState)
		{
			case MatchInfo.MatchState.NORMAL:
			{
				// An incoming pass takes priority. The target is the end of the current path
				// segment, and the time left is the whole list's remaining time on the last
				// segment, or the per-segment value before it.
				if(this.recieveBallProjectileList != null)
				{
					Vector3 landingPos = this.recieveBallProjectileList.list[this.recieveBallProjectileIdx].endPos;
					float remainTime;
					if(this.recieveBallProjectileIdx == this.recieveBallProjectileList.list.Count - 1)
					{
						remainTime = this.recieveBallProjectileList.remainTime;
					}
					else
					{
						remainTime = this.recieveBallProjectileList.GetRemainTimeAtIdx(this.recieveBallProjectileIdx);
					}
					
					float attachDistance = 0f;
					float attachTime = 0f;
					FootballerBase headPassTarget = null;
					FootballerBase keeper = matchInfo.GetOpponentGK(this);
					FootballerAnimationInfo.FootballerAnimationEvent attachEvent = null;
					
					// The pass type selects the receive animation whose FootballAttach or
					// FootballDetach event gives the ball offset and time. For a header within 15
					// of the opposing keeper (225 is 15 squared) a header shot animation is used;
					// otherwise a header pass to FindPassTarget.
					switch(this.recieveBallPassType)
					{
						case FootballerActionPass.Type.kToFoot:
							attachEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionReceiveFoot.GetAnimationName(this.transform.InverseTransformPoint(football.transform.position).x > 0f)).GetEvent("FootballAttach");
							break;
							
						case FootballerActionPass.Type.KToFootSlide:
							attachEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionRecieveSlide.GetAnimationName(true)).GetEvent("FootballAttach");
							break;
							
						case FootballerActionPass.Type.kToChest:
							attachEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionReceiveChest.GetAnimationName()).GetEvent("FootballAttach");
							break;
							
						case FootballerActionPass.Type.kToHead:
							if(Vector3.SqrMagnitude(this.transform.position - keeper.transform.position) < 225f)
							{
								attachEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionShootByHead.GetAnimationName()).GetEvent("FootballDetach");
							}
							else
							{
								headPassTarget = this.FindPassTarget();
								attachEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionPassByHead.GetAnimationName()).GetEvent("FootballDetach");
							}
							break;
					}
					
					if(attachEvent != null)
					{
						attachDistance = attachEvent.footballPosition.GetHPosition().magnitude;
						attachTime = attachEvent.time;
					}
					
					// Stand point: the landing point moved toward this footballer by the
					// animation's ball distance, flattened to the ground. Example: landing at
					// (0,0,10), the footballer at the origin and attachDistance 1 give (0,0,9).
					Vector3 receivePos = (landingPos + (this.transform.position - landingPos.GetHPosition()).normalized * attachDistance).GetHPosition();
					this.moveTarget.transform.position = landingPos.GetHPosition();
					this.footballerActions.Add(new FootballerActionLookAt(this, this.moveTarget, 0f));
					
					// The footballer commits when the ball has stopped or its remaining time is
					// shorter than the animation needs to reach the attach event (for example 0.3
					// left against 0.4). He is snapped to the stand point and the receive action
					// is queued, and the look-at queued just above is wiped by ClearAction in this
					// case.
					if(football.currentAction.GetType() == typeof(FootballActionNone) || remainTime < attachTime)
					{
						this.recieveBallProjectileList = null;
						this.ClearAction();
						this.agent.Stop();
						this.transform.position = receivePos;
						
						switch(this.recieveBallPassType)
						{
							case FootballerActionPass.Type.kToFoot:
								if(matchInfo.IsFacingOppoGoal(this))
								{
									// A foot receive uses the 180-degree variant when not facing
									// the opposing goal; the side argument is 1 when the ball is
									// on the left, else -1.
									this.footballerActions.Add(new FootballerActionReceiveFoot(this, this.ObjectOnLeftSide(football.gameObject, true, 0f) ? 1 : -1, true));
								}
								else
								{
									this.footballerActions.Add(new FootballerActionReceiveFoot180(this, this.ObjectOnLeftSide(football.gameObject, true, 0f) ? 1 : -1, true));
								}
								break;
								
							case FootballerActionPass.Type.KToFootSlide:
							{
								// The slide receive takes its battle result from the ball's slide
								// pass action when that is the ball's current action, else
								// NO_RESULT.
								BattleData.Result slideResult = BattleData.Result.NO_RESULT;
								if(football.currentAction.GetType() == typeof(FootballActionPassFootSlide))
								{
									slideResult = ((FootballActionPassFootSlide)football.currentAction).battleResult;
								}
								this.footballerActions.Add(new FootballerActionLookAt(this, landingPos, 0f));
								this.footballerActions.Add(new FootballerActionRecieveSlide(this, this.ObjectOnLeftSide(football.gameObject, true, 0f) ? 1 : -1, slideResult));
								break;
							}
								
							case FootballerActionPass.Type.kToChest:
								this.footballerActions.Add(new FootballerActionLookAt(this, football.transform.position, 0f));
								this.footballerActions.Add(new FootballerActionReceiveChest(this));
								break;
								
							case FootballerActionPass.Type.kToHead:
							{
								float goalDistance = Vector3.Distance(matchInfo.GetTargetGoal(this).transform.position.GetHPosition(), this.transform.position.GetHPosition());
								// A header shot needs no header pass target, which here means the
								// keeper was within 15, and the goal within 14. Otherwise it is a
								// header pass, falling back to the nearest teammate in front
								// within 50 and then to the nearest teammate.
								if(headPassTarget == null && goalDistance < 14f)
								{
									BattleData.Result shootResult = Formula.CompareShoot(this, keeper, goalDistance, false, 0);
									int side;
									int heightValue;
									bool isLeft;
									Vector3 shootTarget = this.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
									this.footballerActions.Add(new FootballerActionShootByHead(this, keeper, shootTarget, shootResult, side, heightValue, isLeft, true));
									this.footballerActions.Add(new FootballerActionDelay(this, 1f));
								}
								else
								{
									if(headPassTarget == null)
									{
										headPassTarget = matchInfo.GetNearstFootballerInFront(this, true, 50f, false);
									}
									if(headPassTarget == null)
									{
										headPassTarget = matchInfo.GetNearstFootballer(this, true, 1f, false);
									}
									
									// Pass duel: an intercepter of this footballer's own type is
									// ignored. Otherwise Formula.ComparePass decides, and LOSE or
									// LOSE_TOTALLY sends the ball to the intercepter instead; the
									// same pattern recurs for later passes.
									BattleData.Result passResult = BattleData.Result.WIN_TOTALLY;
									FootballerBase intercepter = matchInfo.intercepter;
									if(intercepter != null && intercepter.GetType() == this.GetType())
									{
										intercepter = null;
									}
									if(intercepter != null)
									{
										passResult = Formula.ComparePass(this, intercepter, Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position, this.transform.position));
										if(passResult == BattleData.Result.LOSE || passResult == BattleData.Result.LOSE_TOTALLY)
										{
											headPassTarget = intercepter;
										}
									}
									this.footballerActions.Add(new FootballerActionPassByHead(this, headPassTarget, Vector3.zero, FootballerActionPass.Type.kToFoot, passResult));
								}
								break;
							}
						}
					}
					else
					{
						// Not yet time: run so as to arrive as the ball lands, with speed equal to
						// distance over time left; 6 units with 1.5 s left gives speed 4. Once no
						// farther than the attach distance, the footballer stops and waits with an
						// empty queue.
						float moveDistance = Vector3.Distance(receivePos.GetHPosition(), this.transform.position.GetHPosition());
						if(moveDistance - attachDistance > 0f)
						{
							this.agent.SetDestination(receivePos);
							this.agent.Resume();
							this.agent.speed = remainTime > 0f ? moveDistance / remainTime : 0f;
							this.moveTarget.transform.position = receivePos;
						}
						else
						{
							this.agent.Stop();
							this.ClearAction();
						}
					}
					// The incoming-pass branch ends the decision for this frame.
					return;
				}
				
				// Goalkeeper play: with the ball, kick or pass to a teammate; without it,
				// challenge a nearby rival holder or keep to the checkpoint.
				if(this.isGK)
				{
					if(this == football.currAttachedTo)
					{
						FootballerBase nearestMate = matchInfo.GetNearstFootballer(this, true, 1f, false);
						if(nearestMate != null)
						{
							// In a save or hold animation the keeper kicks long; in any other
							// state he passes by foot to the nearest teammate.
							int stateHash = this.animator.GetCurrentAnimatorStateInfo(0).nameHash;
							if(stateHash == Animator.StringToHash("GK_Save.GK_SaveLeft") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveRight") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveLowLeft") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveLowRight") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveMid") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_JumpCatch") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveMidLowLeft") ||
							   stateHash == Animator.StringToHash("GK_Save.GK_SaveMidLowRight") ||
							   stateHash == Animator.StringToHash("Base Layer.GK_Hold"))
							{
								this.animator.SetBool("IsGK", true);
								// The kick duel against the nearest teammate sets isKickWin, which
								// is passed on to the target search. The search widens from 4
								// through 24, 44, 64, 84 and 104, stops once past 100, then falls
								// back to a target in front of goal.
								BattleData.Result kickResult = Formula.CompareGoalKick(this, nearestMate);
								bool isKickWin = kickResult == BattleData.Result.WIN || kickResult == BattleData.Result.WIN_TOTALLY;
								FootballerBase kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, 40f, true);
								float searchRange = 4f;
								while(kickTarget == null && searchRange < 100f)
								{
									searchRange += 20f;
									kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, searchRange, false);
								}
								if(kickTarget == null)
								{
									kickTarget = matchInfo.GetRandomFootballerInFrontOfGoal(this, isKickWin, 10000f, false);
								}
								if(kickTarget == null)
								{
									Debug.LogError("Error Occur");
								}
								// A one-second delay precedes the kick action.
								this.footballerActions.Add(new FootballerActionDelay(this, 1f));
								this.footballerActions.Add(new FootballerActionPassByGK(this, kickTarget, Vector3.zero, -1, FootballerActionPass.Type.kToFoot, kickResult));
							}
							else
							{
								this.animator.SetBool("IsGK", false);
								BattleData.Result passResult = BattleData.Result.WIN_TOTALLY;
								FootballerBase intercepter = matchInfo.intercepter;
								if(intercepter != null && intercepter.GetType() == this.GetType())
								{
									intercepter = null;
								}
								if(intercepter != null)
								{
									passResult = Formula.ComparePass(this, intercepter, Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position, this.transform.position));
									if(passResult == BattleData.Result.LOSE || passResult == BattleData.Result.LOSE_TOTALLY)
									{
										nearestMate = intercepter;
									}
								}
								// A 180-degree turn with a random side is queued first when the
								// teammate is more than 135 degrees off the keeper's facing and
								// the turn's end ball position stays inside the field.
								int turnSide = Random.Range(0, 2) == 0 ? -1 : 1;
								if(Vector3.Angle(this.transform.forward, nearestMate.transform.position - this.transform.position) > 135f &&
								   matchInfo.IsInsideFootballField(this.transform.TransformPoint(matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTurn180.GetAnimationName(turnSide)).animationEventFinish.footballPosition)))
								{
									this.footballerActions.Add(new FootballerActionTurn180(this, turnSide));
								}
								this.footballerActions.Add(new FootballerActionPassByFoot(this, nearestMate, Vector3.zero, -1, FootballerActionPass.Type.kToRandom, passResult, true));
							}
						}
						else
						{
							// No teammate found: stop and face the target goal.
							this.agent.Stop();
							this.ClearAction();
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.GetTargetGoal(this), 0.1f));
						}
					}
					else
					{
						FootballerBase holder = football.currAttachedTo;
						// A keeper challenges a rival holder who is within 20 of the goal that
						// holder attacks (400 is 20 squared). This needs the keeper free, the
						// holder tackle-able and the ball at rest. He takes over if nobody marks
						// the holder, or if someone else marks him and he is within 15.
						if(holder != null && holder.GetType() != this.GetType() && this.isAvaliable && holder.canTackleBy && football.currentAction.GetType() == typeof(FootballActionNone))
						{
							float holderGoalSqrDistance = Vector3.SqrMagnitude(holder.transform.position - matchInfo.GetTargetGoalPos(holder).transform.position);
							if(holderGoalSqrDistance < 400f)
							{
								if(holder.markedBy == null || holder.markedBy != null && holder.markedBy != this && holderGoalSqrDistance < 225f)
								{
									// The previous marker's link is cleared before the keeper
									// takes over, and the holder is stopped with an empty queue to
									// await the 1v1.
									if(holder.markedBy != null && holder.markedBy.marking != null)
									{
										holder.markedBy.marking = null;
									}
									holder.markedBy = this;
									holder.ClearAction();
									holder.agent.Stop();
									this.marking = holder;
									this.animator.SetBool("IsGK", false);
								}
							}
						}
						
						// 1v1: the save animation's attach time and ball offset give the predicted
						// ball position and the keeper's reach. The save starts when the keeper is
						// within reach of that point, with dt*timeScale added to the squared
						// reach, or within reach of the holder, with timeScale added.
						if(holder != null && this.marking == holder)
						{
							bool onLeft = holder.ObjectOnLeftSide(this.gameObject, true, 0f);
							int dribbleSide = onLeft ? 1 : -1;
							bool saveLeft = Random.Range(0, 2) == 0;
							FootballerAnimationInfo.FootballerAnimationEvent saveEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave1v1.GetAnimationName(saveLeft)).GetEvent("FootballAttach");
							Vector3 predictPos = holder.GetPredictFootballPositionAfter(saveEvent.time);
							float reachSqr = saveEvent.footballPosition.magnitude * saveEvent.footballPosition.magnitude;
							
							if(Vector3.SqrMagnitude(this.transform.position - predictPos) <= reachSqr + Time.deltaTime * Time.timeScale ||
							   Vector3.SqrMagnitude(this.transform.position - holder.transform.position) <= reachSqr + Time.timeScale)
							{
								float goalDistance = Vector3.Distance(matchInfo.GetTargetGoalPos(holder).transform.position.GetHPosition(), holder.transform.position.GetHPosition());
								BattleData.Result shootResult = Formula.CompareShoot(holder, this, goalDistance, true, 0);
								// The results WIN, LOSE and LOSE_TOTALLY count as a successful
								// save here.
								bool isSave1v1Success = shootResult == BattleData.Result.WIN || shootResult == BattleData.Result.LOSE || shootResult == BattleData.Result.LOSE_TOTALLY;
								this.agent.Stop();
								holder.agent.SetDestination(predictPos);
								holder.agent.Resume();
								this.ClearAction();
								holder.ClearAction();
								this.footballerActions.Add(new FootballerActionGKSave1v1(this, holder, saveLeft, shootResult, this.transform.rotation));
								Debug.Log("isSave1v1Success: " + isSave1v1Success);
								
								// On a save the holder waits until the keeper's attach time and
								// then dribbles with LOSE_TOTALLY; afterDribbleTime of 2 keeps him
								// unavailable for two seconds.
								if(isSave1v1Success)
								{
									holder.footballerActions.Add(new FootballerActionDelay(holder, saveEvent.time));
									holder.footballerActions.Add(new FootballerActionDribble(holder, BattleData.Result.LOSE_TOTALLY, dribbleSide));
									holder.afterDribbleTime = 2f;
								}
								else
								{
									// Otherwise the holder dribbles past and steps 3 forward when
									// that keeps the dribble's end point inside the field, then
									// shoots. The keeper waits 1.3 s and is unavailable for 2 s.
									int side;
									int heightValue;
									bool isLeft;
									Vector3 shootTarget = holder.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
									Vector3 dribbleEndPos = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionDribble.GetAnimationName(dribbleSide)).animationEventFinish.footballPosition;
									holder.footballerActions.Add(new FootballerActionDribble(holder, BattleData.Result.WIN_TOTALLY, dribbleSide));
									if(matchInfo.IsInsideFootballField(holder.transform.TransformPoint(dribbleEndPos + new Vector3(0f, 0f, 3f))))
									{
										holder.footballerActions.Add(new FootballerActionMove(holder, new Vector3(0f, 0f, 3f), 6f, true));
									}
									holder.footballerActions.Add(new FootballerActionShootByFoot(holder, this, shootTarget, dribbleSide, shootResult, side, heightValue, isLeft, false));
									holder.footballerActions.Add(new FootballerActionDelay(holder, 1f));
									this.footballerActions.Add(new FootballerActionDelay(this, 1.3f));
									this.afterDribbleTime = 2f;
								}
								
								// The marking link ends after the 1v1, whatever the result.
								holder.markedBy = null;
								this.marking = null;
							}
							else
							{
								// Out of reach: run at 9 toward the predicted ball position.
								this.agent.speed = 9f;
								this.agent.SetDestination(predictPos);
								this.agent.Resume();
								this.moveTarget.transform.position = predictPos;
							}
						}
						else if(Vector3.SqrMagnitude(this.positionCheckPoint.transform.position - this.transform.position) > 5.76f)
						{
							// More than 2.4 from the checkpoint (5.76 is 2.4 squared), the keeper
							// runs at 9 without GK stance. Between 0.3 and 2.4 he walks at 2, in
							// GK stance only when defending with the ball within 50. Closer still,
							// he stops and watches the ball.
							this.animator.SetBool("IsGK", false);
							this.agent.speed = 9f;
							this.agent.SetDestination(this.positionCheckPoint.transform.position);
							this.agent.Resume();
							this.moveTarget.transform.position = this.positionCheckPoint.transform.position;
						}
						else if(Vector3.SqrMagnitude(this.positionCheckPoint.transform.position - this.transform.position) > 0.09f)
						{
							if(!matchInfo.IsFootballerTypeAttacking(this.GetType()) && Vector3.Distance(matchInfo.football.transform.position, this.transform.position) < 50f)
							{
								this.animator.SetBool("IsGK", true);
							}
							else
							{
								this.animator.SetBool("IsGK", false);
							}
							this.agent.speed = 2f;
							this.agent.SetDestination(this.positionCheckPoint.transform.position);
							this.agent.Resume();
							this.moveTarget.transform.position = this.positionCheckPoint.transform.position;
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
						}
						else
						{
							if(matchInfo.IsFootballerTypeAttacking(this.GetType()))
							{
								this.animator.SetBool("IsGK", false);
							}
							else
							{
								this.animator.SetBool("IsGK", true);
							}
							this.agent.Stop();
							this.ClearAction();
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
						}
					}
				}
				else if(matchInfo.IsFootballerTypeAttacking(this.GetType()))
				{
					// Attackers drop any marking link, clearing both ends.
					if(this.marking != null)
					{
						this.marking.markedBy = null;
						this.marking = null;
					}
					
					if(this == football.currAttachedTo)
					{
						bool readyToPass = false;
						GameObject goal = matchInfo.GetTargetGoalPos(this);
						FootballerBase opponentGK = matchInfo.GetOpponentGK(this);
						
						// If this holder is nearer the target goal than the opposing keeper is, he
						// shoots at once. The duel is rolled with the keeper first; any WIN-type
						// result becomes WIN and every other result WIN_TOTALLY.
						if(Vector3.SqrMagnitude(goal.transform.position - this.transform.position.GetHPosition()) < Vector3.SqrMagnitude(goal.transform.position - opponentGK.transform.position.GetHPosition()))
						{
							int shootSide = Random.Range(0, 2) == 0 ? -1 : 1;
							float goalDistance = Vector3.Distance(goal.transform.position.GetHPosition(), this.transform.position.GetHPosition());
							BattleData.Result shootResult = Formula.CompareShoot(opponentGK, this, goalDistance, true, 0);
							shootResult = (shootResult == BattleData.Result.WIN || shootResult == BattleData.Result.WIN_MID || shootResult == BattleData.Result.WIN_TOTALLY) ? BattleData.Result.WIN : BattleData.Result.WIN_TOTALLY;
							int side;
							int heightValue;
							bool isLeft;
							Vector3 shootTarget = this.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
							this.ClearAction();
							this.agent.Stop();
							this.footballerActions.Add(new FootballerActionShootByFoot(this, opponentGK, shootTarget, shootSide, shootResult, side, heightValue, isLeft, true));
							this.footballerActions.Add(new FootballerActionDelay(this, 1f));
						}
						else if(this.markedBy != null && this.markedBy.isGK)
						{
							// Marked by the keeper: run 5 units toward the goal at speed 6.
							this.agent.speed = 6f;
							this.agent.SetDestination(this.transform.position + (goal.transform.position - this.transform.position).normalized * 5f);
							this.agent.Resume();
							this.moveTarget.transform.position = this.positionCheckPoint.transform.position;
						}
						else if(matchInfo.isCallForShoot && this.GetType() == typeof(FootballerPlayer))
						{
							// When matchInfo.isCallForShoot is set for a FootballerPlayer holder,
							// the flag is consumed, the shoot note is shown and the shoot bar
							// result feeds the duel; the shoot tutorial forces WIN_TOTALLY.
							matchInfo.isCallForShoot = false;
							if(this.footballerUI != null)
							{
								this.footballerUI.ShowNote(FootballerUI.NoteType.kShoot);
							}
							
							float goalDistance = Vector3.Distance(goal.transform.position.GetHPosition(), this.transform.position.GetHPosition());
							BattleData.Result shootResult = Formula.CompareShoot(this, opponentGK, goalDistance, false, matchInfo.matchScene.shootBarResult);
							if(matchInfo.shootTutorial)
							{
								Debug.Log("tutorial must goal");
								shootResult = BattleData.Result.WIN_TOTALLY;
							}
							Debug.Log("Shoot result: " + shootResult);
							
							if(matchInfo.analyticsData != null)
							{
								matchInfo.analyticsData.PlayerShootData(goalDistance);
							}
							
							// When the shooter is at least as near the goal as the keeper, WIN
							// becomes WIN_MID, and LOSE_MID or LOSE_TOTALLY become LOSE.
							if(shootResult == BattleData.Result.WIN || shootResult == BattleData.Result.LOSE_MID || shootResult == BattleData.Result.LOSE_TOTALLY)
							{
								if(Vector3.SqrMagnitude(goal.transform.position - this.transform.position) <= Vector3.SqrMagnitude(goal.transform.position - opponentGK.transform.position))
								{
									if(shootResult == BattleData.Result.WIN)
									{
										shootResult = BattleData.Result.WIN_MID;
									}
									else if(shootResult == BattleData.Result.LOSE_MID || shootResult == BattleData.Result.LOSE_TOTALLY)
									{
										shootResult = BattleData.Result.LOSE;
									}
								}
							}
							
							int shootSide = Random.Range(0, 2) == 0 ? -1 : 1;
							int side;
							int heightValue;
							bool isLeft;
							Vector3 shootTarget = this.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
							this.ClearAction();
							this.agent.Stop();
							this.footballerActions.Add(new FootballerActionShootByFoot(this, opponentGK, shootTarget, shootSide, shootResult, side, heightValue, isLeft, true));
							this.footballerActions.Add(new FootballerActionDelay(this, 1f));
						}
						else
						{
							// The attack-zone logic runs when the holder is ahead of his
							// checkpoint along the attack direction, or within 1.1 of it (1.21 is
							// 1.1 squared). Otherwise he decides between passing and going back.
							if(matchInfo.GetFrontDirection(this) * this.transform.position.z > matchInfo.GetFrontDirection(this) * this.positionCheckPoint.transform.position.z ||
							   Vector3.SqrMagnitude(this.positionCheckPoint.transform.position - this.transform.position) <= 1.21f)
							{
								AttackZone attackZone = matchInfo.GetMyPositionController(this).attackZoneController.GetAttackZone(this.transform.position);
								if(attackZone != null)
								{
									float goalDistance = Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position.GetHPosition(), this.transform.position.GetHPosition());
									AttackZone moveToZone = null;
									
									// An offside holder in a zone with a one-to-one link moves
									// there.
									if(attackZone.attackZone1To1 != null && matchInfo.IsOffside(this))
									{
										moveToZone = attackZone.attackZone1To1;
									}
									else if(this.passTarget != null && (
										this.footballerData.teamwork == FootballerData.Teamwork.LOW && football.comboCountDribble >= 4 ||
										this.footballerData.teamwork == FootballerData.Teamwork.MIDDLE && football.comboCountDribble >= 2 ||
										this.footballerData.teamwork == FootballerData.Teamwork.HIGH && football.comboCountDribble >= 1))
									{
										// Pass once a pass target exists and the ball's dribble
										// combo reaches the teamwork threshold: 4 for LOW, 2 for
										// MIDDLE, 1 for HIGH.
										readyToPass = true;
									}
									else
									{
										// The move chance is the zone's total move-to percentage,
										// times 1.5 capped at 1 for LOW teamwork, or halved for
										// HIGH. Example: a total of 0.8 gives 1 for LOW, 0.8 for
										// MIDDLE and 0.4 for HIGH.
										float rnd = Random.Range(0f, 1f);
										float moveToChance = attackZone.totalMoveToPercentage;
										if(this.footballerData.teamwork == FootballerData.Teamwork.LOW)
										{
											moveToChance = Mathf.Min(1f, moveToChance * 1.5f);
										}
										else if(this.footballerData.teamwork == FootballerData.Teamwork.HIGH)
										{
											moveToChance *= 0.5f;
										}
										
										if(rnd < moveToChance)
										{
											float accumulated = 0f;
											List<float> percentages;
											if(this.footballerData.attackDirection == FootballerData.AttackDirection.CENTER)
											{
												percentages = attackZone.listMoveToCentrePercentage;
											}
											else
											{
												percentages = attackZone.listMoveToSidePercentage;
											}
											
											// Weighted pick: weights from the centre or side list
											// are divided by the zone total and added up until
											// they reach a new random number. Example: total 0.8
											// with weights 0.2 and 0.6 gives 0.25 then 1.0, so a
											// roll of 0.5 picks the second zone.
											rnd = Random.Range(0f, 1f);
											for(int i = 0; i < percentages.Count; i++)
											{
												// A zero total uses the raw weights, avoiding a
												// division by zero.
												if(attackZone.totalMoveToPercentage > 0f)
												{
													accumulated += percentages[i] / attackZone.totalMoveToPercentage;
												}
												else
												{
													accumulated += percentages[i];
												}
												
												if(accumulated >= rnd)
												{
													moveToZone = attackZone.listMoveTo[i];
													break;
												}
											}
										}
										
										// Without a pass target, a random zone is taken as a last
										// resort.
										if(moveToZone == null && this.passTarget == null && attackZone.listMoveTo.Count > 0)
										{
											moveToZone = attackZone.listMoveTo[Random.Range(0, attackZone.listMoveTo.Count)];
										}
									}
									
									if(moveToZone != null || this.passTarget != null)
									{
										// Shoot instead when unmarked and within 20 of goal, or
										// within 40 after a ball combo above 5.
										if(this.markedBy == null && (goalDistance < 20f || football.comboCount > 5 && goalDistance < 40f))
										{
											BattleData.Result shootResult = Formula.CompareShoot(this, opponentGK, goalDistance, false, 0);
											int shootSide = Random.Range(0, 2) == 0 ? -1 : 1;
											int side;
											int heightValue;
											bool isLeft;
											Vector3 shootTarget = this.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
											this.ClearAction();
											this.agent.Stop();
											
											// If the goal is more than 135 degrees off the facing,
											// turn first, switching side when the random side
											// would take the ball outside the field.
											if(Vector3.Angle(this.transform.forward, matchInfo.GetTargetGoal(this).transform.position - this.transform.position) > 135f)
											{
												int turnSide = Random.Range(0, 2) == 0 ? -1 : 1;
												if(!matchInfo.IsInsideFootballField(this.transform.TransformPoint(matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTurn180.GetAnimationName(turnSide)).animationEventFinish.footballPosition)))
												{
													turnSide *= -1;
												}
												this.footballerActions.Add(new FootballerActionTurn180(this, turnSide));
											}
											
											this.footballerActions.Add(new FootballerActionShootByFoot(this, opponentGK, shootTarget, shootSide, shootResult, side, heightValue, isLeft, true));
											this.footballerActions.Add(new FootballerActionDelay(this, 1f));
										}
										else if(moveToZone == null)
										{
											// A pass target but no zone: pass. With a zone, run
											// there at 6.
											readyToPass = true;
										}
										else
										{
											this.footballerActions.Add(new FootballerActionMove(this, moveToZone.transform.position.GetHPosition(), 6f, false));
										}
									}
								}
							}
							else
							{
								// Behind the checkpoint: HIGH teamwork always wants to pass,
								// MIDDLE half of the time, LOW never. Except for HIGH, the target
								// must also stand within 2 of its own checkpoint (4 is 2 squared).
								bool wantPass = false;
								if(this._footballerData.teamwork == FootballerData.Teamwork.HIGH)
								{
									wantPass = true;
								}
								else if(this._footballerData.teamwork == FootballerData.Teamwork.MIDDLE)
								{
									wantPass = Random.Range(0, 2) == 0;
								}
								
								if(wantPass && this.passTarget != null)
								{
									if(this._footballerData.teamwork == FootballerData.Teamwork.HIGH ||
									   Vector3.SqrMagnitude(this.passTarget.transform.position - this.passTarget.positionCheckPoint.transform.position) < 4f)
									{
										readyToPass = true;
									}
								}
							}
							
							// A pass is made only if nothing was queued above, so an already
							// chosen shot or move takes precedence over passing.
							if(readyToPass && this.passTarget != null && this.currAction.GetType() == typeof(FootballerActionNone))
							{
								FootballerBase receiver = this.passTarget;
								BattleData.Result passResult = BattleData.Result.WIN_TOTALLY;
								FootballerBase intercepter = matchInfo.intercepter;
								if(intercepter != null && intercepter.GetType() == this.GetType())
								{
									intercepter = null;
								}
								Vector3 leadPos = Vector3.zero;
								
								// Against an intercepter who wins the duel, the ball goes straight
								// to him as a slide pass and the decision ends.
								if(intercepter != null)
								{
									passResult = Formula.ComparePass(this, intercepter, Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position, this.transform.position));
									if(passResult == BattleData.Result.LOSE || passResult == BattleData.Result.LOSE_TOTALLY)
									{
										receiver = intercepter;
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, Vector3.zero, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.KToFootSlide, passResult, true));
										return;
									}
									
									// When the intercepter stands close to the landing point of
									// the holder's previewed path, judged against the slide
									// receive animation's ball offset, he is made to wait the
									// path's remaining time, face the ball and slide to receive
									// it.
									if(football.currAttachedTo != null && football.currAttachedTo != this.marking)
									{
										ProjectilePathList pathList = football.currAttachedTo.passProjectilePathList;
										if(pathList != null)
										{
											bool intercepterOnLeft = intercepter.ObjectOnLeftSide(football.gameObject, true, 0f);
											Vector3 landingPos = pathList.list[0].endPos.GetHPosition();
											float landingSqrDistance = Vector3.SqrMagnitude(intercepter.transform.position.GetHPosition() - landingPos.GetHPosition());
											Vector3 slideAttachPos = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionRecieveSlide.GetAnimationName(intercepterOnLeft)).GetEvent("FootballAttach").footballPosition;
											if(landingSqrDistance <= slideAttachPos.magnitude)
											{
												intercepter.agent.Stop();
												intercepter.ClearAction();
												intercepter.footballerActions.Add(new FootballerActionDelay(intercepter, pathList.list[0].remainTime));
												intercepter.footballerActions.Add(new FootballerActionLookAt(intercepter, football.gameObject, 0f));
												intercepter.footballerActions.Add(new FootballerActionRecieveSlide(intercepter, intercepterOnLeft ? -1 : 1, passResult));
											}
										}
									}
									
									int turnSide = Random.Range(0, 2) == 0 ? -1 : 1;
									if(Vector3.Angle(this.transform.forward, receiver.transform.position - this.transform.position) > 135f &&
									   matchInfo.IsInsideFootballField(this.transform.TransformPoint(matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTurn180.GetAnimationName(turnSide)).animationEventFinish.footballPosition)))
									{
										this.footballerActions.Add(new FootballerActionTurn180(this, turnSide));
									}
									
									// Lead pass: aim ahead of the receiver along the attack
									// direction by his current speed, so a receiver at z=20
									// running at 4 with direction +1 gives z=24. It is used for a
									// teammate facing more than 5 degrees differently, with the
									// point inside the field, short of 46 along the attack axis,
									// and more than 3 away (9 is 3 squared).
									Vector3 aheadPos = receiver.transform.position + new Vector3(0f, 0f, matchInfo.GetFrontDirection(this) * receiver.velocity.magnitude);
									if(this.GetType() == receiver.GetType() &&
									   Vector3.Angle(this.transform.forward, receiver.transform.forward) > 5f &&
									   matchInfo.IsInsideFootballField(aheadPos) &&
									   aheadPos.z * matchInfo.GetFrontDirection(this) < 46f &&
									   Vector3.SqrMagnitude(this.transform.position.GetHPosition() - receiver.transform.position.GetHPosition()) > 9f)
									{
										leadPos = aheadPos;
									}
									
									// A non-keeper receiver within 14 of the target goal (196 is
									// 14 squared) gets a ball to the head; anyone else gets a
									// kToRandom pass.
									if(!receiver.isGK && Vector3.SqrMagnitude(matchInfo.GetTargetGoal(this).transform.position.GetHPosition() - receiver.transform.position.GetHPosition()) < 196f)
									{
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, leadPos, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToHead, passResult, true));
									}
									else
									{
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, leadPos, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToRandom, passResult, true));
									}
								}
								else
								{
									// No intercepter, but the receiver is within 16 of the
									// opposing keeper (256 is 16 squared): the keeper takes the
									// ball with LOSE, aimed at his catch animation's side offset
									// plus a lead.
									if(Vector3.SqrMagnitude(receiver.transform.position - opponentGK.transform.position) < 256f)
									{
										passResult = BattleData.Result.LOSE;
										receiver = opponentGK;
										bool targetOnLeft = receiver.ObjectOnLeftSide(this.passTarget.gameObject, true, 0f);
										FootballerAnimationInfo.FootballerAnimationEvent gkCatchEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(0, 0, targetOnLeft)).GetEvent("FootballAttach");
										leadPos = receiver.transform.position + new Vector3(gkCatchEvent.footballPosition.x, 0f, matchInfo.GetFrontDirection(this) * receiver.velocity.magnitude);
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, leadPos, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToGKHandSlide, passResult, true));
										return;
									}
									
									int turnSide = Random.Range(0, 2) == 0 ? -1 : 1;
									if(Vector3.Angle(this.transform.forward, receiver.transform.position - this.transform.position) > 135f &&
									   matchInfo.IsInsideFootballField(this.transform.TransformPoint(matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTurn180.GetAnimationName(turnSide)).animationEventFinish.footballPosition)))
									{
										this.footballerActions.Add(new FootballerActionTurn180(this, turnSide));
									}
									
									Vector3 aheadPos = receiver.transform.position + new Vector3(0f, 0f, matchInfo.GetFrontDirection(this) * receiver.velocity.magnitude);
									// Here the lead needs no facing check but is limited to the
									// long pass range.
									if(this.GetType() == receiver.GetType() &&
									   matchInfo.IsInsideFootballField(aheadPos) &&
									   aheadPos.z * matchInfo.GetFrontDirection(this) < 46f &&
									   Vector3.SqrMagnitude(this.transform.position.GetHPosition() - receiver.transform.position.GetHPosition()) <= FootballerActionPass.kLONG_PASS_RANGE * FootballerActionPass.kLONG_PASS_RANGE)
									{
										leadPos = aheadPos;
									}
									
									if(!receiver.isGK && Vector3.SqrMagnitude(matchInfo.GetTargetGoal(this).transform.position.GetHPosition() - receiver.transform.position.GetHPosition()) < 196f)
									{
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, leadPos, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToHead, passResult, true));
									}
									else
									{
										this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, leadPos, this.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToRandom, passResult, true));
									}
								}
							}
							else
							{
								// Nothing done with the ball: move back toward the checkpoint at
								// 6.
								this.footballerActions.Add(new FootballerActionMove(this, this.positionCheckPoint.transform.position.GetHPosition(), 6f, false));
							}
						}
					}
					else if(football.currAttachedTo == null && (
						football.currentAction.GetType() == typeof(FootballActionNone) ||
						football.currentAction.GetType() == typeof(FootballActionFree) ||
						football.currentAction.GetType() == typeof(FootballActionShootSave)))
					{
						// Loose ball: only the teammate nearest the predicted ball position goes
						// for it. He takes it when the ball is at rest and within the idle
						// animation's ball offset, and otherwise runs to it at 9.
						Vector3 predictPos = football.GetPredictPos(0f);
						List<FootballerBase> nearestList = matchInfo.listFootballerFromNearestToPos(predictPos, this.GetType(), true);
						if(nearestList.Count > 0 && this == nearestList[0])
						{
							if(football.currentAction.GetType() == typeof(FootballActionNone) &&
							   Vector3.Distance(predictPos.GetHPosition(), this.transform.position.GetHPosition()) - matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin").footballPosition.magnitude <= 0f)
							{
								football.AttachTo(this);
							}
							else
							{
								this.agent.speed = 9f;
								this.agent.SetDestination(predictPos);
								this.agent.Resume();
							}
							return;
						}
					}
					else if(football.currentAction.GetType().IsSubclassOf(typeof(FootballActionPass)) && ((FootballActionPass)football.currentAction).toFootballer == this)
					{
						// A pass aimed at this footballer is collected within 0.6 of the predicted
						// position, and chased at 9 otherwise.
						Vector3 predictPos = football.GetPredictPos(0f);
						if(Vector3.Distance(predictPos, this.transform.position) <= 0.6f)
						{
							football.AttachTo(this);
						}
						else
						{
							this.agent.speed = 9f;
							this.agent.SetDestination(predictPos);
							this.agent.Resume();
						}
						return;
					}
					else if(football.currentAction.GetType().IsSubclassOf(typeof(FootballActionPass)) && ((FootballActionPass)football.currentAction).toFootballer != this ||
					        football.currAttachedTo != null)
					{
						// Support run: head for the checkpoint, but go no farther forward than 2
						// short of the last opponent. Example: direction +1, checkpoint at z 30
						// and last opponent at z 25 give z 23.
						Vector3 supportPos = this.positionCheckPoint.transform.position;
						FootballerBase lastOppo = matchInfo.GetLastOppo(this, false);
						int frontDirection = matchInfo.GetFrontDirection(this);
						if(supportPos.z * frontDirection > lastOppo.transform.position.z * frontDirection)
						{
							supportPos.z = lastOppo.transform.position.z - frontDirection * 2f;
						}
						
						// Beyond 1 squared unit, keep running at 9; within it, stop and watch the
						// ball.
						float supportSqrDistance = Vector3.SqrMagnitude(supportPos.GetHPosition() - this.transform.position.GetHPosition());
						if(supportSqrDistance > 1f)
						{
							this.agent.speed = 9f;
							this.agent.SetDestination(supportPos);
							this.agent.Resume();
							this.moveTarget.transform.position = supportPos;
						}
						else
						{
							this.agent.Stop();
							this.ClearAction();
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
						}
					}
					else
					{
						this.agent.Stop();
						this.ClearAction();
						this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
					}
				}
				else
				{
					// Defending side: chase a loose ball when nearest, return to the checkpoint,
					// or mark, tackle and intercept when an outfield rival holds the ball.
					float checkPointSqrDistance = Vector3.SqrMagnitude(this.positionCheckPoint.transform.position - this.transform.position);
					
					if(football.currAttachedTo == null)
					{
						if(football.currentAction.GetType() == typeof(FootballActionNone) ||
						   football.currentAction.GetType() == typeof(FootballActionFree) ||
						   football.currentAction.GetType() == typeof(FootballActionShootSave))
						{
							Vector3 predictPos = football.GetPredictPos(0f);
							List<FootballerBase> nearestList = matchInfo.listFootballerFromNearestToPos(predictPos, this.GetType(), true);
							if(nearestList.Count > 0 && this == nearestList[0])
							{
								// The nearest defender takes a resting ball within 0.6. Otherwise
								// he runs at 9, aiming 0.6 short of the ball on his own side when
								// the ball has no projectile sections left.
								if(football.currentAction.GetType() == typeof(FootballActionNone) && Vector3.Distance(predictPos, this.transform.position) < 0.6f)
								{
									football.AttachTo(this);
								}
								else
								{
									if(football.GetProjectPathSections() == 0)
									{
										predictPos += (this.transform.position - predictPos).normalized * 0.6f;
									}
									this.agent.speed = 9f;
									this.agent.SetDestination(predictPos);
									this.agent.Resume();
								}
								return;
							}
						}
						
						if(checkPointSqrDistance > 1f)
						{
							this.agent.speed = 9f;
							this.agent.SetDestination(this.positionCheckPoint.transform.position);
							this.agent.Resume();
							this.moveTarget.transform.position = this.positionCheckPoint.transform.position;
						}
						else
						{
							this.agent.Stop();
							this.ClearAction();
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
						}
					}
					else if(football.currAttachedTo.isGK)
					{
						// While the rival keeper holds the ball, defenders just go back to their
						// checkpoints.
						if(checkPointSqrDistance > 1f)
						{
							this.agent.speed = 9f;
							this.agent.SetDestination(this.positionCheckPoint.transform.position);
							this.agent.Resume();
							this.moveTarget.transform.position = this.positionCheckPoint.transform.position;
						}
						else
						{
							this.agent.Stop();
							this.ClearAction();
							this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
						}
					}
					else
					{
						FootballerBase holder = football.currAttachedTo;
						// An unmarked, available holder gets a marker from his own
						// FindMarkedByNearestPosition; when that is this footballer, he drops his
						// old target and marks the holder.
						if(holder.markedBy == null && holder.isAvaliable)
						{
							FootballerBase nearestMarker = holder.FindMarkedByNearestPosition();
							if(nearestMarker == this)
							{
								if(this.marking != null && this.marking.markedBy != null)
								{
									this.marking.markedBy = null;
								}
								holder.markedBy = this;
								this.marking = holder;
							}
						}
						
						if(this.marking == holder)
						{
							// Tackle point: if this defender is in front of the holder, it is the
							// ball position predicted after the slide's attach time. Otherwise it
							// is a point 2 ahead and 2 to this defender's side in the holder's
							// frame, so he circles to the front first.
							bool inFront = holder.ObjectInFront(this.gameObject, true, 0f);
							bool onLeft = holder.ObjectOnLeftSide(this.gameObject, true, 0f);
							int tackleSide = onLeft ? 1 : -1;
							FootballerAnimationInfo.FootballerAnimationEvent stepEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTackleStep.GetAnimationName(tackleSide)).GetEvent("FootballAttach");
							FootballerAnimationInfo.FootballerAnimationEvent slideEvent = matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTackleSlide.GetAnimationName(tackleSide)).GetEvent("FootballAttach");
							Vector3 tacklePos = holder.GetPredictFootballPositionAfter(slideEvent.time);
							if(!inFront)
							{
								tacklePos = holder.transform.TransformPoint(new Vector3(2f * (onLeft ? -1 : 1), 0f, 2f));
							}
							
							// The tackle starts when within slide reach plus 2*dt of that point,
							// both footballers are free, the ball is at rest, the defender is in
							// front and nobody else is tackling.
							if(Vector3.Distance(this.transform.position, tacklePos) <= slideEvent.footballPosition.magnitude + Time.deltaTime * 2f &&
							   this.isAvaliable && holder.isAvaliable &&
							   football.currentAction.GetType() == typeof(FootballActionNone) &&
							   inFront && !matchInfo.IsSomeoneTackling())
							{
								float goalDistance = Vector3.Distance(matchInfo.GetTargetGoalPos(holder).transform.position.GetHPosition(), holder.transform.position.GetHPosition());
								// The duel is rolled with the holder first, and LOSE-type results
								// mean the holder loses the ball. A step tackle is used when the
								// ball is already within the step animation's reach, and a slide
								// otherwise.
								BattleData.Result tackleResult = Formula.Compare1v1(holder, this, goalDistance);
								bool holderLoses = tackleResult == BattleData.Result.LOSE || tackleResult == BattleData.Result.LOSE_MID || tackleResult == BattleData.Result.LOSE_TOTALLY;
								bool isStepTackle = Vector3.Distance(this.transform.position, football.transform.position) <= stepEvent.footballPosition.magnitude;
								this.agent.Stop();
								// The holder is sent to the tackle point so both animations meet
								// there.
								holder.agent.SetDestination(tacklePos);
								holder.agent.Resume();
								this.ClearAction();
								holder.ClearAction();
								
								if(isStepTackle)
								{
									this.footballerActions.Add(new FootballerActionTackleStep(this, holder, tackleResult, tackleSide));
								}
								else
								{
									this.footballerActions.Add(new FootballerActionTackleSlide(this, holder, tackleResult, tackleSide));
								}
								
								// A losing holder waits the slide's attach time, then plays a
								// losing dribble and is unavailable for 2 s. Otherwise the holder
								// dribbles away, and the defender waits 1.3 s and is unavailable
								// for 2 s.
								if(holderLoses)
								{
									holder.footballerActions.Add(new FootballerActionDelay(holder, slideEvent.time));
									holder.footballerActions.Add(new FootballerActionDribble(holder, tackleResult, tackleSide));
									holder.afterDribbleTime = 2f;
								}
								else
								{
									holder.footballerActions.Add(new FootballerActionDribble(holder, tackleResult, tackleSide));
									this.footballerActions.Add(new FootballerActionDelay(this, 1.3f));
									this.afterDribbleTime = 2f;
									
									// On a plain WIN the holder also gets a pass queued to this
									// defender's stored passTarget, after the usual pass duel,
									// turning first when needed.
									if(tackleResult == BattleData.Result.WIN)
									{
										FootballerBase receiver = this.passTarget;
										if(receiver != null)
										{
											BattleData.Result passResult = BattleData.Result.WIN_TOTALLY;
											FootballerBase intercepter = matchInfo.intercepter;
											if(intercepter != null && intercepter.GetType() == this.GetType())
											{
												intercepter = null;
											}
											if(intercepter != null)
											{
												passResult = Formula.ComparePass(this, intercepter, Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position, this.transform.position));
												// A lost pass duel sends the ball to the
												// intercepter.
												if(passResult == BattleData.Result.LOSE || passResult == BattleData.Result.LOSE_TOTALLY)
												{
													receiver = intercepter;
												}
											}
											
											int turnSide = Random.Range(0, 2) == 0 ? -1 : 1;
											if(Vector3.Angle(holder.transform.forward, receiver.transform.position - holder.transform.position) > 135f &&
											   matchInfo.IsInsideFootballField(this.transform.TransformPoint(matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionTurn180.GetAnimationName(turnSide)).animationEventFinish.footballPosition)))
											{
												holder.footballerActions.Add(new FootballerActionTurn180(holder, turnSide));
											}
											holder.footballerActions.Add(new FootballerActionPassByFoot(holder, receiver, Vector3.zero, holder.ObjectOnLeftSide(receiver.gameObject, true, 0f) ? 1 : -1, FootballerActionPass.Type.kToFoot, passResult, true));
										}
									}
								}
								
								// Marking ends once the tackle is under way.
								holder.markedBy = null;
								this.marking = null;
							}
							else
							{
								// Hold position within 3 of the marked holder when he is busy, or
								// when both face within 45 degrees of each other, the goal he
								// attacks is not in front of him, and this defender is nearer that
								// goal.
								GameObject markingGoal = matchInfo.GetTargetGoal(this.marking);
								bool shouldHold = !this.marking.isAvaliable ||
									Vector3.Angle(this.transform.forward, this.marking.transform.forward) < 45f &&
									!this.marking.ObjectInFront(markingGoal, true, 0f) &&
									Vector3.SqrMagnitude(this.marking.transform.position - markingGoal.transform.position) > Vector3.SqrMagnitude(this.transform.position - markingGoal.transform.position);
								
								if(shouldHold && Vector3.Distance(this.transform.position, this.marking.transform.position) < 3f)
								{
									this.agent.Stop();
									this.ClearAction();
									this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 1f));
								}
								else
								{
									// Otherwise close in at a speed that covers the distance in
									// 0.5 s, clamped to 0.01 to 9: 2 units give 4, and 10 units
									// give 9.
									this.agent.speed = Mathf.Clamp(Vector3.Distance(tacklePos, this.transform.position.GetHPosition()) / 0.5f, 0.01f, 9f);
									this.agent.SetDestination(tacklePos);
									this.agent.Resume();
									this.moveTarget.transform.position = tacklePos;
								}
							}
						}
						else
						{
							// Not marking the holder. With no target, mark the holder if he is
							// unmarked and this is the first entry of listFootballerFromNearest
							// for him, else the nearest unmarked opponent from
							// FindMarkedByNearestPosition. A non-keeper marker farther from the
							// holder than this footballer is replaced.
							if(this.marking == null)
							{
								if(holder.markedBy == null)
								{
									if(this == matchInfo.listFootballerFromNearest(holder, false, false)[0])
									{
										this.marking = holder;
										holder.markedBy = this;
									}
									else
									{
										FootballerBase nearestOppo = this.FindMarkedByNearestPosition();
										if(nearestOppo != null && nearestOppo.markedBy == null)
										{
											nearestOppo.markedBy = this;
											this.marking = nearestOppo;
										}
									}
								}
								else if(!holder.markedBy.isGK &&
								        Vector3.SqrMagnitude(holder.markedBy.transform.position - holder.transform.position) > Vector3.SqrMagnitude(this.transform.position - holder.transform.position))
								{
									holder.markedBy.marking = null;
									holder.markedBy = this;
									this.marking = holder;
								}
							}
							
							if(this.marking != null)
							{
								// Mark point: 5 ahead of the marked opponent along his attack
								// direction. When the marked opponent is not the holder and a pass
								// path exists, the path's first landing point is an interception
								// candidate.
								Vector3 markPos = this.marking.transform.position + new Vector3(0f, 0f, matchInfo.GetFrontDirection(this.marking) * 5f);
								Vector3 interceptPos = markPos;
								if(holder != this.marking && this.passProjectilePathList != null)
								{
									interceptPos = this.passProjectilePathList.list[0].endPos.GetHPosition();
								}
								
								// matchInfo.intercepter is a single shared slot; a defender claims
								// it only while it is empty and the interception point is nearer
								// than his mark point.
								if(matchInfo.intercepter == null && Vector3.SqrMagnitude(this.transform.position - interceptPos) < Vector3.SqrMagnitude(this.transform.position - markPos))
								{
									this.agent.speed = 9f;
									this.agent.SetDestination(interceptPos);
									this.agent.Resume();
									this.moveTarget.transform.position = interceptPos;
									matchInfo.intercepter = this;
								}
								else if(Vector3.SqrMagnitude(this.transform.position - markPos) <= 1f)
								{
									// Reaching the mark point (within 1) ends the marking link, so
									// the next decision picks again.
									this.agent.Stop();
									this.ClearAction();
									this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
									this.marking.markedBy = null;
									this.marking = null;
								}
								else
								{
									this.agent.speed = 9f;
									this.agent.SetDestination(markPos);
									this.agent.Resume();
									this.moveTarget.transform.position = markPos;
								}
							}
							else
							{
								// Free defender: claim the interception when nearest to the path's
								// landing point. Otherwise guard the checkpoint, shifting to 3
								// ahead of an opponent closer than about 1.73 (3 squared units).
								Vector3 guardPos = this.positionCheckPoint.transform.position;
								if(matchInfo.intercepter == null && this.passProjectilePathList != null)
								{
									Vector3 interceptPos = this.passProjectilePathList.list[0].endPos.GetHPosition();
									if(matchInfo.IsNearest(this, interceptPos, false))
									{
										matchInfo.intercepter = this;
										this.footballerActions.Add(new FootballerActionMove(this, interceptPos, 9f, true));
									}
								}
								
								if(matchInfo.intercepter != this)
								{
									if(Vector3.SqrMagnitude(this.transform.position - guardPos) <= 0.1f)
									{
										this.agent.Stop();
										this.ClearAction();
										this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.1f));
									}
									else
									{
										FootballerBase nearestOppo = matchInfo.GetNearstFootballer(this, false, 1f, false);
										if(Vector3.SqrMagnitude(nearestOppo.transform.position - this.transform.position) < 3f)
										{
											guardPos = nearestOppo.transform.position + new Vector3(0f, 0f, matchInfo.GetFrontDirection(nearestOppo) * 3f);
										}
										
										if(Vector3.SqrMagnitude(guardPos - this.transform.position) > 1f)
										{
											this.agent.speed = 9f;
											this.agent.SetDestination(guardPos);
											this.agent.Resume();
											this.moveTarget.transform.position = guardPos;
										}
										else
										{
											this.agent.Stop();
											this.ClearAction();
											this.footballerActions.Add(new FootballerActionLookAt(this, matchInfo.football.gameObject, 0.2f));
										}
									}
								}
							}
						}
					}
				}
				break;
			}
				
			// Kick-off: the holder passes to the nearest teammate without a duel.
			case MatchInfo.MatchState.KICK_OFF_PLAYER:
			case MatchInfo.MatchState.KICK_OFF_OPPO:
			{
				if(football.currAttachedTo == this)
				{
					FootballerBase receiver = matchInfo.GetNearstFootballer(this, true, 1f, false);
					this.footballerActions.Add(new FootballerActionPassByFoot(this, receiver, Vector3.zero, 1, FootballerActionPass.Type.kToFoot, BattleData.Result.NO_RESULT, false));
				}
				break;
			}
				
			// Goal kick: everyone watches the ball, and the kicking side's keeper, once idle,
			// rolls the kick duel against the nearest opponent. He searches 40 first, then 20 up
			// to 100 in steps of 20, then in front of goal.
			case MatchInfo.MatchState.GOAL_KICK_PLAYER:
			case MatchInfo.MatchState.GOAL_KICK_OPPO:
			{
				this.footballerActions.Add(new FootballerActionLookAt(this, football.gameObject, 0f));
				if(matchInfo.currentMatchState == MatchInfo.MatchState.GOAL_KICK_OPPO && this == matchInfo.gkOppoenet ||
				   matchInfo.currentMatchState == MatchInfo.MatchState.GOAL_KICK_PLAYER && this == matchInfo.gkPlayer)
				{
					if(this.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Idle.Idle") ||
					   this.animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.GK_Idle"))
					{
						BattleData.Result kickResult = Formula.CompareGoalKick(this, matchInfo.GetNearstFootballer(this, false, 1f, false));
						bool isKickWin = kickResult == BattleData.Result.WIN || kickResult == BattleData.Result.WIN_TOTALLY;
						FootballerBase kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, 40f, true);
						float searchRange = 0f;
						while(kickTarget == null && searchRange < 100f)
						{
							searchRange += 20f;
							kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, searchRange, false);
						}
						if(kickTarget == null)
						{
							kickTarget = matchInfo.GetRandomFootballerInFrontOfGoal(this, isKickWin, 10000f, false);
						}
						if(kickTarget == null)
						{
							Debug.LogError("Error Occur");
						}
						if(kickTarget != null)
						{
							// The side is -1 when the kicker's own goal is on his left, else 1;
							// the pass goes to head or chest at random.
							int kickSide = this.ObjectOnLeftSide(matchInfo.GetMyGoalPos(this), true, 0f) ? -1 : 1;
							this.footballerActions.Add(new FootballerActionSetPiecePass(this, kickTarget, Vector3.zero, kickSide, Random.Range(0, 2) == 0 ? FootballerActionPass.Type.kToHead : FootballerActionPass.Type.kToChest, kickResult));
						}
					}
				}
				break;
			}
				
			// Corner kicks only turn footballers toward the ball here.
			case MatchInfo.MatchState.CORNER_KICK_PLAYER:
			case MatchInfo.MatchState.CORNER_KICK_OPPO:
				this.footballerActions.Add(new FootballerActionLookAt(this, football.gameObject, 0f));
				break;
				
			case MatchInfo.MatchState.FREE_KICK_PLAYER:
			case MatchInfo.MatchState.FREE_KICK_OPPO:
			case MatchInfo.MatchState.PENALTY_KICK_PLAYER:
			case MatchInfo.MatchState.PENALTY_KICK_OPPO:
			{
				this.footballerActions.Add(new FootballerActionLookAt(this, football.gameObject, 0f));
				// The designated kicker shoots on penalties, or on free kicks with the ball within
				// 18.85 of the centre in x and at least 26 along his attack axis. Otherwise he
				// looks for a pass target in steps of 5 up to 100, and shoots if none is found.
				if(this == matchInfo.freeKickFootballer)
				{
					float goalDistance = Vector3.Distance(matchInfo.GetTargetGoalPos(this).transform.position.GetHPosition(), this.transform.position.GetHPosition());
					bool isShoot = false;
					
					if(matchInfo.currentMatchState == MatchInfo.MatchState.PENALTY_KICK_OPPO ||
					   matchInfo.currentMatchState == MatchInfo.MatchState.PENALTY_KICK_PLAYER ||
					   Mathf.Abs(football.transform.position.x) <= 18.85f && football.transform.position.z * matchInfo.GetFrontDirection(matchInfo.freeKickFootballer) >= 26f)
					{
						isShoot = true;
					}
					else
					{
						BattleData.Result kickResult = Formula.CompareGoalKick(this, matchInfo.GetNearstFootballer(this, false, 1f, false));
						bool isKickWin = kickResult == BattleData.Result.WIN || kickResult == BattleData.Result.WIN_TOTALLY;
						FootballerBase kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, 40f, true);
						float searchRange = 0f;
						while(kickTarget == null && searchRange < 100f)
						{
							searchRange += 5f;
							kickTarget = matchInfo.GetRandomFootballerInFront(this, isKickWin, searchRange, false);
						}
						
						if(kickTarget != null)
						{
							int kickSide = this.ObjectOnLeftSide(matchInfo.GetMyGoalPos(this), true, 0f) ? -1 : 1;
							this.footballerActions.Add(new FootballerActionSetPiecePass(this, kickTarget, Vector3.zero, kickSide, Random.Range(0, 2) == 0 ? FootballerActionPass.Type.kToHead : FootballerActionPass.Type.kToChest, kickResult));
						}
						else
						{
							isShoot = true;
						}
					}
					
					if(isShoot)
					{
						FootballerBase opponentGK = matchInfo.GetOpponentGK(this);
						// The shot duel uses matchInfo.freeKickFootballer, which is this
						// footballer inside this branch.
						BattleData.Result shootResult = Formula.CompareShoot(matchInfo.freeKickFootballer, opponentGK, goalDistance, false, 0);
						int shootSide = Random.Range(0, 2) == 0 ? -1 : 1;
						int side;
						int heightValue;
						bool isLeft;
						Vector3 shootTarget = this.GetShootTargetPosition(goalDistance, shootResult, out shootResult, out side, out heightValue, out isLeft);
						this.ClearAction();
						this.agent.Stop();
						this.footballerActions.Add(new FootballerActionSetPieceShoot(this, opponentGK, shootTarget, shootSide, shootResult, side, heightValue, isLeft, true));
						this.footballerActions.Add(new FootballerActionDelay(this, 1f));
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Ball position after time seconds: the idle animation's ball offset in world space plus
	/// linear agent motion. Example: velocity (0,0,4) and time 0.5 add (0,0,2).
	/// </summary>
	public Vector3 GetPredictFootballPositionAfter(float time)
	{
		FootballerAnimationInfo.FootballerAnimationEvent getIdle = this.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip("Idle").GetEvent("IdleAniBegin");
		return this.transform.TransformPoint(getIdle.footballPosition) + this.agent.velocity * time;
	}
	
	/// <summary>
	/// First footballer from matchInfo.listFootballerFromNearest(this, false, true) who is not a
	/// keeper, can be tackled and is within 20; null if there is none.
	/// </summary>
	public FootballerBase FindMarkedByNearestPosition()
	{
		List<FootballerBase> list = matchInfo.listFootballerFromNearest(this, false, true);
		
		foreach(FootballerBase footballer in list)
		{
			if(footballer.isGK || !footballer.canTackleBy || Vector3.Distance(
				this.transform.position,
				footballer.transform.position) > 20f)
			{
				continue;
			}
			
			return footballer;
		}
		
		return null;
	}
	
	/// <summary>
	/// Teammates are tried by descending positionValue. Skipped are any outside the field, any
	/// within 15 of where the ball was last released (225 is 15 squared), and the front one when he
	/// is less than 20 along the attack axis. The first one between 6 and 40 away wins, and this
	/// stands for no result found.
	/// </summary>
	public FootballerBase FindPassTarget()
	{
		FootballerBase passTarget = this;
		
		List<FootballerBase> listByPosValue = new List<FootballerBase>(matchInfo.GetTeamateList(this));
		listByPosValue.Remove(this);
		listByPosValue.Sort(CompareByPosValueDesc);
		
		foreach(FootballerBase footballer in listByPosValue)
		{
			if(footballer == this)
			{
				continue;
			}
			
			if(!matchInfo.IsInsideFootballField(footballer.transform.position))
			{
				continue;
			}

			if(Vector3.SqrMagnitude(matchInfo.football.prevDetachPos - footballer.transform.position) < 225f)
			{
				continue;
			}

			int order = matchInfo.GetOrderFromFront(footballer, false);

			if(order == 0)
			{
				if(footballer.transform.position.z * matchInfo.GetFrontDirection(this) < 20f)
				{
					continue;
				}
			}
			
			float distance = Vector3.Distance(footballer.transform.position, this.transform.position);
			if(distance > 6f && distance <= 40f)
			{
				passTarget = footballer;
				break;
			}
		}
		
		// Fallback for a front man still short of 20: a random teammate 5 to 30 away (25 and 900
		// are the squares); otherwise null.
		if(passTarget == this)
		{
			if(matchInfo.GetOrderFromFront(this, false) == 0)
			{
				if(this.transform.position.z * matchInfo.GetFrontDirection(this) < 20f)
				{
					List<FootballerBase> rndList = new List<FootballerBase>();
					
					foreach(FootballerBase footballer in matchInfo.GetTeamateList(this))
					{
						if(footballer == this)
						{
							continue;
						}

						float distancex = Vector3.SqrMagnitude(this.transform.position - footballer.transform.position);
						if(distancex > 25f && distancex < 900f)
						{
							rndList.Add(footballer);
						}
					}
					
					if(rndList.Count > 0)
					{
						return rndList[Random.Range(0, rndList.Count)];
					}
				}
			}
			
			return null;
		}
		
		return passTarget;
	}
	
	/// <summary>
	/// Random teammate standing within 1 of his checkpoint horizontally; a keeper counts only
	/// within 8 (64 is 8 squared). Null if none.
	/// </summary>
	public FootballerBase FindReadyForPass()
	{
		List<FootballerBase> rndList = new List<FootballerBase>();
		
		foreach(FootballerBase footballer in matchInfo.GetTeamateList(this))
		{
			if(footballer == this)
			{
				continue;
			}
			
			if(footballer.isGK && Vector3.SqrMagnitude(footballer.transform.position - this.transform.position) > 64f)
			{
				continue;
			}
			
			if(Vector3.SqrMagnitude(footballer.transform.position.GetHPosition() - footballer.positionCheckPoint.transform.position.GetHPosition()) < 1f)
			{
				rndList.Add(footballer);
			}
		}
		
		if(rndList.Count > 0)
		{
			return rndList[Random.Range(0, rndList.Count)];
		}
		
		return null;
	}
	
	/// <summary>
	/// Random candidate within 20 from matchInfo.listFootballerFromNearest(this, true, false), or
	/// GetNearstFootballer when there is none, followed by the usual pass duel against a rival
	/// intercepter.
	/// </summary>
	public FootballerBase FindHeaderPassTarget()
	{
		List<FootballerBase> rndList = new List<FootballerBase>();
		
		foreach(FootballerBase footballer in matchInfo.listFootballerFromNearest(this, true, false))
		{
			if(footballer == this)
			{
				continue;
			}
			
			if(Vector3.Distance(footballer.transform.position, this.transform.position) > 20f)
			{
				continue;
			}
			
			rndList.Add(footballer);
		}
		
		if(rndList.Count == 0)
		{
			return matchInfo.GetNearstFootballer(this, true, 3f, true);
		}
		
		FootballerBase passTarget = rndList[Random.Range(0, rndList.Count - 1)];
		
		BattleData.Result result = BattleData.Result.WIN_TOTALLY;
		FootballerBase footballerIntercepter = matchInfo.intercepter;
		
		if(footballerIntercepter != null)
		{
			if(footballerIntercepter.GetType() == this.GetType())
			{
				footballerIntercepter = null;
			}
		}
		
		GameObject goalTarget = matchInfo.GetTargetGoalPos(this);
		
		if(footballerIntercepter != null)
		{
			result = Formula.ComparePass(
				this, 
				footballerIntercepter,
				Vector3.Distance(goalTarget.transform.position, this.transform.position)
			);
			
			if(result == BattleData.Result.LOSE || result == BattleData.Result.LOSE_TOTALLY)
			{
				passTarget = footballerIntercepter;
			}
		}
		
		return passTarget;
	}
	
	/// <summary>
	/// Marks each queued action inactive, then empties the queue, and resets the MoveWithBall
	/// animator flag.
	/// </summary>
	public void ClearAction()
	{
		this.animator.SetBool("MoveWithBall", false);
		
		foreach(FootballerAction action in this.footballerActions)
		{
			action.isActive = false;
		}
		
		this.footballerActions.Clear();
	}
	
	/// <summary>
	/// Distance between the foot joint and the ball on the ground plane.
	/// </summary>
	public float GetFootballHDistance()
	{
		Vector3 pos1 = this.footballPosition.transform.position;
		Vector3 pos2 = this.matchInfo.football.transform.position;
		pos1.y = 0;
		pos2.y = 0;
		return Vector3.Distance(pos1,pos2);
	}
	
	/// <summary>
	/// Local mode tests the object's x in this footballer's own frame. World mode tests world x
	/// times the team's front direction, so left means left when facing the attacked goal. Example:
	/// world x of 3 with direction -1 gives -3, below offset 0, so left.
	/// </summary>
	public bool ObjectOnLeftSide(GameObject obj, bool local = true, float offset = 0f)
	{
		if((local ? 
			this.transform.InverseTransformPoint(obj.transform.position).x : 
			obj.transform.position.x) * 
			(local ? 1 : this.matchInfo.GetFrontDirection(this)) < offset)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same as ObjectOnLeftSide but with z and greater-than: a positive value means ahead.
	/// </summary>
	public bool ObjectInFront(GameObject obj, bool local = true, float offset = 0f)
	{
		if((local ? 
			this.transform.InverseTransformPoint(obj.transform.position).z : 
			obj.transform.position.z) * 
			(local ? 1 : this.matchInfo.GetFrontDirection(this)) > offset)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks a shot target for a result and reports the final result, side, height and isLeft.
	/// WIN_MID and WIN_TOTALLY aim at a goal point, WIN and the LOSE types at the keeper's save
	/// animation ball offset, and anything else at an out point.
	/// </summary>
	public Vector3 GetShootTargetPosition(float goalDistance, BattleData.Result inputResult, out BattleData.Result resultFinal, out int side, out int heightValue, out bool isLeft) 
	{
		GameObject goal = this.matchInfo.GetTargetGoal(this);
		FootballerBase gkOpponent = this.matchInfo.GetOpponentGK(this);
		
		Vector3 targetPosition = new Vector3();
		
		bool isLow = Random.Range(0, 2) == 0;
		isLeft = Random.Range(0, 2) == 0;
		
		resultFinal = inputResult;
		
		// Within 3 of the keeper, WIN, LOSE and LOSE_TOTALLY become LOSE_MID, which takes the
		// out-point path.
		if(resultFinal == BattleData.Result.WIN || resultFinal == BattleData.Result.LOSE || resultFinal == BattleData.Result.LOSE_TOTALLY)
		{
			if(Vector3.Distance(this.transform.position, gkOpponent.transform.position) < 3f)
			{
				resultFinal = BattleData.Result.LOSE_MID;
			}
		}
		
		Transform temp = null;
		
		switch(resultFinal)
		{
			case BattleData.Result.WIN_MID:
			case BattleData.Result.WIN_TOTALLY:
				side = Random.Range(0, 2) == 0 ? -1 : 1;
				heightValue = isLow ? 0 : Random.Range(2, 4);
				
				// The goal point child name is built from the low or high row, the side and a
				// random 0 or 1; low, side -1 and 1 give GoalPoint/GoalPoint_0_-1_1.
				temp = goal.transform.Find("GoalPoint/GoalPoint_" + (isLow ? "0" : "2") + "_" + side + "_" + Random.Range(0, 2));
				
				targetPosition = temp.position;
				break;
				
			case BattleData.Result.WIN:
			case BattleData.Result.LOSE:
			case BattleData.Result.LOSE_TOTALLY:
				bool canEnter = true;
				// Integer Random.Range excludes its upper bound, so side is -1, 0 or 1, and
				// Random.Range(2, 4) gives 2 or 3.
				side = Random.Range(-1, 2);

				do
				{
					// Left or right: low shots use height 0; high shots use 2 or 3 for WIN and
					// LOSE, and 2 for LOSE_TOTALLY. Centre: 0 to 2, or 2 for WIN.
					switch(side)
					{
						case -1:
							
							if(isLow)
							{
								heightValue = 0;
							}
							else
							{
							    if(resultFinal == BattleData.Result.WIN || resultFinal == BattleData.Result.LOSE)
						    	{
					            	heightValue = Random.Range(2, 4);
					            }
			                    else
			                    {
									heightValue = 2;
								}
							}
							break;
							
						case 1:
							
							if(isLow)
							{
								heightValue = 0;
							}
							else
							{
								if(resultFinal == BattleData.Result.WIN || resultFinal == BattleData.Result.LOSE)
							    {
					            	heightValue = Random.Range(2, 4);
					            }
			                    else
			                    {
									heightValue = 2;
								}
							}
							break;
							
						default:
							
							bool canMidLow0 = true;
							if(resultFinal == BattleData.Result.WIN)
							{
								canMidLow0 = false;
							}

							if(canMidLow0)
							{
								heightValue = Random.Range(0, 3);
							}
							else
							{
								heightValue = 2;
							}
							break;
					}
					
					// The target is the FootballAttach ball offset of the matching save animation.
					// For a side save whose offset, placed at the keeper, lies outside the field,
					// the side flips and the height is chosen again.
					FootballerAnimationInfo.FootballerAnimationEvent getInfo = this.matchInfo.footballerAnimationInfo.GetAnimationInfoHelperClip(FootballerActionGKSave.GetAnimationName(side, heightValue, isLeft)).GetEvent("FootballAttach");
					targetPosition = getInfo.footballPosition;

					if(side != 0 && !matchInfo.IsInsideFootballField(gkOpponent.transform.TransformPoint(targetPosition)))
					{
						canEnter = false;

						side = side * -1;
					}
					else
					{
						canEnter = true;
					}
				}
				while(!canEnter);
				break;
				
			// The out point child name is built from the low or high row and the side; high on
			// side 1 gives OutPoint/OutPoint_2_1.
			default:
				side = Random.Range(0, 2) == 0 ? -1 : 1;
				heightValue = isLow ? 0 : Random.Range(2, 4);
				
				string tempString = "OutPoint/OutPoint_" + (isLow ? "0" : "2") + "_" + side;
				if(!isLow && side == 0)
				{
					tempString += "_" + (Vector3.SqrMagnitude(this.transform.position - goal.transform.position) <= 50f ? "0" : "1");
				}
				temp = goal.transform.Find(tempString);
				if(temp == null)
				{
					Debug.LogError("targetPointName: " + tempString);
				}
				
				targetPosition = temp.position;
				break;
		}
		
		return targetPosition;
	}
	
	/// <summary>
	/// Sum over non-keeper opponents of the squared distance to that opponent minus the squared
	/// distance to the target goal; keepers then lose 500. Example: opponents at squared distances
	/// 100 and 400, with the goal at 900, give -800 + -500 = -1300.
	/// </summary>
	public void UpdatePositionValue()
	{
		GameObject goal = this.matchInfo.GetTargetGoalPos(this);

		this.positionValue = 0f;
		this.markedByValue = 0f;
		
		foreach(FootballerBase f in this.matchInfo.GetOpponentList(this))
		{
			if(f.isGK)
			{
				continue;
			}

			this.positionValue += (Vector3.SqrMagnitude(f.transform.position - this.transform.position) - Vector3.SqrMagnitude(goal.transform.position - this.transform.position));
		}
		
		if(this.isGK)
		{
			this.positionValue -= 500f;
		}
	}
	
	/// <summary>
	/// Rebuilds the look from footballerData: hair, shadow, skin, shirt with number and colour,
	/// gloves and equipment. Models 1 and 3 use the skin_ and shirt_ textures with a colour tint;
	/// other models use robot_ textures and take number and colour data from ShirtDatasObject.
	/// </summary>
	protected void UpdateModel() 
	{
		transform.position = Vector3.zero;
		
		// Hair is loaded only when a hair container exists and the data gives a positive hairID,
		// and only if the current hair's name does not already contain that hair_ name.
		if(this._hairContainer != null && footballerData != null && footballerData.hairID > 0)
		{
			GameObject newHair = null;
			if (this._hair != null) {
				if (!this._hair.name.Contains("hair_" + (footballerData == null ? this.hairID : footballerData.hairID))) {
					newHair = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("hair_" + (footballerData == null ? this.hairID : footballerData.hairID)) as GameObject;
				}
			} else {
				newHair = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("hair_" + (footballerData == null ? this.hairID : footballerData.hairID)) as GameObject;
			}
			if (newHair != null) {
				this.SetHairModel(newHair);
			}
		}
		
		// The shadow is made once and parented under Shadows.
		if(this._shadow == null && GameObject.Find("Shadows"))
		{
			this._shadow = Instantiate(
				Resources.Load("UI/Match/Shadow")
			) as GameObject;
			
			if(this._shadow != null)
			{	
				this._shadow.name = "Shadow_" + this.name;
				this._shadow.transform.parent = GameObject.Find("Shadows").transform;
			}
		}

		int skinID = footballerData == null ? this.skinID : footballerData.skinID;
		Texture2D skinTexture = null;
		// Skin texture name: skin_ for models 1 and 3, robot_skin_ otherwise; debug builds log
		// whether it loaded.
		if (footballerData.model == 1 || footballerData.model == 3) { //20160727
			skinTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("skin_" + skinID);
		} else {
			skinTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("robot_skin_" + skinID);
		}
		if (Debug.isDebugBuild) {
			string str = string.Empty;
			if (footballerData.model == 1 || footballerData.model == 3) {
				str = "skin_" + skinID;
			} else {
				str = "robot_skin_" + skinID;
			}
			str = str + "  " + (skinTexture != null).ToString();
			Debug.Log("Load AssetBundle Texture:" + str);
		}
		this.SetSkinTexture(skinTexture);
		// Shirt names start gk_ or p_; for models 1 and 3 they use shirtID, for other models
		// skinID.
		string shirtName = (isGK ? "gk_" : "p_") + (footballerData == null || footballerData.model == 1 || footballerData.model == 3 ? this.shirtID : footballerData.skinID); //20160727
		Texture2D shirtTexture;
		if (footballerData == null || footballerData.model == 1 || footballerData.model == 3) { //20160727
			shirtTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("shirt_" + shirtName);
		}else {
			shirtTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("robot_"+"shirt_" + shirtName);
			ShirtTextureData shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData(shirtName);
			shirtNumberDatas = shirtTextureData.numberDatas;	//20180108
			shirtColorData = shirtTextureData.GetShirtColorData(this._shirtColorID); //20180108
		}
		int displayedShirtNumber = footballerData == null ? this.shirtNumber : footballerData.shirtNumber;
		int shirtColorIndex = shirtColorData.shirtColorId; //20160627
		if (shirtID > 6) { //20160627
			shirtColorIndex = 8;//test value;
		}
		// The colour index passed on is one less than the shirt colour id.
		SetShirtTexture(shirtTexture, displayedShirtNumber , shirtColorIndex -1, shirtNumberDatas, shirtColorData); //20180221
		// Keepers get gloves named after the shirt, falling back to grove_gk_1; other footballers
		// have their gloves hidden.
		if (isGK) { 
			Texture2D groveTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("grove_" + shirtName); //20150925
			if (groveTexture == null) { //test
				groveTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("grove_gk_1"); //test
			}
			this.SetGroveTexture(groveTexture);
		}
		else {
			this.SetGroveTexture(null);
		}

		if (footballerData != null) { //20150621
			this.SetEquipment(footballerData.equippedId);
		}
	}

	/// <summary>
	/// Replaces the hair only when the prefab name is not already in the current hair's name. The
	/// new instance's renderers, its own or its children's, get the Toon/Basic Outline shader, and
	/// it sits at the container's origin. A null prefab destroys the current hair, and _hair is
	/// returned.
	/// </summary>
	public GameObject SetHairModel(GameObject prefab)
	{
		string debugshaders = string.Empty;
		if (prefab != null) {
			if (this._hairContainer != null) {
				if (this._hair != null) {
					if (!this._hair.name.Contains(prefab.name)) {
						Destroy(this._hair);

						this._hair = Instantiate(
							prefab
						) as GameObject;

						if(this._hair != null)
						{
							if (this._hair.GetComponent<Renderer>() != null) {
								Shader newshader = Shader.Find("Toon/Basic Outline");
								debugshaders += this._hair.GetComponent<Renderer>().material.shader.name + "(" + (newshader != null).ToString() + ")";
								this._hair.GetComponent<Renderer>().material.shader = newshader;
							} else {
								Renderer[] renderers = this._hair.GetComponentsInChildren<Renderer>();
								for (int i = 0; i < renderers.Length; ++i) {
									Shader newshader = Shader.Find("Toon/Basic Outline");
									debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
									renderers[i].material.shader = newshader;
								}
							}
							this._hair.transform.parent = this._hairContainer;
							this._hair.transform.localPosition = Vector3.zero;
							this._hair.transform.localRotation = Quaternion.identity;
						}
					}
				} else {
					this._hair = Instantiate(
						prefab
					) as GameObject;
					
					if(this._hair != null)
					{
						if (this._hair.GetComponent<Renderer>() != null) {
							Shader newshader = Shader.Find("Toon/Basic Outline");
							debugshaders += this._hair.GetComponent<Renderer>().material.shader.name + "(" + (newshader != null).ToString() + ")";
							this._hair.GetComponent<Renderer>().material.shader = newshader;
						} else {
							Renderer[] renderers = this._hair.GetComponentsInChildren<Renderer>();
							for (int i = 0; i < renderers.Length; ++i) {
								Shader newshader = Shader.Find("Toon/Basic Outline");
								debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
								renderers[i].material.shader = newshader;
							}
						}
						this._hair.transform.parent = this._hairContainer;
						this._hair.transform.localPosition = Vector3.zero;
						this._hair.transform.localRotation = Quaternion.identity;
					}
				}
			}
		} else {
			if(this._hair != null)
			{
				Destroy(this._hair);
			}
		}
		// Debug builds log the prefab and the shader lookups.
		if (Debug.isDebugBuild) {
			string str = string.Empty;
			if (prefab == null) {
				str = str + "Null prefab";
			} else {
				str = str + prefab.name + "  shaders:" + debugshaders;
			}
			Debug.Log(string.Format("{0} FootballerBase SetHairModel:{1}", this.gameObject.name, str));
		}

		return this._hair;
	}
	
	/// <summary>
	/// For each part, each child renderer's shader is looked up again by its own name and
	/// reassigned, then the skin goes into material 0's _MainTex. Hands and body (material slot 1)
	/// get skin only for models 1 and 3, or when there is no data.
	/// </summary>
	public void SetSkinTexture(Texture2D skinTexture)
	{
		string debugshaders = string.Empty;
		if (skinTexture != null) {
			if(this._face != null)
			{
				Renderer[] renderers = this._face.GetComponentsInChildren<Renderer>();	//20180420
				for (int i = 0; i < renderers.Length; ++i) {								//20180420
					Shader newshader = Shader.Find(renderers[i].material.shader.name);
					debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
					renderers[i].material.shader = newshader;
			  	}																			//20180420
				this._face.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", skinTexture);
			}
			{
				Renderer[] renderers = this._leftEar.GetComponentsInChildren<Renderer>();	//20180420
				for (int i = 0; i < renderers.Length; ++i) {								//20180420
					Shader newshader = Shader.Find(renderers[i].material.shader.name);
					debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
					renderers[i].material.shader = newshader;
			  	}																			//20180420
				this._leftEar.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", skinTexture);
			}
			{
				Renderer[] renderers = this._rightEar.GetComponentsInChildren<Renderer>();	//20180420
				for (int i = 0; i < renderers.Length; ++i) {								//20180420
					Shader newshader = Shader.Find(renderers[i].material.shader.name);
					debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
					renderers[i].material.shader = newshader;
			  	}																			//20180420
				this._rightEar.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", skinTexture);
			}
			if (footballerData == null || footballerData.model == 1 || footballerData.model == 3) { //20160727
				{
					Renderer[] renderers = this._leftHand.GetComponentsInChildren<Renderer>();	//20180420
					for (int i = 0; i < renderers.Length; ++i) {								//20180420
						Shader newshader = Shader.Find(renderers[i].material.shader.name);
						debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
						renderers[i].material.shader = newshader;
			  		}																			//20180420
					this._leftHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", skinTexture);
				}
				{
					Renderer[] renderers = this._rightHand.GetComponentsInChildren<Renderer>();	//20180420
					for (int i = 0; i < renderers.Length; ++i) {								//20180420
						Shader newshader = Shader.Find(renderers[i].material.shader.name);
						debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
						renderers[i].material.shader = newshader;
					}																			//20180420
					this._rightHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", skinTexture);
				}
				{
					Renderer[] renderers = this._body.GetComponentsInChildren<Renderer>();		//20180420
					for (int i = 0; i < renderers.Length; ++i) {								//20180420
						Shader newshader = Shader.Find(renderers[i].material.shader.name);
						debugshaders += renderers[i].material.shader.name + "(" + (newshader != null).ToString() + ")";
						renderers[i].material.shader = newshader;
					}																			//20180420
					this._body.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", skinTexture);
				}
			}
		}
		if (Debug.isDebugBuild) {
			string str = string.Empty;
			if (skinTexture == null) {
				str = str + "Null skinTexture";
			} else {
				str = str + skinTexture.name + "  shaders:" + debugshaders;
			}
			Debug.Log(string.Format("{0} FootballerBase SetSkinTexture:{1}", this.gameObject.name, str));
		}
	}
	
	/// <summary>
	/// The shirt number is first added to the texture by ShirtNumberUtil.AddNumber. Models 1 and 3
	/// use the result as _BlendTex on body and feet and tint the body from ShirtColors, raising
	/// indexes of 0 or below to 1. Model 2 uses it as _MainTex on body, feet and hands.
	/// </summary>
	public void SetShirtTexture(Texture2D shirtTexture, int shirtNumber, int shirtColorIndex, List<ShirtNumberData> numberDatas , ShirtColorData colorData)
	{
		if(shirtTexture != null)
		{
			Texture2D addNumberTexture = ShirtNumberUtil.AddNumber(shirtTexture, numberDatas, shirtNumber,colorData);
			if (footballerData == null || footballerData.model == 1 || footballerData.model == 3) { //20160727
				this._body.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", addNumberTexture); //20160604
				this._leftFoot.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", addNumberTexture); //20160604
				this._rightFoot.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", addNumberTexture); //20160604
				if(shirtColorIndex <= 0)
				{
				    shirtColorIndex = 1;
				}
				this._body.GetComponent<Renderer>().materials[0].SetColor("_Color", ShirtDatasObject.Instance.ShirtColors[shirtColorIndex]);
			}
			else if (footballerData.model == 2) { //20160727
				this._body.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", addNumberTexture);
				this._leftFoot.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", addNumberTexture);
				this._rightFoot.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", addNumberTexture);
				this._leftHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", addNumberTexture);
				this._rightHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", addNumberTexture);
			}
		}
		if (Debug.isDebugBuild) {
			string str = string.Empty;
			if (shirtTexture == null) {
				str = str + "Null skinTexture";
			} else {
				str = str + shirtTexture.name + "  shirtNumber:" + shirtNumber + "  shirtNumber:" + shirtColorIndex;
			}
			Debug.Log(string.Format("{0} FootballerBase SetShirtTexture:{1}", this.gameObject.name, str));
		}
	}
	
	/// <summary>
	/// A null texture hides both gloves; otherwise they are shown with the texture.
	/// </summary>
	public void SetGroveTexture(Texture2D groveTexture)
	{
		if(groveTexture != null)
		{
			this._leftGrove.SetActive(true);
			this._rightGrove.SetActive(true);
			this._leftGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", groveTexture);
			this._rightGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", groveTexture);
		}
		else
		{
			this._leftGrove.SetActive(false);
			this._rightGrove.SetActive(false);
		}
		if (Debug.isDebugBuild) {
			string str = string.Empty;
			if (groveTexture == null) {
				str = str + "Null groveTexture";
			} else {
				str = str + groveTexture.name;
			}
			Debug.Log(string.Format("{0} FootballerBase SetGroveTexture:{1}", this.gameObject.name, str));
		}
	}
	
	/// <summary>
	/// Destroys the previous equipment, then clones each recognised child of the set's prefab into
	/// the matching container with a zero local transform. The clones' materials get the set's
	/// texture, when found, and the Mobile/Particles/Alpha Blended shader, and their animators are
	/// kept for Update. Nothing changes when equipment data is missing.
	/// </summary>
	public void SetEquipment(int equipmentId)
	{
		if (Singleton<GameData>.Instance.equipmentData != null) {
			if (this._equipmentGameObject.Count > 0 || this._equipmentAnimatorList.Count > 0) {
				for (int i = 0; i < this._equipmentGameObject.Count; ++i) {
					Destroy(this._equipmentGameObject[i]);
				}
				this._equipmentGameObject.Clear();
				this._equipmentAnimatorList.Clear();
			}
			
			EquipmentSetData equipmentSetData = Singleton<GameData>.Instance.equipmentData.GetSetDataById(equipmentId);
			if (equipmentSetData != null) {
				GameObject prefab = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<GameObject>(equipmentSetData.prefabName); //20150709
				Texture2D textureTemp = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>(equipmentSetData.textureName); //20150709
				if (prefab != null) {
					for (int i = 0; i < prefab.transform.childCount; ++i) {
						Transform childTransform = prefab.transform.GetChild(i);
						GameObject gameObjectTemp = null;
						switch (childTransform.name) {
							case "Shadow":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._shadowContainer;
								break;
							case "Head":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								// Head pieces go to the hair container, which stays null for a
								// model without a head node.
								gameObjectTemp.transform.parent = this._hairContainer;
								break;
							case "Chest":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._chestContainer;
								break;
							case "HandL":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._LeftHandContainer;
								break;
							case "HandR":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._RightHandContainer;
								break;
							case "Hip":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._hipContainer;
								break;
							case "FeetL":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._LeftFeetContainer;
								break;
							case "FeetR":
								gameObjectTemp = Instantiate(childTransform.gameObject) as GameObject;
								gameObjectTemp.transform.parent = this._RightFeetContainer;
								break;
							default:
								break;
						}
						if (gameObjectTemp != null) {
							gameObjectTemp.transform.localPosition = Vector3.zero;
							gameObjectTemp.transform.localRotation = Quaternion.identity;
							gameObjectTemp.transform.localScale = Vector3.one;
							Renderer[] renderers = gameObjectTemp.GetComponentsInChildren<Renderer>();
							for (int n = 0; n < renderers.Length; ++n) {
							    foreach(Material material in renderers[n].materials)
							    {
							        if(textureTemp != null)
                            			material.SetTexture("_MainTex", textureTemp);
        	    					material.shader = Shader.Find("Mobile/Particles/Alpha Blended");
        	    				}

							}
							Animator[] animators = gameObjectTemp.GetComponentsInChildren<Animator>();
							for (int n = 0; n < animators.Length; ++n) {
								this._equipmentAnimatorList.Add(animators[n]);
							}
							this._equipmentGameObject.Add(gameObjectTemp);
						}
					}
				}
			}
		}
		if (Debug.isDebugBuild) {
			Debug.Log(string.Format("{0} FootballerBase SetEquipment.equipmentId:{1}", this.gameObject.name, equipmentId));
		}
	}
	
	/// <summary>
	/// Refills stamina to the chem-adjusted total.
	/// </summary>
	public void ResetStamina()
	{
		this.stamina = (float)this.totalStamina;
	}

	/// <summary>
	/// An effect already in the list is not applied again. Ids 4 and 12 add round(base * value) to
	/// every stat bonus (base shooting 80 with value 0.1 adds 8), id 16 adds to stamina only, and
	/// id 11 raises the penalty cap. Current stamina rises by the gap between the chem-adjusted and
	/// base totals.
	/// </summary>
	public void AddChemistryEffect(ChemistryData.ChemistryEffectData effect)
	{
		if(!this._dictChemistryEffect.ContainsKey(effect.id))
		{
			this._dictChemistryEffect.Add(effect.id, new List<ChemistryData.ChemistryEffectData>());
		}
		
		if(!this._listChemistryEffect.Contains(effect))
		{
			switch(effect.id)
			{
				case 12:
				case 4:
					this.staminaChem += Mathf.RoundToInt(this._footballerData.totalStamina * effect.value);
					this.powerChem += Mathf.RoundToInt(this._footballerData.totalPower * effect.value);
					this.shootingChem += Mathf.RoundToInt(this._footballerData.totalShooting * effect.value);
					this.dribblingChem += Mathf.RoundToInt(this._footballerData.totalDribbling * effect.value);
					this.passingChem += Mathf.RoundToInt(this._footballerData.totalPassing * effect.value);
					this.blockingChem += Mathf.RoundToInt(this._footballerData.totalBlocking * effect.value);
					this.speedChem += Mathf.RoundToInt(this._footballerData.totalSpeed * effect.value);
					this.gkSavingChem += Mathf.RoundToInt(this._footballerData.totalGKSaving * effect.value);
					this.gkPKSavingChem += Mathf.RoundToInt(this._footballerData.totalGKPKSaving * effect.value);
					this.gkResponeChem += Mathf.RoundToInt(this._footballerData.totalGKRespone * effect.value);
					this.gkPassChem += Mathf.RoundToInt(this._footballerData.totalGKPass * effect.value);
					
					this.stamina += this.totalStamina - this._footballerData.totalStamina;
					break;
				
				case 11:
					this._chemEffect11Max += (int)Mathf.Round(effect.value);
					break;
				
				case 16:
					this.staminaChem += Mathf.RoundToInt(this._footballerData.totalStamina * effect.value);
					
					this.stamina += this.totalStamina - this._footballerData.totalStamina;
					break;
			}
			
			this._dictChemistryEffect[effect.id].Add(effect);
			this._listChemistryEffect.Add(effect);
		}
	}
	
	/// <summary>
	/// Each removed effect subtracts its own share of the bonuses; the id entry goes when its last
	/// effect is removed.
	/// </summary>
	public void RemoveChemistryEffect(ChemistryData.ChemistryEffectData effect)
	{
		// The id key is dropped once its list empties. Bonuses are subtracted only when the effect
		// was in the list, and stamina is cut back to the new total.
		if(this._dictChemistryEffect.ContainsKey(effect.id))
		{
			this._dictChemistryEffect[effect.id].Remove(effect);
			bool removed = this._listChemistryEffect.Remove(effect);
			
			if(this._dictChemistryEffect[effect.id].Count == 0)
			{
				this._dictChemistryEffect.Remove(effect.id);
			}
			
			if(removed)
			{
				switch(effect.id)
				{
					case 12:
					case 4:
						this.staminaChem -= Mathf.RoundToInt(this._footballerData.totalStamina * effect.value);
						this.powerChem -= Mathf.RoundToInt(this._footballerData.totalPower * effect.value);
						this.shootingChem -= Mathf.RoundToInt(this._footballerData.totalShooting * effect.value);
						this.dribblingChem -= Mathf.RoundToInt(this._footballerData.totalDribbling * effect.value);
						this.passingChem -= Mathf.RoundToInt(this._footballerData.totalPassing * effect.value);
						this.blockingChem -= Mathf.RoundToInt(this._footballerData.totalBlocking * effect.value);
						this.speedChem -= Mathf.RoundToInt(this._footballerData.totalSpeed * effect.value);
						this.gkSavingChem -= Mathf.RoundToInt(this._footballerData.totalGKSaving * effect.value);
						this.gkPKSavingChem -= Mathf.RoundToInt(this._footballerData.totalGKPKSaving * effect.value);
						this.gkResponeChem -= Mathf.RoundToInt(this._footballerData.totalGKRespone * effect.value);
						this.gkPassChem -= Mathf.RoundToInt(this._footballerData.totalGKPass * effect.value);
						
						this.stamina = Mathf.Min(this.stamina, this.totalStamina);
						break;

					case 11:
						this._chemEffect11Max -= (int)Mathf.Round(effect.value);
						break;
						
					case 16:
						this.staminaChem -= Mathf.RoundToInt(this._footballerData.totalStamina * effect.value);

						this.stamina = Mathf.Min(this.stamina, this.totalStamina);
						break;
				}
			}
		}
	}
	
	public bool ContainChemistryEffect(int effectID)
	{
		return this._dictChemistryEffect.ContainsKey(effectID);
	}
	
	/// <summary>
	/// Returns the stored list itself, not a copy, or null when the id is absent.
	/// </summary>
	public List<ChemistryData.ChemistryEffectData> GetChemistryEffect(int effectID)
	{
		if(!this._dictChemistryEffect.ContainsKey(effectID))
		{
			return null;
		}
		
		return this._dictChemistryEffect[effectID];
	}
	
	public void ClearChemistryEffect()
	{
		// Iterates over a copy because RemoveChemistryEffect removes from the list being walked.
		List<ChemistryData.ChemistryEffectData> tempList =  new List<ChemistryData.ChemistryEffectData>(this._listChemistryEffect);
		
		foreach(ChemistryData.ChemistryEffectData effect in tempList)
		{
			this.RemoveChemistryEffect(effect);
		}
	}

	/// <summary>
	/// Makes one StatusIcon instance per shown effect and returns the new objects unparented. Ids
	/// 4, 5, 15, 16 and 24 are always shown; 11 and 12 only while this side trails (teamScore2
	/// above teamScore1 for FootballerPlayer, the reverse for FootballerOpponent); 17 for DF and 18
	/// for MF. Other ids are skipped.
	/// </summary>
	public List<GameObject> GetStatusIcon()
	{
		List<GameObject> list = new List<GameObject>();
		
		foreach(ChemistryData.ChemistryEffectData effect in this._listChemistryEffect)
		{
			bool flag = false;

			switch(effect.id)
			{
				case 4:
					flag = true;
					break;
				
				case 5:
					flag = true;
					break;
					
				case 11:
				case 12:
					if(this.GetType() == typeof(FootballerPlayer) && this.matchInfo.teamScore2 > this.matchInfo.teamScore1 ||
					   this.GetType() == typeof(FootballerOpponent) && this.matchInfo.teamScore1 > this.matchInfo.teamScore2)
					{
						flag = true;
					}
					break;
				
				case 15:
					flag = true;
					break;

				case 16:
					flag = true;
					break;
				
				case 17:
					if(this.footballerData.displayPosition == FootballerData.DisplayPosistion.DF)
					{
						flag = true;
					}
					break;
					
				case 18:
					if(this.footballerData.displayPosition == FootballerData.DisplayPosistion.MF)
					{
						flag = true;
					}
					break;
					
				case 24:
					flag = true;
					break;
					
				default:
					continue;
			}
			
			if(flag)
			{
				GameObject statusIconObject = Instantiate(Resources.Load("Prefab/Match/StatusIcon")) as GameObject;
				list.Add(statusIconObject);
				StatusIcon statusIcon = statusIconObject.GetComponent<StatusIcon>();
				statusIcon.chemistryEffectData = effect;
			}
		}

		return list;
	}
	
	/// <summary>
	/// Each id 10 effect scales stamina by one minus its value, so 1000 with 0.1 becomes 900.
	/// </summary>
	public void ApplyFirstHalfStartChemistryEffect()
	{
		if(this._dictChemistryEffect.ContainsKey(10))
		{
			foreach(ChemistryData.ChemistryEffectData data in this._dictChemistryEffect[10])
			{
				this.stamina *= (1f - data.value);
			}
		}
	}
	
	public void ApplySecondHalfStartChemistryEffect()
	{
		
	}

    /// <summary>
    /// Each total is base plus chem bonus minus round(base * chemEffect11Count%), and the last term
    /// is skipped only in fever mode with an id 8 effect. Example: base 80, bonus 8 and count 5
    /// give 80 + 8 - 4 = 84. The other total* properties below follow the same rule.
    /// </summary>
    public int totalStamina
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalStamina * this._chemEffect11Count * 0.01f); //20150612
        	}
            return this._footballerData.totalStamina + this.staminaChem - effectValue;
        }
    }

    public int totalPower
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalPower * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalPower + this.powerChem - effectValue;
        }
    }

    public int totalShooting
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalShooting * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalShooting + this.shootingChem - effectValue;
        }
    }

    public int totalDribbling
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalDribbling * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalDribbling + this.dribblingChem - effectValue;
        }
    }

    public int totalPassing
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalPassing * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalPassing + this.passingChem - effectValue;
        }
    }

    public int totalBlocking
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalBlocking * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalBlocking + this.blockingChem - effectValue;
        }
    }

    public int totalSpeed
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalSpeed * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalSpeed + this.speedChem - effectValue;
        }
    }

    public int totalGKSaving
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalGKSaving * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalGKSaving + this.gkSavingChem - effectValue;
        }
    }

    public int totalGKPKSaving
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalGKPKSaving * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalGKPKSaving + this.gkPKSavingChem - effectValue;
        }
    }

    public int totalGKRespone
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalGKRespone * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalGKRespone + this.gkResponeChem - effectValue;
        }
    }

    public int totalGKPass
    {
        get
        {
        	int effectValue = 0;
        	if (!this.isFeverMode || !ContainChemistryEffect(8)) {
        		effectValue += Mathf.RoundToInt(this._footballerData.totalGKPass * this._chemEffect11Count * 0.01f);
        	}
            return this._footballerData.totalGKPass + this.gkPassChem - effectValue;
        }
    }

    public int chemEffect11Count
    {
        get
        {
			return this._chemEffect11Count;
        }
        
        // Capped at _chemEffect11Max, with no lower bound: a max of 3 and a value of 5 store 3.
        set
        {
			this._chemEffect11Count = Mathf.Min(this._chemEffect11Max, value);
        }
    }
    
    public float stamina
    {
        get
        {
            return this._stamina;
        }
        
        // Clamped at zero; there is no upper clamp here.
        set
        {
			this._stamina = Mathf.Max(0f, value);
        }
    }

	public Vector3 velocity
	{
		get
		{
			return this.agent.velocity;
		}
	}

    /// <summary>
    /// Free when idle or moving and the post-dribble timer has reached zero; Update clamps that
    /// timer at zero, so the exact comparison holds.
    /// </summary>
    public bool isAvaliable
    {
        get
        {
            return (
            	this.currAction.GetType() == typeof(FootballerActionNone) || 
            	this.currAction.GetType() == typeof(FootballerActionMove)
            ) && this.afterDribbleTime == 0f;
        }
    }
    
    /// <summary>
    /// Fever mode is the sync shield's active state, and false when there is no shield.
    /// </summary>
    public bool isFeverMode
    {
    	get
    	{
    		if (this._syncShield == null) {
    			return false;
    		}
    		return this._syncShield.activeSelf;
    	}
    }

	/// <summary>
	/// Like isAvaliable, but without the afterDribbleTime condition.
	/// </summary>
	public bool canTackleBy
	{
		get
		{
			return this.currAction.GetType() == typeof(FootballerActionNone) || 
            	   this.currAction.GetType() == typeof(FootballerActionMove);
		}
	}
	
	/// <summary>
	/// Setting different data refills stamina, clears the chemistry-by-id map and rebuilds the
	/// model; setting the same object does nothing.
	/// </summary>
	public virtual FootballerData footballerData
	{
		get
		{
			return this._footballerData;
		}
		
		set
		{
			if(this._footballerData != value)
			{
				this._footballerData = value;
				this.stamina = (float)this.totalStamina;
				this._dictChemistryEffect.Clear();
				this.UpdateModel();

				if(this.footballerUI != null)
				{
					this.footballerUI.footballer = this;
				}
			}
		}
	}

	/// <summary>
	/// Exact type match; subclasses of the given type are not counted.
	/// </summary>
	private bool ContainAction(System.Type type)
	{
		foreach(FootballerAction footballerAction in this.footballerActions)
		{
			if(footballerAction.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// An empty queue yields a new FootballerActionNone on each call rather than null, so any state
	/// set on that object is lost.
	/// </summary>
	public FootballerAction currAction
	{
		get
		{
			if(this.footballerActions.Count > 0)
			{
				return this.footballerActions[0];
			}
			return new FootballerActionNone();
		}
	}
	
	/// <summary>
	/// Shirt colour ids are 1-based into ShirtColors. Out-of-range ids are stored but not applied,
	/// and the tint is applied only for models 1 and 3, or when there is no data.
	/// </summary>
	public int shirtColorID
	{
		get
		{
			return this._shirtColorID;
		}
		
		set
		{
			this._shirtColorID = value;

			if(this.footballerData == null || this.footballerData.model == 1 || this.footballerData.model == 3)
			{
				if(
					this._shirtColorID > 0 &&
					this._shirtColorID <= ShirtDatasObject.Instance.ShirtColors.Length
				)
				{
					this._body.GetComponent<Renderer>().materials[0].SetColor("_Color", ShirtDatasObject.Instance.ShirtColors[this._shirtColorID - 1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Write-only; it has no effect when the model has no FootballerHeadLookAt.
	/// </summary>
	public bool headLook
	{
        set
        {
            if (this._headLookAt != null)
            {
                this._headLookAt.enable = value;
            }
        }
	}
}
