/*
 * Machine-gun firing and reloading on top of Weapon. CalculateWeaponParameters derives damage and
 * spread from the gun's stats. FireNow spends a round with sound, flash and the Fire trigger
 * before raycasting. ReloadDone tops Clip up from Ammo when a reload finishes.
 */
using UnityEngine;

public class WeaponMashineGun : Weapon{
	
	protected override void Init() {
		return;
	}
	
	
	public override void CalculateWeaponParameters() {
		BaseDamage = (int)((Caliber+ProjectileWeight)/2); //(5.45+5)/2 = 5   (5,45+9)/2 = 7  (12,7+16)/2 = 14
		// Float divisors keep integer stats from truncating: BaseDamage 5, FireRate 600 and
		// ClipSize 100 give 5*0.6*1.25 = 3.75, then 5.625 after the 1.5 factor.
		Spread = BaseDamage*(FireRate/1000f)*(ClipSize/80f);

		Spread *= 1.5f;
		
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
		// A partly filled clip takes only the missing rounds: with ClipSize 30, Clip 10 and Ammo
		// 100, a call with (30,30) adds 20 and leaves Ammo at 80.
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
	
	public AudioClip Open;
	public AudioClip Close;
	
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
	
	public void PlayOpenSound(){
		PlaySound(Open);
	}
	
	public void PlayCloseSound(){
		PlaySound(Close);
	}
}
