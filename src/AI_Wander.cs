/*
 * Moves the AI either to random points around itself or between its waypoints. Without waypoints,
 * a new random offset within WanderRange is chosen whenever the agent nears the current one. With
 * waypoints, the agent walks to a waypoint, turns to match its facing, then fires Trigger.
 * alreadywander makes Wander pick at most one destination until arrival or refresh clears it.
 */
using UnityEngine;

/// <summary>
/// A simple script which detects when an enemy AI should wander around the map.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_Wander : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;

	private int waypointIndex;
	private float t;

	private Transform WanderTarget;
	private Transform LastTarget;
	private Quaternion BaseRotation;
	private Quaternion LookRotation;
	public string Trigger;

	private bool arrived;
	private bool alreadywander;
	/// <summary>
	/// Divides WanderRange to give the distance at which a new point is picked; WanderRange 10 with
	/// 5 gives 2 units.
	/// </summary>
	public float RefreshDistance = 5f; //Divider

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();

		Wander();
	}

	private void Wander()
	{
		// The flag survives leaving the state, so re-entering before arrival keeps the old
		// destination.
		if (alreadywander) { return; }

		alreadywander = true;

		if(aiAgent.Waypoints == null || aiAgent.Waypoints.Count == 0)
		{
			Vector3 offset = new Vector3(
				Random.Range(-aiAgent.WanderRange, aiAgent.WanderRange),
				0f,
				Random.Range(-aiAgent.WanderRange, aiAgent.WanderRange)
			);
			if (agent.enabled && agent.isOnNavMesh)
			{
				agent.SetDestination(agent.gameObject.transform.position + offset);		
			}		
		}
		else
		{
			if(aiAgent.Patrol && waypointIndex >= aiAgent.Waypoints.Count) { waypointIndex = 0; }

			// Picks again while the choice equals the previous waypoint, unless there is only one
			// waypoint.
			while(WanderTarget == null || (WanderTarget == LastTarget && aiAgent.Waypoints.Count > 1))
			{ 
				WanderTarget = aiAgent.Waypoints[aiAgent.Patrol ? waypointIndex : Utils.RandomRange(0, aiAgent.Waypoints.Count - 1)];
			}

			LastTarget = WanderTarget;

			if (agent.enabled && agent.isOnNavMesh)
			{
				agent.SetDestination(WanderTarget.position);		
			}		
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (aiAgent.Waypoints == null || aiAgent.Waypoints.Count == 0)
		{
			if (agent.enabled && agent.isOnNavMesh && agent.remainingDistance < aiAgent.WanderRange / RefreshDistance)
			{
				alreadywander = false;

				Wander();
			}
		}
		else
		{
			// Having no path after a destination was chosen counts as arrival. The current
			// rotation and the waypoint's forward become the two ends of the turn.
			if (agent.enabled && agent.isOnNavMesh && !agent.hasPath && alreadywander)
			{
				BaseRotation = animator.gameObject.transform.rotation;
				LookRotation = Quaternion.LookRotation(WanderTarget.forward);

				arrived = true;
			}

			if (arrived)
			{
				// t grows by frame time, so the turn takes about one second.
				if (t < 1f)
				{
					animator.gameObject.transform.rotation = Quaternion.Slerp(BaseRotation, LookRotation, t);
					t += Time.deltaTime;
				}
				else
				{
					t = 0f;
					arrived = false;
					alreadywander = false;
					if(aiAgent.Patrol) { waypointIndex++; }

					animator.SetTrigger(Trigger);
				}
			}
		}
	}

	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
		agent.Stop();
	}
}
