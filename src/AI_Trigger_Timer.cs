/*
 * Once per state entry, waits a random time and then sets one trigger picked at random from
 * Triggers.
 */
using UnityEngine;

public class AI_Trigger_Timer : StateMachineBehaviour
{
	[Range(1f, 30f)]
	public float mintimer;
	[Range(1f, 30f)]
	public float maxtimer;

	public string[] Triggers;

	private float _timer;
	private bool isTimer = false;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Min and Max make the range independent of order, so mintimer 5 and maxtimer 2 still draw
		// from 2 to 5.
		_timer = Random.Range(Mathf.Min(mintimer, maxtimer), Mathf.Max(mintimer, maxtimer));
		isTimer = true;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(isTimer)
		{
			_timer -= Time.deltaTime;
		}

		if(_timer <= 0 && isTimer)
		{
			isTimer = false;
			animator.SetTrigger(Triggers[Utils.RandomRange(0, Triggers.Length - 1)]);
		}
	}
}
