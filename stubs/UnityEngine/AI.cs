// Stand-in for Unity's navigation, plain: NavMeshAgent walks straight toward its destination at its
// speed (no mesh), NavMeshObstacle, NavMesh.CalculateTriangulation answers what the host set.
using System;

namespace UnityEngine
{
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	public class NavMeshAgent : Behaviour, ITicking
	{
		Vector3 _destination;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float baseOffset { get; set; }
		public bool updateRotation { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool autoBraking { get; set; } = true;
		public bool isStopped { get; set; }
		public int avoidancePriority { get; set; } = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
		public Vector3 velocity { get; set; }
		public Vector3 desiredVelocity { get { return velocity; } }
		public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
		public Vector3 destination { get { return hasPath ? _destination : transform.position; } set { SetDestination(value); } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(Flat(transform.position), Flat(_destination)) : 0f; } }
		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			_destination = target; hasPath = true; isStopped = false;
			return true;
		}
		public void Stop() { isStopped = true; velocity = Vector3.zero; }
		public void Resume() { isStopped = false; }
		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 position) { transform.position = position; ResetPath(); return true; }

		void ITicking.Tick(float dt)
		{
			if (!enabled || !hasPath || isStopped || !updatePosition) { velocity = Vector3.zero; return; }
			var to = Flat(_destination) - Flat(transform.position);
			float step = speed * Time.deltaTime, left = to.magnitude;
			if (left <= Math.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; return; }
			var move = to / left * Math.Min(step, left - stoppingDistance < 0 ? 0 : left - stoppingDistance);
			transform.position += move;
			velocity = Time.deltaTime > 0 ? move / Time.deltaTime : Vector3.zero;
			if (updateRotation && move.sqrMagnitude > 0) transform.rotation = Quaternion.LookRotation(move);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

}

namespace UnityEngine.AI
{
	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
		public int[] indices;
		public int[] areas;
	}

	public static class NavMesh
	{
		/// <summary>What CalculateTriangulation answers: set by the host.</summary>
		public static NavMeshTriangulation triangulation = new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };
		public static NavMeshTriangulation CalculateTriangulation() { return triangulation; }
	}
}
