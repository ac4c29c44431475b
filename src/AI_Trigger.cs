/*
 * Sets one named Animator trigger at the callback chosen by State: on entering, on exiting, or,
 * for onUpdate, again on every frame while in the state.
 */
using UnityEngine;

public class AI_Trigger : StateMachineBehaviour
{
    public enum _State
	{
		onEnter, onUpdate, onExit
	}

	public string Trigger;

	public _State State = _State.onEnter;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (State == _State.onEnter) { animator.SetTrigger(Trigger); }
    }

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (State == _State.onUpdate) {  animator.SetTrigger(Trigger); }
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (State == _State.onExit) { animator.SetTrigger(Trigger); }
    }
}
