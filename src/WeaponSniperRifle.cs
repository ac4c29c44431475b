/*
 * Sniper rifle on the shared Weapon flow. Damage is ten times caliber plus projectile weight, far
 * above the other guns, and spread depends on fire rate alone. Firing, starting a reload on an
 * empty clip and refilling from Ammo follow the same steps as the rifles.
 */
using UnityEngine;

public class WeaponSniperRifle : Weapon {
	
	protected override void Init() {
		return;
	}
	

	public override void CalculateWeaponParameters() {
		// Example: caliber 5.45 and weight 5 give (int)104.5 = 104 damage.
		BaseDamage = (int)((Caliber+ProjectileWeight)*10);
		// Damage and clip size play no part here: FireRate 60 gives 0.05*2 = 0.1.
		Spread = 0.05f*(FireRate/30f);
		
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
