/*
 * Leg hit zone. Hits deal triple damage and count as LegShots. A shoot-off removes the leg and
 * sets the animator's ToCrawl flag.
 */
using UnityEngine;

public class Zombie_Leg : Zombie_Damager
{
	#region Fields And Properties

	private const int BaseChanse = 30;
    private const int DamageMultiplier = 3;

	public PhysicMaterial ShootOffEffect;

	public PhysicMaterial Blow;

	#endregion

	

	public override void Hit (int damage)
    {
		if (GetShootOff(damage*DamageMultiplier, BaseChanse)) LegBlow();
		Agent.TakeDamage(damage*DamageMultiplier);
		Singleton<StatisticsManager>.GetInstance().LegShots++;
	}

	public override void Explosion (Vector3 position)
    {
		transform.localScale = Epsilon;
	}

	

	// Запускает анимацию последующей потери конечности (и эффектов)
	private void LegBlow ()
    {
		// When ToCrawl and CrawlState are both set, no achievement, effect or hiding happens,
		// though damage and LegShots still apply.
		if (Anim.GetBool("ToCrawl") && Anim.GetBool("CrawlState"))
        {
			return;
		}
		Singleton<Achievement_Unlocker>.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_break_it);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(ShootOffEffect, transform.position, transform.up, transform.parent);
		Singleton<EffectManager>.GetInstance().InstantiateEffect(Blow, transform.position, transform.up);
		transform.localScale = Epsilon;
		// Later shoot-offs reach the early return above only once CrawlState is also true.
		Anim.SetBool("ToCrawl", true);
	}
}
