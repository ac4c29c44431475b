/*
 * Shotgun: each shot plays the fire animation and sound, spends one shell and casts BrustRays
 * rays, counting one Shots entry and at most one Hits entry per volley. Reloads run through
 * animation events that either load a whole clip or loop one shell at a time.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WeaponBrust : Weapon {

    protected const int BrustRays = 15;
	public AudioClip PumpPullSound;
	public AudioClip PumpPushSound;
	public AudioClip AmmoInSound;
	public AudioClip ClipOutSound;
	public AudioClip ClipInSound;

    // Use this for initialization
    protected override void Init()
    {
        return;
    }

    public override void CalculateWeaponParameters()
    {
        // Damage per ray is (Caliber + ProjectileWeight) / 15, truncated: (12 + 33) / 15 = 3.
        // Spread is Caliber + FireRate / 60: 12 + 60 / 60 = 13.
        BaseDamage = (int)(( this.Caliber + this.ProjectileWeight ) / BrustRays);
        Spread = this.Caliber + this.FireRate / 60f ;

        CalculateExtraParameters();
    }

    protected override void ReloadAnimation()
    {
        AnimatorChange("ReloadStart");

    }

    protected override void FireNow()
    {
        AnimateStatAmmo();

        GetLocalDirections();

        bool Hited = false;
        for (int i = 0; i < BrustRays; i++)
        {
            Hited |= RaycastShot();
        }

        if (Hited)
            StatisticsManager.GetInstance().Hits++;
    }

    protected override void LoadAmmoIntoClip(int count,int AmmoDecrement)
    {
        // A request while shells remain only fills the gap: with ClipSize 8 and Clip 3 it loads
        // at most 5 and takes at most that many from the reserve.
        if (Clip > 0)
        {
            count = Mathf.Min(count, this.ClipSize - this.Clip);
            AmmoDecrement = Mathf.Min(count, AmmoDecrement);
        }

        Clip = Clip + count;
        Ammo = Ammo - AmmoDecrement;

        // With AutoFire off, the flag clears as soon as the clip holds a shell, so firing is
        // allowed again mid-reload.
        if (PlayerDataManager.AutoFire == false && Clip > 0)
            Reloading = false;

    }

    protected override void ReloadIfEmpty()
    {
        if (this.Clip == 0 && !Reloading)
            this.Reload();
    }

    protected override void AnimateStatAmmo()
    {
        PlayRandomShotSound();
        this.MuzzleFlashShow();

        AnimatorChange("Fire");
        Clip--;
        StatisticsManager.GetInstance().Shots++;
    }


    //Calling in Animation events
    protected void ReloadLoop()
    {
        AnimatorChange("ReloadLoop");	
	}

	public void ReloadOneBullet()
	{
        // Each loop event stops with ReloadFinish once the clip is full or the reserve empty;
        // otherwise it loads one shell, checks again and replays ReloadLoop. Ammo -1 or no
        // collectable ammo never reduces the reserve, so only a full clip ends it.
        if (ReloadOneCheck())
            return;

        if (Ammo == -1 || CollectableClipID == AmmoType.None)
        {
            LoadAmmoIntoClip(1, 0);
            if (ReloadOneCheck())
                return;

            ReloadLoop();
        }else if (Ammo > 0)
        {
            LoadAmmoIntoClip(1, 1);
            if (ReloadOneCheck())
                return;

            ReloadLoop();
        }

}

    public void ReloadWholeClip()
    {
        if (this.CollectableClipID == AmmoType.None || this.Ammo == -1)
        {
            LoadAmmoIntoClip(this.ClipSize, 0);
        }else if (this.Ammo >= this.ClipSize)
        {
            LoadAmmoIntoClip(this.ClipSize, this.ClipSize);
        }else if (this.Ammo < this.ClipSize)
        {
            LoadAmmoIntoClip(this.Ammo,this.Ammo);
        }
    }

    bool ReloadOneCheck()
    {
        if (Clip == ClipSize)
        {
            ReloadFinish();
            return true;
        }
        else if (Ammo == 0 && CollectableClipID != AmmoType.None)
        {
            ReloadFinish();
            return true;
        }


        return false;
    }

	public void ReloadFinish()
	{
		AnimatorChange("ReloadFinish");
	}

	//Calling in Animation events
	public void PlayPumpPullSound()
	{
	    PlaySound (PumpPullSound);
	}
	  
	public void PlayPumpPushSound()
	{
        PlaySound(PumpPushSound);
	}

	public void PlayAmmoInSound()
	{
        PlaySound(AmmoInSound);
	}

	public void PlayClipInSound()
	{
        PlaySound (ClipInSound);
	}

	public void PlayClipOutSound()
	{
        PlaySound(ClipOutSound);
	}

}
