/*
 * Shared base for zombie hit zones. It caches the owning agent, animator and collider, and it
 * restores the zone's scale whenever the zone is re-enabled. GetShootOff decides whether a hit
 * blows the part away, and the subclasses turn that result into effects and damage.
 */
using UnityEngine;

public abstract class Zombie_Damager : MonoBehaviour
{
	/// <summary>
	/// Tiny scale used to hide a blown-off part; OnEnable undoes it from ScaleCache.
	/// </summary>
	protected Vector3 Epsilon = new Vector3(0.00001f, 0.00001f, 0.00001f);

	#region Fields and Properties

	protected AI_Agent Agent;
	protected Agent_Human Player;
	protected Animator Anim;
	protected Collider Coll;
	protected Vector3 ScaleCache;

	#endregion

	public abstract void Hit (int damage);
	public abstract void Explosion (Vector3 position);

	

	private void Awake ()
    {
		// The search starts from the parent, so it skips any AI_Agent or Animator on this object
		// itself.
		Agent = transform.parent.GetComponentInParent<AI_Agent>();
		Anim = transform.parent.GetComponentInParent<Animator>();
		Coll = GetComponent<Collider>();
		ScaleCache = transform.localScale;
	}

	private void OnEnable ()
    {
		Player = Camera.main.GetComponent<Agent_Human>();
		transform.localScale = ScaleCache;
	}

	// Считает на основе входного (предел) и текущего здоровья агента и расчёта вероятности с учетом корректирующего параметра - смерть или нет)
	// Значение "не полной" вероятности - ShootOffChanse - имеет своими границами 0-100
	protected bool GetShootOff (int damage, int ShootOffChanse)
    {
		//Если агенту будет нанесено урона больше четырёх его здоровий, отстрел гарантирован
		if (damage-Agent.Health*3 > Agent.Health) return true;

		// The chance is weighted by the player's current weapon, not by the weapon that hit. An
		// arm's 30 becomes 90 with a Mashinegun and 15 with a Pistol, and classes not listed keep
		// the base chance.
		switch (Player.CurrentWeapon.WeaponClass)
        {
		case Weapon.WeaponClassType.AssaultRifle:
			ShootOffChanse *= 1;
			break;
		case Weapon.WeaponClassType.Shotgun:
			ShootOffChanse *= 2;
			break;
		case Weapon.WeaponClassType.Mashinegun:
			ShootOffChanse *= 3;
			break;
		case Weapon.WeaponClassType.SMG:
			ShootOffChanse = (int)(ShootOffChanse*0.5f);
			break;
		case Weapon.WeaponClassType.Pistol:
			ShootOffChanse = (int)(ShootOffChanse*0.5f);
			break;
		case Weapon.WeaponClassType.SniperRifle:
			return true;
		}
		
		return Utils.RandomRange (0, 100) < ShootOffChanse;
	}
}
