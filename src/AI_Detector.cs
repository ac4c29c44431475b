/*
 * Each frame while in this state, tests one candidate from the RespawnManager lists against the
 * agent's sight and hearing ranges. On a detection with a clear line of sight, it switches the
 * Animator to running. GetTargetPosition picks the candidate at targetIndex, Check tests it
 * against every FieldsOfView entry, and Found raycasts and assigns the target. targetIndex then
 * advances, so candidates are visited in turn across frames.
 */
using UnityEngine;

/// <summary>
/// A simple script which detects when an enemy AI should run after the target.
/// This is a state script, meaning it should be added to an Animator as behaviour.
/// As long as the Animator remains in this state, this script runs the logic within.
/// Read more: http://docs.unity3d.com/ScriptReference/StateMachineBehaviour.html
/// </summary>
public class AI_Detector : StateMachineBehaviour
{
	private NavMeshAgent agent;
	private AI_Agent aiAgent;

	private Vector3 TargetPosition;
	private Vector3 AgentPosition;
	private Vector3 forward;
	private Vector3 Origin;

	/// <summary>
	/// GetTargetFromArray and Found share this index within one frame, and it is incremented only
	/// after Check, so both use the same candidate.
	/// </summary>
	private int targetIndex;
	private float sqrDistance;
	private RaycastHit hit;

	public bool DetectFOV = true;
	public bool DetectHear = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		aiAgent = aiAgent ?? animator.gameObject.GetComponent<AI_Agent>();
		agent = agent ?? animator.gameObject.GetComponent<NavMeshAgent>();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Both lists must be non-empty, whatever this agent's type is.
		if (RespawnManager.GetInstance().AITargets.Count == 0 || RespawnManager.GetInstance().AIEnemies.Count == 0) { return; }

		AgentPosition = animator.gameObject.transform.position;
		forward = animator.gameObject.transform.forward;

		GetTargetPosition();

		Check(ref animator);

		targetIndex++;
	}

	private void Check(ref Animator animator)
	{
		for (int a = 0; a < aiAgent.FieldsOfView.Length; a++)
		{
			sqrDistance = Vector3.SqrMagnitude(TargetPosition - AgentPosition);
			if (sqrDistance < aiAgent.FieldsOfView[a].Distance * aiAgent.FieldsOfView[a].Distance)
			{
				if (aiAgent.FieldsOfView[a].isHear && DetectHear) { Found(ref animator); }

				if (!aiAgent.FieldsOfView[a].isHear && DetectFOV)
				{
					// The y Euler angle runs from 0 to 360, so the cone is tested on both sides of
					// forward. With Angle 90, halfAngle is 45: targets at 30 or 330 degrees pass,
					// and one at 180 does not.
					float angleToTarget = Mathf.Abs(Quaternion.FromToRotation(forward, TargetPosition - AgentPosition).eulerAngles.y);

					float halfAngle = aiAgent.FieldsOfView[a].Angle / 2f;

					if (angleToTarget < halfAngle || angleToTarget > 360f - halfAngle)
					{
						Found(ref animator);
					}
				}
			}
		}
	}

	private void GetTargetPosition()
	{
		if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI)
		{
			GetTargetFromArray(ref RespawnManager.GetInstance().AITargets);
		}

		if (aiAgent.AIType == AI_Agent._AI_Type.Neutral_AI)
		{
			GetTargetFromArray(ref RespawnManager.GetInstance().AIEnemies);
		}
	}

	private void GetTargetFromArray(ref System.Collections.Generic.List<GameObject> targets)
	{
		// Wraps the shared index, so with 3 targets an index of 3 becomes 0.
		if (targetIndex >= targets.Count)
		{
			targetIndex = 0;
		}

		if (targets.Count > 0)
		{
			TargetPosition = targets[targetIndex].transform.position;
		}
	}

	private void Found(ref Animator animator)
	{
		Origin = AgentPosition + Vector3.up * 2.5f;

		// The ray starts 2.5 units above the agent and reaches 20 units. Hitting an Untagged or
		// Enemy collider counts as blocked, while no hit at all still counts as found.
		if (Physics.Raycast(Origin, TargetPosition - Origin, out hit, 20f))
		{
			if (hit.collider.CompareTag("Untagged") || hit.collider.CompareTag("Enemy")) { return; }
		}

		if (aiAgent.CurrentTarget != null)
		{
			animator.SetTrigger("Run");
			animator.SetBool("FoundTarget", true);
		}

		if (aiAgent.CurrentTarget == null)
		{
			animator.SetTrigger("Run");
			animator.SetBool("FoundTarget", true);

			// Found can run for several FieldsOfView entries in one frame; once CurrentTarget is
			// set, later calls only set the Animator parameters again.
			if (aiAgent.AIType == AI_Agent._AI_Type.Neutral_AI && RespawnManager.GetInstance().AIEnemies.Count > targetIndex)
			{
				aiAgent.CurrentTarget = RespawnManager.GetInstance().AIEnemies[targetIndex];
			}

			if (aiAgent.AIType == AI_Agent._AI_Type.Enemy_AI && RespawnManager.GetInstance().AITargets.Count > targetIndex)
			{
				aiAgent.CurrentTarget = RespawnManager.GetInstance().AITargets[targetIndex];
			}
		}
	}
}
