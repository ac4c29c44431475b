/*
 * Pelvis zone: plain damage on hits, full current health on explosions.
 */
using UnityEngine;

public class Zombie_Pelvis : Zombie_Damager
{
	public override void Hit (int damage)
    {
		Agent.TakeDamage(damage);
	}
	
	public override void Explosion (Vector3 position)
    {
		Agent.TakeDamage(Agent.Health);
	}
}
