/*
 * Defines a formation slot holding its starting local position, its field-position class and a
 * ranking value. Start stores localPosition as originalPosition, and each assignment to
 * originalPosition reclassifies fieldPosition by z. Update recomputes posValue every frame from
 * beforeForcePosition. The static comparers let List.Sort order points by that value or by
 * original x or z.
 */
using UnityEngine;

public class PositionPoint : MonoBehaviour {

  public enum FieldPosition {
    kGK,
    kDF,
    kMF,
    kFW
  }
  public FieldPosition fieldPosition = FieldPosition.kFW;

  private Vector3 _originalPosition;
  public Vector3 originalPosition {
    get {
      return _originalPosition;
    }
    set {
      _originalPosition = value;
      UpdateFieldPosition();
    }
  }
  public Vector3 beforeForcePosition;
  public int posValue = 0;
  public Vector3 prevPosition;
  public FootballerBase footballer;

  // Use this for initialization
  void Start() {
    // Goes through the property, so the classification replaces whatever fieldPosition was set in
    // the inspector.
    originalPosition = transform.localPosition;
    prevPosition = originalPosition;
  }

  // Update is called once per frame
  void Update() {
    // Rewards forward, central points: beforeForcePosition (-6, 0, 20) gives 20 - 6 = 14, and (0,
    // 0, 20) gives 20.
    posValue = Mathf.RoundToInt(beforeForcePosition.z - Mathf.Abs(beforeForcePosition.x * 1f));
  }

  /// <summary>
  /// z = 20 gives kFW, z = 18 gives kMF and z = -25.5 gives kDF; this method never yields kGK.
  /// </summary>
  private void UpdateFieldPosition() {
    if (_originalPosition.z > 18f) {
      fieldPosition = FieldPosition.kFW;
    } else if (_originalPosition.z <= -25.5f) {
      fieldPosition = FieldPosition.kDF;
    } else {
      fieldPosition = FieldPosition.kMF;
    }
  }

  /// <summary>
  /// The Desc versions swap the arguments to reverse the order.
  /// </summary>
  public static int CompareByPosValueAsc(PositionPoint p1, PositionPoint p2) {
    return p1.posValue.CompareTo(p2.posValue);
  }

  public static int CompareByPosValueDesc(PositionPoint p1, PositionPoint p2) {
    return p2.posValue.CompareTo(p1.posValue);
  }

  public static int CompareByOriginalPositionsXAsc(PositionPoint p1, PositionPoint p2) {
    return p1.originalPosition.x.CompareTo(p2.originalPosition.x);
  }

  public static int CompareByOriginalPositionsXDesc(PositionPoint p1, PositionPoint p2) {
    return p2.originalPosition.x.CompareTo(p1.originalPosition.x);
  }

  public static int CompareByOriginalPositionsZAsc(PositionPoint p1, PositionPoint p2) {
    return p1.originalPosition.z.CompareTo(p2.originalPosition.z);
  }

  public static int CompareByOriginalPositionsZDesc(PositionPoint p1, PositionPoint p2) {
    return p2.originalPosition.z.CompareTo(p1.originalPosition.z);
  }
}
