/*
 * Rifle behaviour. Damage is half of caliber plus projectile weight, and spread grows with damage,
 * fire rate and clip size with no extra factor. Each shot spends a round and adds to Shots, then
 * raycasts and adds to Hits on a hit.
 */
using UnityEngine;

public class WeaponRifle : Weapon{

	protected override void Init() {
		return;
	}
	
	public override void CalculateWeaponParameters() {
		BaseDamage = (int)((Caliber+ProjectileWeight)/2); //(5.45+5)/2 = 5   (5,45+9)/2 = 7  (12,7+16)/2 = 14
		// Example: BaseDamage 5, FireRate 600 and ClipSize 30 give 5*0.6*0.75 = 2.25.
		Spread = BaseDamage*(FireRate/1000f)*(ClipSize/40f);
		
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
		// The Reloading check keeps an empty clip from restarting a reload that is already
		// running.
		if(Clip==0 && !Reloading){
			Reload();
		}
	}
	
	protected override void AnimateStatAmmo(){
		PlayRandomShotSound();
		MuzzleFlashShow();
		AnimatorChange("Fire");
		--Clip;
		StatisticsManager.GetInstance().Shots++;
	}
	
	public void ReloadDone(){
		if(CollectableClipID==AmmoType.None){
			// No Ammo is spent on this path.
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
