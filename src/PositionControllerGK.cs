/*
 * Places the two goalkeeper position points each frame. When paused, both return to their original
 * positions. Otherwise MatchInfo decides which side attacks: the attacking keeper stays at its
 * original spot and the defending keeper moves off its goal toward the ball. A GameObject named
 * MatchInfo must exist when Awake runs.
 */
using UnityEngine;

public class PositionControllerGK:MonoBehaviour {

  public GameObject referenceObject;
  public bool isPause = false;
  private PositionPoint _positionPointPlayer;
  private PositionPoint _positionPointOppo;
  private MatchInfo _matchInfo;

  public float width = 62f;
  public float height = 92f;

  void Awake() {
    _positionPointPlayer = transform.Find("Position_Player_GK").GetComponent<PositionPoint>();
    _positionPointOppo = transform.Find("Position_Oppo_GK").GetComponent<PositionPoint>();
    _matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

    // Pause is checked first, so neither keeper follows the ball while it is set.
    if (isPause) {
      _positionPointPlayer.transform.position = _positionPointPlayer.originalPosition;
      _positionPointOppo.transform.position = _positionPointOppo.originalPosition;
    } else if (_matchInfo.IsFootballerTypeAttacking(typeof(FootballerPlayer))) {
      UpdateAttackingPosition(_positionPointPlayer);
      UpdateDefendingPosition(_positionPointOppo, _matchInfo.GetMyGoal(typeof(FootballerOpponent)).transform.position);
    } else {
      UpdateAttackingPosition(_positionPointOppo);
      UpdateDefendingPosition(_positionPointPlayer, _matchInfo.GetMyGoal(typeof(FootballerPlayer)).transform.position);
    }

  }

  void OnDrawGizmos() {
    Vector3 lbc = new Vector3(transform.position.x - width / 2f, 0f, transform.position.z - height / 2f);
    Vector3 rbc = new Vector3(transform.position.x + width / 2f, 0f, transform.position.z - height / 2f);
    Vector3 ltc = new Vector3(transform.position.x - width / 2f, 0f, transform.position.z + height / 2f);
    Vector3 rtc = new Vector3(transform.position.x + width / 2f, 0f, transform.position.z + height / 2f);

    Gizmos.color = Color.black;
    Gizmos.DrawLine(lbc, ltc);
    Gizmos.DrawLine(ltc, rtc);
    Gizmos.DrawLine(rtc, rbc);
    Gizmos.DrawLine(rbc, lbc);

    Gizmos.color = new Color(0, 1, 0, 0.5f);
    if (_positionPointPlayer) {
      Gizmos.DrawSphere(_positionPointPlayer.transform.position, 1f);
    }
    if (_positionPointOppo) {
      Gizmos.DrawSphere(_positionPointOppo.transform.position, 1f);
    }
  }

  private void UpdateAttackingPosition(PositionPoint pp) {
    pp.transform.position = pp.originalPosition;
  }

  private void UpdateDefendingPosition(PositionPoint pp, Vector3 goalPos) {
    // The ball is flattened to y = 0 so height does not change the distance or direction.
    Vector3 ftPos = new Vector3(_matchInfo.football.transform.position.x, 0, _matchInfo.football.transform.position.z);
    // The direction runs from the keeper's original position to the ball, not from the goal.
    // Example: goal (0, 0, -46), original (0, 0, -44) and ball (0, 0, -40) give a distance of 6,
    // so the keeper goes 10 units out, to (0, 0, -36); a ball 10 or more away gives 5 units.
    if (Vector3.Distance(ftPos, goalPos) < 10) {
      pp.transform.position = goalPos + (ftPos - pp.originalPosition).normalized * 10f;
    } else {
      pp.transform.position = goalPos + (ftPos - pp.originalPosition).normalized * 5f;
    }

    // The bounds are a width × height box centred on the world origin, not on this transform; a
    // keeper placed outside it falls back to its original position.
    if (Mathf.Abs(pp.transform.position.x) > width / 2f || Mathf.Abs(pp.transform.position.z) > height / 2f) {
      pp.transform.position = pp.originalPosition;
    }
  }
}
