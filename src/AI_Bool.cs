using UnityEngine;

public class AI_Bool : StateMachineBehaviour {

	public string Bool;
	public bool Value;
	public enum _State {onEnter, onUpdate, onExit};
	public _State State;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (State == _State.onEnter) {
			animator.SetBool (Bool, Value);
		}

	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (State == _State.onUpdate) {
			animator.SetBool (Bool, Value);
		}

	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		if (State == _State.onExit) {
			animator.SetBool (Bool, Value);
		}

	}


}
