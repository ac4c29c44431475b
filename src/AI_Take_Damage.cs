/*
 * Fires the Hit trigger whenever health changes to a value below what it was at state entry,
 * listening only between enter and exit. The cached value is never refreshed, so with 100 at
 * entry, dropping to 90 and then healing to 95 still triggers Hit.
 */
using UnityEngine;

public class AI_Take_Damage : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;

	private int Healthcache;
	private Animator anim;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
		anim = anim ?? animator;

		Healthcache = aiAgent.Health;
		aiAgent.OnHealthChanged += TakeDamage;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent.OnHealthChanged -= TakeDamage;
	}

	private void TakeDamage()
	{
		if (aiAgent.Health < Healthcache)
		{ anim.SetTrigger("Hit"); }
	}
}
