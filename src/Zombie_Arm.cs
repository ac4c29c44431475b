/*
 * Arm hit zone. Hits deal double damage and count as ArmShots. A successful shoot-off roll unlocks
 * an achievement, spawns effects and shrinks the arm to Epsilon.
 */
using UnityEngine;

public class Zombie_Arm : Zombie_Damager
{
	#region Fields And Properties

	private const int BaseChanse = 30;
    private const int DamageMultiplier = 2;

	public PhysicMaterial ShootOffEffect;

	public PhysicMaterial Blow;

	#endregion

	public override void Hit (int damage)
    {
		// The roll runs before TakeDamage, so GetShootOff compares against the zombie's health
		// from before this hit.
		if (GetShootOff(damage*DamageMultiplier, BaseChanse)) ArmBlow();
		Agent.TakeDamage(damage*DamageMultiplier);
		Singleton<StatisticsManager>.GetInstance().ArmShots++;
	}
	
	public override void Explosion (Vector3 position)
    {
		// An explosion only hides the arm; it deals no damage here.
		transform.localScale = Epsilon;
	}

	

	// Запускает анимацию последующей потери конечности (и эффектов)
	private void ArmBlow ()
    {
		Singleton<Achievement_Unlocker>.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_break_it);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(ShootOffEffect, transform.position, transform.up, transform.parent);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(Blow, transform.position, transform.up);
		transform.localScale = Epsilon;
	}
}
