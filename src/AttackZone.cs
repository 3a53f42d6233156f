/*
 * Represents a rectangular field zone that holds hand-set links to other zones for passing and
 * moving, and ranks pass targets for a footballer. Start turns the zone's centre and size into an
 * XZ Rect and sums the move percentages, capped at 1. GetAttackZonePriorityForFootballer takes the
 * pass list for the receiving position point's field position through GetPassToFieldPos2. It puts
 * zones that suit both the footballer's playing style and attack direction first, then zones that
 * suit only one, and sorts each group by distance. The gizmo methods draw the zone as a flat box,
 * with coloured arrows to the linked zones in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackZone : MonoBehaviour {

  public float width = 10;
  public float height = 10;
  public Color color = Color.white;
  public AttackZone attackZone1To1;

  /// <summary>
  /// Plain target lists, grouped by the receiver's field position; GetPassToFieldPos hands these
  /// out and the selected-gizmo pass draws them.
  /// </summary>
  public List<AttackZone> listPassToFW = new List<AttackZone>();
  public List<AttackZone> listPassToMF = new List<AttackZone>();
  public List<AttackZone> listPassToDF = new List<AttackZone>();

  /// <summary>
  /// Pass targets with suitability flags; GetAttackZonePriorityForFootballer reads these lists, not
  /// the plain ones above.
  /// </summary>
  public List<AttackZoneForPass> listAttackZoneForPassToFW = new List<AttackZoneForPass>();
  public List<AttackZoneForPass> listAttackZoneForPassToMF = new List<AttackZoneForPass>();
  public List<AttackZoneForPass> listAttackZoneForPassToDF = new List<AttackZoneForPass>();

  public List<AttackZone> listMoveTo = new List<AttackZone>();
  public List<float> listMoveToPercentage = new List<float>();
  public List<float> listMoveToCentrePercentage = new List<float>();
  public List<float> listMoveToSidePercentage = new List<float>();
  /// <summary>
  /// Set in Start by adding each entry of listMoveToPercentage onto the current value, then capping
  /// at 1: entries 0.4, 0.5 and 0.3 add up to 1.2, which is stored as 1.
  /// </summary>
  public float totalMoveToPercentage;

  /// <summary>
  /// Built in Start in world XZ, with Rect.y holding world z: a zone at (20, 0, 30) with width 10
  /// and height 10 gives xMin 15, yMin 25, xMax 25, yMax 35.
  /// </summary>
  public Rect rect;

  public bool showGizmos = true;
  public bool showPassGizmosFW = true;
  public bool showPassGizmosMF = true;
  public bool showPassGizmosDF = true;

  /// <summary>
  /// Drawn for every zone, selected or not: a box 0.1 thick, with width along x and height along z.
  /// </summary>
  void OnDrawGizmos() {
    if (!showGizmos) {
      return;
    }
    Gizmos.color = color;
    Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, height));
  }

  /// <summary>
  /// The arrows for AttackZoneForPass entries are drawn first, one colour per group (blue DF,
  /// yellow MF, green FW), and entries with no zone are skipped.
  /// </summary>
  void OnDrawGizmosSelected() {
    if (showPassGizmosDF) {

      Gizmos.color = Color.blue;
      foreach (AttackZoneForPass forPass in listAttackZoneForPassToDF) {
        if (forPass.attackZone != null) {
          DrawArrow.ForGizmo(transform.position, forPass.attackZone.transform.position - transform.position, 0.25f, 20.0f);
        }
      }
    }

    if (showPassGizmosMF) {

      Gizmos.color = Color.yellow;
      foreach (AttackZoneForPass forPass in listAttackZoneForPassToMF) {
        if (forPass.attackZone != null) {
          DrawArrow.ForGizmo(transform.position, forPass.attackZone.transform.position - transform.position, 0.25f, 20.0f);
        }
      }
    }

    if (showPassGizmosFW) {

      Gizmos.color = Color.green;
      foreach (AttackZoneForPass forPass in listAttackZoneForPassToFW) {
        if (forPass.attackZone != null) {
          DrawArrow.ForGizmo(transform.position, forPass.attackZone.transform.position - transform.position, 0.25f, 20.0f);
        }
      }
    }




    // With showGizmos off, OnDrawGizmos draws nothing, so a selected zone still shows its box
    // here; the plain-list and move arrows below are skipped in that case.
    if (!showGizmos) {
      Gizmos.color = color;
      Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, height));
      return;
    }
    Gizmos.color = Color.blue;
    foreach (AttackZone attackZone in listPassToDF) {
      DrawArrow.ForGizmo(transform.position, attackZone.transform.position - transform.position, 0.25f, 20.0f);
    }
    Gizmos.color = Color.yellow;
    foreach (AttackZone attackZone in listPassToMF) {
      DrawArrow.ForGizmo(transform.position, attackZone.transform.position - transform.position, 0.25f, 20.0f);
    }
    Gizmos.color = Color.green;
    foreach (AttackZone attackZone in listPassToFW) {
      DrawArrow.ForGizmo(transform.position, attackZone.transform.position - transform.position, 0.25f, 20.0f);
    }
    // Red arrows show the listMoveTo links; the plain lists above are drawn in the same colours as
    // their AttackZoneForPass counterparts.
    Gizmos.color = Color.red;
    foreach (AttackZone attackZone in listMoveTo) {
      DrawArrow.ForGizmo(transform.position, attackZone.transform.position - transform.position, 0.25f, 20.0f);
    }
  }

  void Start() {
    rect = Rect.MinMaxRect(transform.position.x - width / 2f, transform.position.z - height / 2f,
                             transform.position.x + width / 2f, transform.position.z + height / 2f);
    foreach (float p in listMoveToPercentage) {
      totalMoveToPercentage += p;
    }
    totalMoveToPercentage = Mathf.Min(1, totalMoveToPercentage);
  }

  void Update() {
  }

  /// <summary>
  /// Returns the zone's own list object, so a caller that edits it changes this zone. kGK or any
  /// other value logs an error and returns null.
  /// </summary>
  public List<AttackZone> GetPassToFieldPos(PositionPoint.FieldPosition fieldPosition) {
    switch (fieldPosition) {
      case PositionPoint.FieldPosition.kDF:
        return listPassToDF;
      case PositionPoint.FieldPosition.kMF:
        return listPassToMF;
      case PositionPoint.FieldPosition.kFW:
        return listPassToFW;
    }
    Debug.LogError("Error Occur!!!");
    return null;
  }

  /// <summary>
  /// Same mapping as GetPassToFieldPos, for the flagged lists used by the ranking below.
  /// </summary>
  public List<AttackZoneForPass> GetPassToFieldPos2(PositionPoint.FieldPosition fieldPosition) {
    switch (fieldPosition) {
      case PositionPoint.FieldPosition.kDF:
        return listAttackZoneForPassToDF;
      case PositionPoint.FieldPosition.kMF:
        return listAttackZoneForPassToMF;
      case PositionPoint.FieldPosition.kFW:
        return listAttackZoneForPassToFW;
    }
    Debug.LogError("Error Occur!!!");
    return null;
  }

  /// <summary>
  /// The position point must be kDF, kMF or kFW, because kGK gets null from GetPassToFieldPos2.
  /// Example: entries A (both flags match), B (style only), C (neither) and D (both) give [A, D]
  /// sorted nearest first, then B; C never appears.
  /// </summary>
  public List<AttackZone> GetAttackZonePriorityForFootballer(FootballerBase footballer, PositionPoint positionPoint) {
    List<AttackZone> listResult = new List<AttackZone>();
    List<AttackZone> listNonpriorityAttackZone = new List<AttackZone>();
    List<AttackZoneForPass> listAttackZoneForPass = GetPassToFieldPos2(positionPoint.fieldPosition);
    foreach (AttackZoneForPass attackZoneForPass in listAttackZoneForPass) {
      if (PassZoneSuitForPlayingStyle(attackZoneForPass, footballer.footballerData) &&
        PassZoneSuitForAttackDirection(attackZoneForPass, footballer.footballerData)) {
        // An entry whose attackZone is unset is logged and left out, so the result holds no nulls.
        if (attackZoneForPass.attackZone == null) {
          Debug.LogError("AttackZoneForPass Contains null AttackZone: " + this.name + " position " + positionPoint.fieldPosition.ToString());
        } else {
          listResult.Add(attackZoneForPass.attackZone);
        }
      }
    }

    // Distances compare localPosition values, so the zones and the position point are measured in
    // their own parents' spaces.
    listResult = SortAttackZoneByNearest(listResult, positionPoint.transform.localPosition);

    // Entries that match both checks are already in listResult, so this second pass collects those
    // that match exactly one. The Contains check also skips a zone that was already placed.
    foreach (AttackZoneForPass attackZoneForPass in listAttackZoneForPass) {
      if (!listResult.Contains(attackZoneForPass.attackZone)) {
        if (PassZoneSuitForPlayingStyle(attackZoneForPass, footballer.footballerData) ||
          PassZoneSuitForAttackDirection(attackZoneForPass, footballer.footballerData)) {
          if (attackZoneForPass.attackZone == null) {
            Debug.LogError("AttackZoneForPass Contains null AttackZone: " + this.name + " position " + positionPoint.fieldPosition.ToString());
          } else {
            listNonpriorityAttackZone.Add(attackZoneForPass.attackZone);
          }
        }
      }
    }

    listNonpriorityAttackZone = SortAttackZoneByNearest(listNonpriorityAttackZone, positionPoint.transform.localPosition);

    // The lesser matches always come after every full match, whatever their distance.
    listResult.AddRange(listNonpriorityAttackZone);

    return listResult;
  }

  /// <summary>
  /// Maps the footballer's playing style to the matching flag on the pass entry; any unlisted style
  /// counts as unsuitable.
  /// </summary>
  private bool PassZoneSuitForPlayingStyle(AttackZoneForPass attackZoneForPass, FootballerData footballerData) {
    switch (footballerData.playingStyle) {
      case FootballerData.PlayingStyle.ATTACK:
        return attackZoneForPass.forAttack;
      case FootballerData.PlayingStyle.NORMAL:
        return attackZoneForPass.forNormal;
      case FootballerData.PlayingStyle.DEFEND:
        return attackZoneForPass.forDefend;
    }
    return false; // won't go here
  }

  /// <summary>
  /// CENTER and SIDE map to forCenter and forSide; any other direction counts as unsuitable.
  /// </summary>
  private bool PassZoneSuitForAttackDirection(AttackZoneForPass attackZoneForPass, FootballerData footballerData) {
    switch (footballerData.attackDirection) {
      case FootballerData.AttackDirection.CENTER:
        return attackZoneForPass.forCenter;
      case FootballerData.AttackDirection.SIDE:
        return attackZoneForPass.forSide;
    }
    return false; // won't go here
  }

  // Bubble sort, since usually the list is short.
  private List<AttackZone> SortAttackZoneByNearest(List<AttackZone> listAttackZone, Vector3 position) {
    AttackZone tempObj = null;
    // Sorts the given list in place and returns the same object, nearest first. It runs Count
    // passes of Count - 1 neighbour comparisons and swaps only on a strict greater-than, so zones
    // at equal distance keep their order. Example: distances 9, 1, 4 become 1, 4, 9.
    for (int write = 0; write < listAttackZone.Count; write++) {
      for (int sort = 0; sort < listAttackZone.Count - 1; sort++) {
        // Squared distance orders the zones the same way as true distance, without a square root.
        float distance1 = Vector3.SqrMagnitude(listAttackZone[sort].transform.localPosition - position);
        float distance2 = Vector3.SqrMagnitude(listAttackZone[sort + 1].transform.localPosition - position);
        if (distance1 > distance2) {
          tempObj = listAttackZone[sort + 1];
          listAttackZone[sort + 1] = listAttackZone[sort];
          listAttackZone[sort] = tempObj;
        }
      }
    }

    return listAttackZone;
  }
}
