/*
 * Places a team's formation position points each frame according to status. Awake caches the child
 * PositionPoints, a lookup by name, the optional attack and defend zone controllers, and the world
 * positions of the corner children. UpdatePositions handles each status in turn. Normal scales and
 * shifts each point's original position around the ball and _attackZoneZ, Attack and Defend hand
 * placement to the zone controllers, corner statuses copy the stored points by index, and penalty
 * statuses pin the points to fixed lines. _attackZoneZ is state shared across frames: Attack only
 * moves it forward and Defend only moves it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionController:MonoBehaviour {

  public bool isPause = false;
  public Football football;
  public PositionController oppoPositionController;
  /// <summary>
  /// Width and height as set at Awake; SetNormalPos and GetReferencePosition scale original
  /// positions by width and height over these.
  /// </summary>
  private float _originalWidth;
  private float _originalHeight;
  private List<PositionPoint> _listPositionPoint;
  private AttackZoneController _attackZoneController;
  private DefendZoneController _defendZoneController;

  public Dictionary<string, PositionPoint> dictPositionPoint = new Dictionary<string, PositionPoint>();

  /// <summary>
  /// Used in GetReferencePosition: the ball's x is divided by factorX, _attackZoneZ by factorZ, and
  /// factorH caps the forward spread of the formation.
  /// </summary>
  public float factorX = 2f;
  public float factorZ = 2f;
  public float factorH = 20f;
  public float width = 54f;
  public float height = 76f;
  public Color positionColor = Color.white;
  public Color borderColor = Color.blue;

  // Attack Pos
  private List<Vector3> _cornerAttackPoints = new List<Vector3>();
  private List<Vector3> _cornerDefendPoints = new List<Vector3>();

  public enum Status {
    Normal,
    Attack,
    Defend,
    CornerAttack,
    CornerDefend,
    PenaltyAttack,
    PenaltyDefend,
  }

  public Status status = Status.Normal;
  public PositionPoint currAttached = null;
  public bool leftAttack = false;
  public bool rightAttack = false;

  public List<PositionPoint> listPositionPoint {
    get {
      return _listPositionPoint;
    }
  }

  public AttackZoneController attackZoneController {
    get {
      return _attackZoneController;
    }
  }

  public DefendZoneController defendZoneController {
    get {
      return _defendZoneController;
    }
  }

  /// <summary>
  /// Line across the formation in this controller's local z; the setter lets other code move it
  /// directly.
  /// </summary>
  private float _attackZoneZ = 0;
  public float attackZoneZ {
    set {
      _attackZoneZ = value;
    }
  }

  public float originalWidth {
    get {
      return _originalWidth;
    }
  }

  public float originalHeight {
    get {
      return _originalHeight;
    }
  }

  public float kRepel = 100;
  public float kAttract = 150;
  public float pushUpSpeed = 1;

  void Awake() {
    _originalWidth = width;
    _originalHeight = height;
    // The list order is fixed here and is the index order used to pair points with the corner
    // positions in UpdatePositions.
    _listPositionPoint = new List<PositionPoint>(GetComponentsInChildren<PositionPoint>());
    Transform attackZoneController = transform.Find("AttackZoneController");
    if (attackZoneController != null) {
      _attackZoneController = attackZoneController.GetComponent<AttackZoneController>();
    }
    Transform defendZoneController = transform.Find("DefendZoneController");
    if (defendZoneController != null) {
      _defendZoneController = defendZoneController.GetComponent<DefendZoneController>();
    }

    foreach (PositionPoint pp in _listPositionPoint) {
      // Dictionary.Add throws on a repeated key, so the PositionPoint object names must be unique
      // under this controller.
      dictPositionPoint.Add(pp.name, pp);
    }

    // attack point
    foreach (Transform child in transform.Find("Corner_Attack")) {
      // World positions are copied once, so later moves of this controller do not move the corner
      // targets.
      _cornerAttackPoints.Add(child.position);
    }
    foreach (Transform child in transform.Find("Corner_Defend")) {
      _cornerDefendPoints.Add(child.position);
    }
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    UpdatePositions();
  }

  void OnDrawGizmos() {
    Vector3 lbc = new Vector3(transform.localPosition.x - width / 2f, 0f, transform.localPosition.z - height / 2f);
    Vector3 rbc = new Vector3(transform.localPosition.x + width / 2f, 0f, transform.localPosition.z - height / 2f);
    Vector3 ltc = new Vector3(transform.localPosition.x - width / 2f, 0f, transform.localPosition.z + height / 2f);
    Vector3 rtc = new Vector3(transform.localPosition.x + width / 2f, 0f, transform.localPosition.z + height / 2f);

    Gizmos.color = borderColor;
    Gizmos.DrawLine(lbc, ltc);
    Gizmos.DrawLine(ltc, rtc);
    Gizmos.DrawLine(rtc, rbc);
    Gizmos.DrawLine(rbc, lbc);

    PositionPoint[] arrPositionPoint = GetComponentsInChildren<PositionPoint>();
    foreach (PositionPoint pp in arrPositionPoint) {
      Gizmos.color = positionColor;
      Gizmos.DrawSphere(pp.transform.position, 1f);
    }

    // Marks the current _attackZoneZ line across the full width, converted to world space.
    Gizmos.DrawLine(transform.TransformPoint(new Vector3(width / 2, 0, _attackZoneZ)), transform.TransformPoint(new Vector3(-width / 2, 0, _attackZoneZ)));

    if (status == Status.Defend) {
      Gizmos.color = Color.blue;
    }
  }

  /// <summary>
  /// Restores size, position and pause; status and _attackZoneZ keep their current values.
  /// </summary>
  public void Reset() {
    width = _originalWidth;
    height = _originalHeight;
    transform.position = Vector3.zero;
    isPause = false;
  }

  public void UpdatePositions() {
    foreach (PositionPoint pp in _listPositionPoint) {
      // Each point's prevPosition receives this controller's world position before the point is
      // moved this frame.
      pp.prevPosition = transform.position;
    }
    switch (status) {
      case Status.Attack: {
          // The line advances at pushUpSpeed per second, or jumps to the ball target's z if that
          // is further: from 10 with speed 1 and a 0.02 s frame it becomes 10.02, and a target z
          // of 15 gives 15.
          _attackZoneZ = Mathf.Max(_attackZoneZ + pushUpSpeed * Time.deltaTime, transform.TransformPoint(football.targetPosition).z);
          SetAttackPos();
          break;
        }
      case Status.Defend: {
          // In defence the line can only drop back toward the ball target's z, never advance.
          _attackZoneZ = Mathf.Min(_attackZoneZ, transform.TransformPoint(football.targetPosition).z);
          SetDefendPos();
          break;
        }
      case Status.CornerAttack: {
          // Point i takes corner position i, so the corner parents need at least as many children
          // as there are position points.
          for (int i = 0; i < _listPositionPoint.Count; i++) {
            PositionPoint pp = _listPositionPoint[i];
            pp.transform.position = _cornerAttackPoints[i];
          }
          break;
        }
      case Status.CornerDefend: {
          for (int i = 0; i < _listPositionPoint.Count; i++) {
            PositionPoint pp = _listPositionPoint[i];
            pp.transform.position = _cornerDefendPoints[i];
          }
          break;
        }
      case Status.PenaltyAttack:
      case Status.PenaltyDefend: {
          for (int i = 0; i < _listPositionPoint.Count; i++) {
            PositionPoint pp = _listPositionPoint[i];
            float pointX = pp.transform.localPosition.x;
            // Points within 2.8 of the centre line are pushed out to ±2.8 (x = 1.5 becomes 2.8,
            // and x = 0 becomes -2.8), while wider points keep their x; z is set to 53 for attack
            // and -23 for defence.
            if (pointX > -2.8f && pointX < 2.8f) {
              if (pointX > 0) {
                pointX = 2.8f;
              } else {
                pointX = -2.8f;
              }
            }
            pp.transform.localPosition = new Vector3(pointX, pp.transform.localPosition.y, (status == Status.PenaltyAttack ? 53 : -23));
          }
          break;
        }
      default:
        SetNormalPos();
        break;
    }
  }

  private void SetNormalPos() {
    // While paused, points are only scaled to the current size; otherwise GetReferencePosition
    // also shifts them with the ball.
    float ratioX = width / _originalWidth;
    float ratioZ = height / _originalHeight;
    foreach (PositionPoint pp in _listPositionPoint) {
      if (isPause) {
        pp.beforeForcePosition = new Vector3(pp.originalPosition.x * ratioX, pp.originalPosition.y, pp.originalPosition.z * ratioZ);
      } else {
        pp.beforeForcePosition = GetReferencePosition(pp.originalPosition);
      }

      pp.transform.localPosition = pp.beforeForcePosition;
    }

  }

  private void SetAttackPos() {

    if (football.currAttachedTo != null) {
      currAttached = football.currAttachedTo.positionCheckPoint;
    }
    _attackZoneController.SetMovePosition2(football, _listPositionPoint, currAttached);
  }

  private void SetDefendPos() {
    _defendZoneController.SetMovePosition2(football, _listPositionPoint, currAttached);
  }

  /// <summary>
  /// Example with width 54, height 76, both original: original (10, 0, 20), ball local x 6 and
  /// _attackZoneZ 10 give ballPos (3, 5). newX = 3 + 10 × 24 / 27 ≈ 11.89, and heightValue = min(38
  /// - 5, 20) = 20, so newZ = 5 + 20 × 20 / 38 ≈ 15.53. Both values are then clamped to the half
  /// width and half height.
  /// </summary>
  private Vector3 GetReferencePosition(Vector3 originalPosition) {
    float ratioX = width / _originalWidth;
    float ratioZ = height / _originalHeight;

    originalPosition.x *= ratioX;
    originalPosition.z *= ratioZ;

    Vector3 ballPos = transform.InverseTransformPoint(football.targetPosition);
    ballPos.x /= factorX;
    ballPos.z = _attackZoneZ;
    ballPos.z /= factorZ;
    float originalWidth = width / 2f;
    // The formation's x spread shrinks as the ball moves to one side, so points crowd toward the
    // ball's side.
    float widthValue = originalWidth - ballPos.x;
    float newX = ballPos.x + (originalPosition.x * widthValue / originalWidth);
    float originalHeight = height / 2f;
    float heightValue = Mathf.Min(originalHeight - ballPos.z, factorH);
    float newZ = ballPos.z + (originalPosition.z * heightValue / originalHeight);
    newX = Mathf.Min(Mathf.Max(newX, -originalWidth), originalWidth);
    newZ = Mathf.Min(Mathf.Max(newZ, -originalHeight), originalHeight);
    return new Vector3(newX, originalPosition.y, newZ);
  }


}
