/*
 * Turns a drop in health to zero or below into the death animation for the AI on this Animator.
 * Entering the state subscribes HealthCheck to the agent's health event and exiting unsubscribes
 * it, so deaths are only handled while the Animator is in this state.
 */
using UnityEngine;

public class AI_Check_Die : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;
	private Ragdoll ragdoll;
	private Animator anim;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
		ragdoll = ragdoll ?? animator.gameObject.GetComponent<Ragdoll>();

		aiAgent.OnHealthChanged += HealthCheck;
		anim = animator;

	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent.OnHealthChanged -= HealthCheck;
	}

	private void HealthCheck()
	{
		// Health is copied to the Animator before the Die trigger is set. Removing the object from
		// both RespawnManager lists stops detectors from choosing it as a target.
		if (aiAgent.Health <= 0)
		{
			anim.SetInteger("Health", aiAgent.Health);

			anim.SetTrigger("Die");
			anim.SetBool("Alive", false);
			agent.enabled = false;

			if (RespawnManager.GetInstance().AIEnemies.Contains(aiAgent.gameObject))
			{
				RespawnManager.GetInstance().AIEnemies.Remove(aiAgent.gameObject);
			}

			if(RespawnManager.GetInstance().AITargets.Contains(aiAgent.gameObject))
			{
				RespawnManager.GetInstance().AITargets.Remove(aiAgent.gameObject);
			}
		}
	}
}
