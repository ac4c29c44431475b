using UnityEngine;
using System;

public class AI_Bleed : StateMachineBehaviour {

	NavMeshAgent agent;
	AI_Agent aiAgent;
	Animator anim;

	public int BleedValue;
	float _timer;
	[Range (1f, 30f)]
	public float mintimer;
	[Range (1f, 30f)]
	public float maxtimer;
	bool isTimer;

	public string Trigger = "DieCrawl";

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		aiAgent = aiAgent ?? 	animator.gameObject.GetComponent<AI_Agent> ();
		agent = agent ?? 		animator.gameObject.GetComponent<NavMeshAgent> ();

		aiAgent.OnHealthChanged += 	HealthCheck;

		anim = animator;

		StartTimer ();
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (isTimer) {
			_timer -= Time.deltaTime;
		}
		
		if (_timer <= 0 && isTimer) {
			isTimer = false;
			aiAgent.Health -= BleedValue;
			StartTimer ();
		}

	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		aiAgent.OnHealthChanged -= 	HealthCheck;
	}

	void HealthCheck () {
		if (aiAgent.Health <= 0) {
			isTimer = false;
			anim.SetTrigger (Trigger);
			anim.SetBool ("Alive", false);
			agent.enabled = false;
			if (RespawnManager.GetInstance ().AIEnemies.Contains (aiAgent.gameObject)) {
				RespawnManager.GetInstance ().AIEnemies.Remove (aiAgent.gameObject);
			}
			if (RespawnManager.GetInstance ().AITargets.Contains (aiAgent.gameObject)) {
				RespawnManager.GetInstance ().AITargets.Remove (aiAgent.gameObject);
			}
		}
	}

	void StartTimer () {
		_timer = UnityEngine.Random.Range (Mathf.Min (mintimer, maxtimer), Mathf.Max (mintimer, maxtimer));
		isTimer = true;
	}

}
