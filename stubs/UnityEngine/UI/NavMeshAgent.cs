// Stand-in for Unity's engine (UnityEngine.AI): NavMeshAgent. Navigation is not rebuilt here: the agent keeps
// its settings and the destination it is given and moves nothing; Warp places the transform.
namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	public sealed class NavMeshAgent : Behaviour
	{
		[SerializeField] private float m_Speed = 3.5f;
		[SerializeField] private float m_AngularSpeed = 120f;
		[SerializeField] private float m_Acceleration = 8f;
		[SerializeField] private float m_StoppingDistance;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private float m_BaseOffset;
		[SerializeField] private bool m_AutoBraking = true;
		[SerializeField] private bool m_UpdatePosition = true;
		[SerializeField] private bool m_UpdateRotation = true;
		[SerializeField] private int m_AvoidancePriority = 50;
		[SerializeField] private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		[SerializeField] private int m_AreaMask = -1;
		private Vector3 m_Destination;
		private Vector3 m_Velocity;
		private bool m_HasPath;
		private bool m_IsStopped;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float baseOffset { get { return m_BaseOffset; } set { m_BaseOffset = value; } }
		public bool autoBraking { get { return m_AutoBraking; } set { m_AutoBraking = value; } }
		public bool updatePosition { get { return m_UpdatePosition; } set { m_UpdatePosition = value; } }
		public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
		public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }
		public ObstacleAvoidanceType obstacleAvoidanceType { get { return m_ObstacleAvoidanceType; } set { m_ObstacleAvoidanceType = value; } }
		public int areaMask { get { return m_AreaMask; } set { m_AreaMask = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		/// <summary>
		/// Always zero here; in Unity it is the velocity that the path steering asks for.
		/// </summary>
		public Vector3 desiredVelocity { get { return Vector3.zero; } }
		public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }
		public bool hasPath { get { return m_HasPath; } }
		/// <summary>
		/// Always false here; Unity reports true while a requested path is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		/// <summary>
		/// Always true here; Unity gives false when the agent is off the NavMesh.
		/// </summary>
		public bool isOnNavMesh { get { return true; } }

		// Where the agent is asked to go; setting it is SetDestination.
		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : transform.position; }
			set { SetDestination(value); }
		}

		public Vector3 nextPosition
		{
			get { return transform.position; }
			// The value is ignored here; in Unity it sets the simulated position.
			set { }
		}

		// No path is computed, so the agent is taken to stand where its path ends.
		public float remainingDistance
		{
			get { return 0f; }
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public void Stop()
		{
			m_IsStopped = true;
			m_Velocity = Vector3.zero;
		}

		public void Resume()
		{
			m_IsStopped = false;
		}

		public void ResetPath()
		{
			m_HasPath = false;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			m_HasPath = false;
			return true;
		}

		public void Move(Vector3 offset)
		{
			// Nothing constrains this move; Unity keeps it on the NavMesh.
			transform.position = transform.position + offset;
		}
	}
}
