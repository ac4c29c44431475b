/*
 * Torso hit zone. Hits pass damage through unchanged with a low shoot-off chance, and any
 * explosion always blows the body apart.
 */
using UnityEngine;

public class Zombie_Body : Zombie_Damager
{
	#region Fields And Properties

	private const int BaseChanse = 10;
    private const int DamageMultiplier = 1;

	public PhysicMaterial Blow;

	#endregion

	public override void Hit (int damage)
    {
		if (GetShootOff(damage*DamageMultiplier, BaseChanse)) BodyBlow();
		Agent.TakeDamage(damage*DamageMultiplier);
	}
	
	public override void Explosion (Vector3 position)
    {
		BodyBlow();
	}

	// Запускает анимацию последующей потери конечности (и эффектов)
	private void BodyBlow ()
    {
		Singleton<Achievement_Unlocker>.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_break_it);
		// Two effects are spawned, half a unit above and half a unit below the body along its up
		// axis.
		Singleton<EffectManager>.GetInstance().InstantiateEffect(Blow, transform.position + transform.up*0.5f, transform.up);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(Blow, transform.position - transform.up*0.5f, transform.up);
		transform.localScale = Epsilon;
		// Health is zeroed directly, bypassing TakeDamage.
		Agent.Health = 0;
	}
}
