using UnityEngine;

/// <summary>
/// A simple script which moves an enemy AI towards its target and attacks when in range.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_GoToTarget : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;
	private GameObject Target;
	private RaycastHit hit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();

		aiAgent.OnTargetChanged += SetTarget;
		SetTarget();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (Target != null && agent.enabled && agent.isOnNavMesh)
		{
			agent.destination = Target.transform.position;
		}

		if (Target != null && agent.enabled && Vector3.SqrMagnitude(agent.gameObject.transform.position - Target.transform.position) <= aiAgent.AttackRange * aiAgent.AttackRange)
		{
			if (Physics.Raycast(aiAgent.transform.position + Vector3.up, Target.transform.position - (aiAgent.transform.position + Vector3.up), out hit, 2f))
			{
				if (hit.collider.CompareTag("Untagged") || hit.collider.CompareTag("Enemy")) { return; }
				animator.SetTrigger("Attack");
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent.OnTargetChanged -= SetTarget;
	}

	private void SetTarget()
	{
		Target = aiAgent.CurrentTarget;
		if (Target != null && agent.enabled && agent.isOnNavMesh) { agent.SetDestination(Target.transform.position); }
	}
}
