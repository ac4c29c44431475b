/*
 * Paired pistols that alternate hands. FireLeft flips after every shot, so consecutive FireNow
 * calls swap between the main muzzle with the FireRight trigger and SecondaryMuzzle with the
 * FireLeft trigger. Clip, statistics and reload handling match the single pistol.
 */
using UnityEngine;

public class WeaponPistolDouble : Weapon{
	
	/// <summary>
	/// Starts false, so the first shot uses the main muzzle and the FireRight trigger.
	/// </summary>
	private bool FireLeft;
	
	public Transform SecondaryMuzzle;
	
	protected override void Init() {
		return;
	}
	
	public override void CalculateWeaponParameters() {
		BaseDamage = (int)((Caliber+ProjectileWeight)/4); //(5.45+5)/4 = 2   (5,45+9)/4 = 3  (12,7+16)/4 = 7
		Spread = BaseDamage*(FireRate/1000f)*(ClipSize/40f);
		
		// This is four times the base spread: BaseDamage 2, FireRate 300 and ClipSize 16 give
		// 2*0.3*0.4*4 = 0.96.
		Spread *= 4;
		
		CalculateExtraParameters();
	}
	
	
	protected override void ReloadAnimation(){
		AnimatorChange("ReloadEmpty");
	}
	
	protected override void FireNow(){
		AnimateStatAmmo();
		
		GetLocalDirections();
		if(RaycastShot()){
			StatisticsManager.GetInstance().Hits++;
		}
	}
	
	protected override void LoadAmmoIntoClip(int count, int AmmoDecrement){
		if (Clip>0) {
			count = Mathf.Min(count, ClipSize - Clip);
			AmmoDecrement = Mathf.Min(count, AmmoDecrement);
		}
		Clip += count;
		Ammo -= AmmoDecrement;
		ReloadEnd();
	}
	
	protected override void ReloadIfEmpty(){
		if(Clip==0 && !Reloading){
			Reload();
		}
	}
	
	protected override void AnimateStatAmmo(){
		PlayRandomShotSound();
		if (!FireLeft){
			MuzzleFlashShow();
		}else{
			MuzzleFlashShow(SecondaryMuzzle);
		}
		if (FireLeft){
			AnimatorChange("FireLeft");
		}else{
			AnimatorChange("FireRight");
		}

		
		--Clip;
		StatisticsManager.GetInstance().Shots++;
		// Flipped last, after the flash and the trigger have both used the current side.
		FireLeft = !FireLeft;
	}
	
	public void ReloadDone(){
		if(CollectableClipID==AmmoType.None){
			LoadAmmoIntoClip(ClipSize, 0);
		}else if(Ammo >= ClipSize){
			LoadAmmoIntoClip(ClipSize, ClipSize);
		}else if (Ammo < ClipSize){
			LoadAmmoIntoClip(Ammo, Ammo);
		}
	}
	
	public AudioClip ClipOutSound;
	public AudioClip ClipInSound;
	public AudioClip SlidePullSound;
	public AudioClip SlideReleaseSound;
	
	public void PlayClipInSound(){
		PlaySound(ClipInSound);
	}
	
	public void PlayClipOutSound(){
		PlaySound(ClipOutSound);
	}
	
	public void PlaySlidePullSound(){
		PlaySound(SlidePullSound);
	}
	
	public void PlaySlideReleaseSound(){
		PlaySound(SlideReleaseSound);
	}
}
