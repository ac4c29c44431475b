/*
 * Head hit zone. Every hit deals damage equal to the agent's full remaining health and counts a
 * headshot. The incoming damage only feeds the shoot-off roll that may blow the head off.
 */
using UnityEngine;

public class Zombie_Head : Zombie_Damager
{
	#region Fields And Properties

	private const int BaseChanse = 50;
    private const int DamageMultiplier = 1;

	public PhysicMaterial HeadBlowEffect;
	public PhysicMaterial ShootOffEffect;

	#endregion

	public override void Hit (int damage)
    {
		if (GetShootOff(damage*DamageMultiplier, BaseChanse)) HeadBlow();

		// Deals damage equal to current health, regardless of the incoming value.
		Agent.TakeDamage(Agent.Health);
		Singleton<StatisticsManager>.GetInstance().HeadShots++;
	}
	
	public override void Explosion (Vector3 position)
    {
		transform.localScale = Epsilon;
	}

	

	// Запускает анимацию последующей потери конечности (и эффектов)
	private void HeadBlow ()
    {
		// Only a successful shoot-off unlocks the headshot achievement, while HeadShots counts
		// every hit.
		Singleton<Achievement_Unlocker>.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_headshot);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(ShootOffEffect, transform.position + transform.up*0.5f, transform.up, transform.parent);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(HeadBlowEffect, transform.position + transform.up*0.5f, transform.up);
		transform.localScale = Epsilon;
	}
}
