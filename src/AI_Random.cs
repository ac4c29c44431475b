using UnityEngine;

/// <summary>
/// A simple script which sets a random value to an Animator parameter.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_Random : StateMachineBehaviour
{
	public enum _ParameterType
	{
		_int,_float
	}

    public string ParameterName;
	public _ParameterType ParameterType;
	public float min;
	public float max;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (ParameterType == _ParameterType._int)
		{
			animator.SetInteger(ParameterName, Utils.RandomRange((int)min, (int)max));
		}
		if (ParameterType == _ParameterType._float)
		{
			animator.SetFloat(ParameterName, Random.Range(min,max));
		}
    }
}
