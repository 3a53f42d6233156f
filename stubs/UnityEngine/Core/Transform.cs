// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform, a hierarchy with real local/world maths.
// Every GameObject gets a RectTransform (a Transform that can also act as a UI rect), so that
// GetComponent<RectTransform>() and `transform as RectTransform` work on any object, 2D or 3D.
// localPosition is the stored value; a RectTransform's anchoredPosition is derived from it through the parent
// rect and the anchors, so setting anchors or pivot keeps anchoredPosition, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public bool hasChanged { get; set; }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; hasChanged = true; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		// --- Points and directions ---------------------------------------------------------------------------------

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = _parent == null ? p : _parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(_localRotation) * (local - _localPosition), _localScale);
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		// --- Moving and turning ------------------------------------------------------------------------------------

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position = position + (relativeTo == null ? translation : relativeTo.TransformDirection(translation));
		}

		// --- Hierarchy ---------------------------------------------------------------------------------------------

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (destroyed || (object)p == (object)_parent) return;
			if (Object.IsNull(p)) p = null;
			for (Transform t = p; t != null; t = t._parent) if (t == this) return;   // no cycles
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasLive = go.IsLive;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (p != null) { Vector3 ps = p.lossyScale; _localScale = Divide(ws, ps); } else _localScale = ws;
			}
			hasChanged = true;
			bool nowLive = go.IsLive;
			if (!wasLive && nowLive) EngineHost.Activate(go);
			else if (wasLive && !nowLive) EngineHost.Deactivate(go);
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t._parent) if (t == p) return true;
			return false;
		}

		/// <summary>
		/// A transform without a parent always reports index 0 in this stub, unlike Unity, which
		/// gives a root object's position among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			List<Transform> list = _parent.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Finds a child by name or "a/b" path (inactive children too); missing objects are created blank.
		public Transform Find(string name)
		{
			// A path part with no live child of that name gets a blank child created under the
			// current transform, on the same layer and asset state, so this stub never returns
			// null, unlike Unity, where Find returns null for a missing child. For example,
			// Find("a/b") under an empty transform creates "a", then "b" under it, and returns
			// "b". FindNoCreate keeps Unity's null result.
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = t.FindChildNamed(part);
				if (next == null)
				{
					GameObject g = new GameObject(part, t.go.isAsset, true);
					g.layer = t.go.layer;
					g._transform.SetParent(t, false);
					next = g._transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindNoCreate(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.FindChildNamed(part);
				if (t == null) return null;
			}
			return t;
		}

		Transform FindChildNamed(string part)
		{
			if (part == "..") return _parent;
			foreach (Transform c in children) if (!c.destroyed && c.go.name == part) return c;
			return null;
		}

		/// <summary>
		/// This enumerates a copy of the child list taken when enumeration starts, so children
		/// added, removed or reordered inside a foreach do not change what is visited; Unity's
		/// enumerator reads children by index as it goes, so changes during the loop do show there.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// The copy hook: a Transform copies its local placement, not its parent or children.
		protected internal override void CopyFrom(Component original, Func<Object, Object> remap)
		{
			Transform o = (Transform)original;
			_localPosition = o._localPosition;
			_localRotation = o._localRotation;
			_localScale = o._localScale;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
		Vector2 _sizeDelta = new Vector2(100f, 100f);

		Vector2 ParentSize
		{
			get { RectTransform p = _parent as RectTransform; return p == null ? Vector2.zero : p.rect.size; }
		}

		// Where anchoredPosition (0,0) sits in the parent's local space.
		Vector2 AnchorReference
		{
			get
			{
				RectTransform p = _parent as RectTransform;
				if (p == null) return Vector2.zero;
				Rect pr = p.rect;
				Vector2 a = new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
				return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
			}
		}

		public Vector2 anchoredPosition
		{
			get { Vector2 r = AnchorReference; return new Vector2(_localPosition.x - r.x, _localPosition.y - r.y); }
			set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, _localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, _localPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(_localPosition.x, _localPosition.y, value.z); }
		}

		public Vector2 anchorMin { get { return _anchorMin; } set { Vector2 a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return _anchorMax; } set { Vector2 a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return _pivot; } set { Vector2 a = anchoredPosition; _pivot = value; anchoredPosition = a; } }
		public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; hasChanged = true; } }

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize;
				Vector2 size = new Vector2(_sizeDelta.x + ps.x * (_anchorMax.x - _anchorMin.x), _sizeDelta.y + ps.y * (_anchorMax.y - _anchorMin.y));
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y); }
			set
			{
				Vector2 o = offsetMin;
				Vector2 d = new Vector2(value.x - o.x, value.y - o.y);
				Vector2 a = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x - d.x, _sizeDelta.y - d.y);
				anchoredPosition = new Vector2(a.x + d.x * (1 - _pivot.x), a.y + d.y * (1 - _pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { Vector2 a = anchoredPosition; return new Vector2(a.x + _sizeDelta.x * (1 - _pivot.x), a.y + _sizeDelta.y * (1 - _pivot.y)); }
			set
			{
				Vector2 o = offsetMax;
				Vector2 d = new Vector2(value.x - o.x, value.y - o.y);
				Vector2 a = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x + d.x, _sizeDelta.y + d.y);
				anchoredPosition = new Vector2(a.x + d.x * _pivot.x, a.y + d.y * _pivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize;
			if (axis == Axis.Horizontal) _sizeDelta = new Vector2(size - ps.x * (_anchorMax.x - _anchorMin.x), _sizeDelta.y);
			else _sizeDelta = new Vector2(_sizeDelta.x, size - ps.y * (_anchorMax.y - _anchorMin.y));
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchor = end ? 1 : 0;
			Vector2 a = anchoredPosition;
			if (axis == 0) { _anchorMin.x = anchor; _anchorMax.x = anchor; _sizeDelta.x = size; }
			else { _anchorMin.y = anchor; _anchorMax.y = anchor; _sizeDelta.y = size; }
			float p = axis == 0 ? _pivot.x : _pivot.y;
			float v = end ? -inset - size * (1 - p) : inset + size * p;
			if (axis == 0) a.x = v; else a.y = v;
			anchoredPosition = a;
		}

		// Corners in local space: bottom-left, top-left, top-right, bottom-right.
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		protected internal override void CopyFrom(Component original, Func<Object, Object> remap)
		{
			base.CopyFrom(original, remap);
			RectTransform o = original as RectTransform;
			if (o == null) return;
			_anchorMin = o._anchorMin;
			_anchorMax = o._anchorMax;
			_pivot = o._pivot;
			_sizeDelta = o._sizeDelta;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
