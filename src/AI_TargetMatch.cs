using UnityEngine;

/// <summary>
/// A simple script which turns and moves an enemy AI towards its eat target for a random time.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_TargetMatch : StateMachineBehaviour
{
	public bool MatchPosition;
	public bool MatchRotation;

	private NavMeshAgent agent;
	private AI_Agent aiAgent;
	private GameObject Target;
	private Vector3 lookPos;

	[Range(1f,30f)]
	public float mintimer;
	[Range(1f,30f)]
	public float maxtimer;

	private float _timer;
	private bool isTimer = false;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();

		Target = aiAgent.EatTarget;
		if (Target != null && agent.enabled && agent.isOnNavMesh) { agent.SetDestination(Target.transform.position); }

		_timer = Random.Range(Mathf.Min(mintimer, maxtimer), Mathf.Max(mintimer, maxtimer));
		isTimer = true;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(isTimer)
		{
			_timer -= Time.deltaTime;

			if (Target != null && MatchRotation)
			{
				lookPos = Target.transform.position - animator.gameObject.transform.position;
				lookPos = new Vector3(lookPos.x, 0, lookPos.z);
				animator.gameObject.transform.rotation = Quaternion.Slerp(animator.gameObject.transform.rotation, Quaternion.LookRotation(lookPos), Time.deltaTime);
			}

			if (Target != null && MatchPosition && agent.enabled && agent.isOnNavMesh)
			{
				agent.SetDestination(Target.transform.position);
			}
		}

		if (_timer <= 0 && isTimer)
		{
			isTimer = false;
		}
	}
}
