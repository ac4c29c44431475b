using UnityEngine;

/// <summary>
/// A simple script which detects when an enemy AI should crawl forward.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_Crawl : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;
	private GameObject Target;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();

		aiAgent.OnTargetChanged += SetTarget;
		SetTarget();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (agent.enabled && Target != null)
		{
			agent.destination = Target.transform.position;
		}

		if (agent.enabled && agent.remainingDistance <= aiAgent.AttackRange && aiAgent.Health > 0)
		{
			aiAgent.Health = 0;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent.OnTargetChanged -= SetTarget;
	}

	private void SetTarget()
	{
		Target = aiAgent.CurrentTarget;
		if (agent.enabled && agent.isOnNavMesh && Target != null) { agent.SetDestination(Target.transform.position); }
	}
}
