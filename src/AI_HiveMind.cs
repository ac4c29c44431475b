using UnityEngine;

/// <summary>
/// A simple script which makes an enemy AI target the player.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// When the Animator leaves this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_HiveMind : StateMachineBehaviour
{
	private AI_Agent aiAgent;
	private Agent_Human PlayerAgent;

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		PlayerAgent = PlayerAgent ?? Camera.main.GetComponent<Agent_Human>();

		aiAgent.CurrentTarget = Camera.main.gameObject;
		animator.SetBool("FoundTarget", true);
	}
}
