/*
 * Pickup trigger: when a collider tagged Player enters, it asks the main camera to collect AmmoID
 * once per clip, with a pickup sound each time, then deactivates itself.
 */
using UnityEngine;

public class AmmoCrate : MonoBehaviour {
	public Weapon.AmmoType AmmoID;
	public int ClipCount = 1;
	[Range (0.0f,120.0f)]	public float RespawnPeriod = 30f;
	void OnTriggerEnter(Collider other){
		if (other.tag == "Player"){
			for (int i=0;i<ClipCount;i++){
				Camera.main.SendMessage ("CollectAmmo", (int)AmmoID);
				if (AmmoID == Weapon.AmmoType.Medkits)
					Camera.main.SendMessage ("PlaySound","Medkit_pickup");
					else Camera.main.SendMessage ("PlaySound","Ammo_pickup");
				}
				gameObject.SetActive (false);

		}
    }
    void OnDisable()
    {
        // A zero period means the crate never comes back.
        if (RespawnPeriod > Mathf.Epsilon)
        {
            Invoke("ShowBack", RespawnPeriod);
        }
    }
    void ShowBack(){
        gameObject.SetActive(true);
    }
}
