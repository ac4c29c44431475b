using UnityEngine;

/// <summary>
/// A simple script which plays a sound after a random delay while an enemy AI is in this state.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_PlaySound_Idle : StateMachineBehaviour
{
	[Range(0.1f, 30f)]
	public float mintimer;
	[Range(0.1f, 30f)]
	public float maxtimer;

	public string SoundName;

	public bool isKey = false;

	private AudioPlayer audio;

	private float _timer;
	private bool isTimer = false;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		audio = audio ?? animator.GetComponent<AudioPlayer>();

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

			if (isKey) { audio.PlaySoundRandomFiltered(SoundName); }
			else
			{ audio.PlaySound(SoundName); }
		}
	}
}
