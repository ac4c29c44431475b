/*
 * Grenade: a reload loads one grenade from the reserve, or without cost when Ammo is -1, and
 * clears Reloading in the same call. Firing plays Throw, spends the grenade, counts a shot and
 * calls EndFire, so each press throws once. ThrowProjectile spawns the Projectile effect one unit
 * ahead of Emitter along the weapon's forward.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponGrenade : Weapon {

	public AudioClip RingOutSound;
	public AudioClip ThrowSound;
    public PhysicMaterial Projectile;
    public Transform Emitter;

    // Use this for initialization
    protected override void Init()
    {
        return;
    }

    public override void CalculateWeaponParameters()
    {
        
    }

    protected override void ReloadAnimation()
    {
        if (this.Ammo == -1)
        {
            LoadAmmoIntoClip(1, 0);

        }
        else
        {
            LoadAmmoIntoClip(1, 1);
        }

       ReloadEnd();
    }

    protected override void FireNow()
    {
		Debug.Log ("Fire Grenade");
		AnimateStatAmmo();        

        EndFire();
    }

    protected override void LoadAmmoIntoClip(int count,int AmmoDecrement)
    {
        Clip = Clip + count;
        Ammo = Ammo - AmmoDecrement;
    }

    protected override void ReloadIfEmpty()
    {
        if (this.Clip == 0 && !Reloading)
            this.Reload();
    }

    protected override void AnimateStatAmmo()
    {
			Debug.Log ("Throw");
			AnimatorChange("Throw");
        

        Clip--;
        StatisticsManager.GetInstance().Shots++;
    }

	//Calling in Animation events
	public void PlayRingOutSound()
	{
        PlaySound(RingOutSound);
	}
	
	public void PlayThrowSound()
	{
        PlaySound(ThrowSound);
	}

    public void ThrowProjectile()
    {
        EffectManager.GetInstance().InstantiateEffect(Projectile,(Emitter.position + transform.forward),transform.forward,null,1.5f);
    }
}
