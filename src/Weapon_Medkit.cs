/*
 * Medkit treated as a one-round weapon. Firing uses the single charge to heal the owning
 * Agent_Human, and reloading moves one unit from Ammo into Clip at once.
 */
using UnityEngine;

public class Weapon_Medkit : Weapon {
	private Agent_Human Player;

	protected override void Init(){
		// The ?? keeps an owner that was already found, so the parents are searched only once.
		Player = Player?? GetComponentInParent<Agent_Human>();

		BaseDamage = 100;
	}

	public override void CalculateWeaponParameters (){
	}

	protected override void ReloadAnimation (){
		LoadAmmoIntoClip(1,1);
		ReloadEnd();
	}

	protected override void FireNow (){
		AnimateStatAmmo();
		EndFire();
	}

	protected override void LoadAmmoIntoClip (int count,int AmmoDecrement){
		Clip += count;
		Ammo -= AmmoDecrement;
	}

	protected override void ReloadIfEmpty (){
		if (Clip == 0 && !Reloading) {
			Reload();
		}
	}
	
	protected override void AnimateStatAmmo (){
		Debug.Log("Medkit used");
		Clip--;
		if (Player == null){
			Init();
		}
		Camera.main.SendMessage("PlaySound","Medkit_use");

		//здоровье добить
		if (Player.Health >= Player.BaseHealth){
			// At or above BaseHealth the medkit adds 20 with no cap, so 100 becomes 120.
			Player.Health += 20;
			SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Overheal", 2f);
		}else{
			// Below BaseHealth the heal is capped: Health 50 with BaseHealth 100 gives 100, not
			// 150.
			Player.Health = Mathf.Clamp(Player.Health + (int)(BaseDamage),0,Player.BaseHealth);
		}
	}
}
