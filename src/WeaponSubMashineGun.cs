/*
 * Submachine gun that can fire one or two barrels. With TwoHands set, each FireNow call spends two
 * rounds (the last one alone), shows both muzzle flashes and raycasts twice. Shots still rises by
 * one per call, and each ray that hits adds one to Hits.
 */
using UnityEngine;

public class WeaponSubMashineGun : Weapon{
	
	[Space(10)]
	public bool TwoHands;
	
	public Transform SecondaryMuzzle;
	
	protected override void Init() {
		return;
	}
	
	
	public override void CalculateWeaponParameters() {
		BaseDamage = (int)((Caliber+ProjectileWeight)/4); //(5.45+5)/4 = 2   (5,45+9)/4 = 3  (12,7+16)/4 = 7
		// FireRate is not used here; the expression reduces to BaseDamage*ClipSize/40, so
		// BaseDamage 2 and ClipSize 30 give 4*0.75*0.5 = 1.5.
		Spread = BaseDamage*2*(ClipSize/40f);

		Spread *= 0.5f;
		
		CalculateExtraParameters();
	}
	
	
	protected override void ReloadAnimation(){
		AnimatorChange("ReloadEmpty");
	}
	
	protected override void FireNow(){
		AnimateStatAmmo();
		GetLocalDirections();
		if(RaycastShot()){
			StatisticsManager.GetInstance().Hits+=1;
		}
		// Because of &&, the second ray is cast only when TwoHands is set.
		if(TwoHands && RaycastShot()){
			StatisticsManager.GetInstance().Hits+=1;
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
		
		if (TwoHands){
			MuzzleFlashShow(SecondaryMuzzle);
		}
		
		AnimatorChange("Fire");
		--Clip;
		if(TwoHands && Clip > 0){
			--Clip;
		}
		StatisticsManager.GetInstance().Shots++;
	}
	
	public void ReloadDone(){
		if(CollectableClipID==AmmoType.None){
			LoadAmmoIntoClip(ClipSize, 0);
		}else if(Ammo >= ClipSize){
			// With at least ClipSize rounds in Ammo, a full clip's worth is offered, and
			// LoadAmmoIntoClip trims it to the missing rounds.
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
