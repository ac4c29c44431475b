using UnityEngine;

/// <summary>
/// A simple script which sets the movement speed of an enemy AI.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_SetSpeed : StateMachineBehaviour 
{
	private NavMeshAgent agent;
	[Range(0.0f, 10f)]
	public float speed = 1.0f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
		agent.speed = speed;

		if (speed > 1f)
		{
			agent.acceleration = speed * 3f;
			agent.autoBraking = true;
		}
		else
		{
			agent.acceleration = 10f;
		}
	}
}
