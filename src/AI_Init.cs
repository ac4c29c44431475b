using UnityEngine;

/// <summary>
/// A simple script which detects when an enemy AI should initialize its components and parameters.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_Init : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;
	private Ragdoll ragdoll;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
		ragdoll = ragdoll ?? animator.gameObject.GetComponent<Ragdoll>();

		ragdoll.isRagdoll = false;

		agent.angularSpeed = 720f;

		agent.radius = 0.3f / agent.transform.localScale.x;
		agent.height = 1.5f / agent.transform.localScale.x;
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		animator.SetTrigger("Idle");
		animator.SetBool("Alive", true);
		animator.SetBool("FoundTarget", false);
		animator.SetInteger("Health", aiAgent.Health);
		animator.SetBool("CrawlState", false);
		animator.SetBool("ToCrawl", false);
		animator.enabled = true;

		if (!agent.enabled)
		{
			agent.enabled = true;
		}
	}
}
