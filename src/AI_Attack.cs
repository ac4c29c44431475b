using UnityEngine;

public class AI_Attack : StateMachineBehaviour {

	NavMeshAgent agent;
	AI_Agent aiAgent;
	GameObject Target;
	AI_Agent TargetAgent;
	Vector3 lookPos;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		aiAgent = aiAgent ?? 	animator.gameObject.GetComponent<AI_Agent> ();
        agent = agent ?? 		animator.gameObject.GetComponent<NavMeshAgent> ();
		Target = aiAgent.CurrentTarget;

		if (Target != null) {
			TargetAgent = aiAgent.CurrentTarget.GetComponent<AI_Agent>();
		}

	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (Target != null && TargetAgent.Health > 0) {

			lookPos = Target.transform.position - animator.gameObject.transform.position;
			lookPos = new Vector3 (lookPos.x, 0, lookPos.z);

			if (lookPos != Vector3.zero) {
				animator.gameObject.transform.rotation = Quaternion.Slerp (animator.gameObject.transform.rotation, Quaternion.LookRotation (lookPos),  Time.deltaTime);
			}

			// If target far away... Run to him!
			if (Vector3.SqrMagnitude(agent.gameObject.transform.position - Target.transform.position) > aiAgent.AttackRange*aiAgent.AttackRange*aiAgent.AttackRangeTolerance*aiAgent.AttackRangeTolerance) {
				animator.SetTrigger ("Run");
			}

		} else if (!aiAgent.ArenaMode) {
			animator.SetTrigger ("Idle");
			aiAgent.CurrentTarget = null;
			animator.SetBool ("FoundTarget", false);
		} else {
			aiAgent.Init ();
		}

	}

}
