// Stand-in for Unity's engine (UnityEngine): Ray, RaycastHit and Plane, computed for real (nothing is ever hit).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Ray normalizes its direction, and Plane keeps the form dot(normal, p) + distance = 0, both
	/// as in Unity.
	/// </summary>
	[Serializable]
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		/// <summary>
		/// Looks only on the collider's own object, unlike Unity, which returns the collider's
		/// attached Rigidbody, and that Rigidbody can sit on a parent.
		/// </summary>
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}

	[Serializable]
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
		public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
		public Plane(Vector3 a, Vector3 b, Vector3 c) { m_Normal = Vector3.Cross(b - a, c - a).normalized; m_Distance = -Vector3.Dot(m_Normal, a); }

		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }
		public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }
		public Vector3 ClosestPointOnPlane(Vector3 point) { return point - m_Normal * GetDistanceToPoint(point); }
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Math.Abs(vdot) < Mathf.Epsilon) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
