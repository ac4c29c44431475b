using UnityEngine;

/// <summary>
/// A simple script which plays a sound when an enemy AI enters this state.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_PlaySound : StateMachineBehaviour
{
	public string SoundName;

	public bool isKey = false;

	private AudioPlayer audio;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		audio = audio ?? animator.GetComponent<AudioPlayer>();

		if (isKey) { audio.PlaySoundRandomFiltered(SoundName); }
		else
		{ audio.PlaySound(SoundName); }
	}
}
