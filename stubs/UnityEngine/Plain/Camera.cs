// Stand-in for Unity's engine (UnityEngine): Camera — plain (renders nothing), with a real perspective or
// orthographic projection from its transform and the Screen size for the point conversions.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public bool useOcclusionCulling = true;
		public bool allowHDR;

		public int pixelWidth { get { return Math.Max(1, (int)(Screen.width * rect.width)); } }
		public int pixelHeight { get { return Math.Max(1, (int)(Screen.height * rect.height)); } }
		/// <summary>
		/// The pixelRect setter ignores its value, unlike Unity, which moves and resizes the
		/// camera's viewport; so does the aspect setter below, where Unity would override the ratio
		/// used for projection until ResetAspect.
		/// </summary>
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } set { } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }

		/// <summary>The enabled camera on the object tagged "MainCamera" or named "Main Camera"; when the scene has
		/// none, GameObject.Find("Main Camera") makes that object and the camera is added to it.</summary>
		public static Camera main
		{
			// Unity returns null when no enabled camera is tagged "MainCamera"; this stub also
			// accepts a camera whose object is named "Main Camera" and falls back to the lookup
			// below.
			get
			{
				Camera named = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c == null || !c.isActiveAndEnabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (named == null && c.gameObject.name == "Main Camera") named = c;
				}
				if (named != null) return named;
				GameObject go = GameObject.Find("Main Camera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}
		/// <summary>
		/// In Unity this is the camera being rendered and is null outside rendering; here it is
		/// always the same as main.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		public void Render() { }
		public void ResetAspect() { }

		// Camera space: x right, y up, z forward (distance in front of the camera).
		Vector3 ToCameraSpace(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCameraSpace(Vector3 local) { return transform.position + transform.rotation * local; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCameraSpace(position);
			float hh = orthographic ? orthographicSize : Math.Abs(c.z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (hh == 0f) hh = 1E-6f;
			float hw = hh * aspect;
			return new Vector3(0.5f + c.x / (2f * hw), 0.5f + c.y / (2f * hh), c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z);
			float hw = hh * aspect;
			return FromCameraSpace(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
