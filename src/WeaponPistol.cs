/*
 * Single-pistol version of the shared firing flow. Damage is a quarter of caliber plus projectile
 * weight. Each FireNow call costs one round and adds one to Shots before the raycast, and
 * ReloadDone refills the clip when the reload ends.
 */
using UnityEngine;

public class WeaponPistol : Weapon{
	
	protected override void Init() {
		return;
	}
	

	public override void CalculateWeaponParameters() {
		BaseDamage = (int)((Caliber+ProjectileWeight)/4); //(5.45+5)/4 = 2   (5,45+9)/4 = 3  (12,7+16)/4 = 7
		// Example: BaseDamage 2, FireRate 300 and ClipSize 8 give 2*0.3*0.2 = 0.12, which the
		// factor below doubles to 0.24.
		Spread = BaseDamage*(FireRate/1000f)*(ClipSize/40f);
		
		Spread *= 2;
		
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
		MuzzleFlashShow();
		AnimatorChange("Fire");
		--Clip;
		StatisticsManager.GetInstance().Shots++;
	}
	
	public void ReloadDone(){
		// When CollectableClipID is None the clip is refilled to ClipSize without taking anything
		// from Ammo.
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
