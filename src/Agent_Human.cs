using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Opencoding.CommandHandlerSystem;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class Agent_Human : AI_Agent {

	#region Variables
	const int EnemyLayer = 11;

	[Header ("Weapons")]
	public Material Gloves;
	public List<WeaponSlot> WeaponSlots;
	public Camera WeaponCamera;
	public Weapon CurrentWeapon;
	int WeaponIndex;

	[Header ("Weapons UI")]
	public Text Clip;
	public Text Ammo;
	public Slider ClipSlider;
	public Button GrenadeThrow;
	public Button MedkitUse;

	[Header ("Grenade")]
	public Weapon Grenade;

	[Header ("Medkit")]
	public Weapon Medkit;

	[Header ("UI")]
	public Image WeaponIcon;
	public GameObject DamageUI;
	Image DamageImage;
	Material DamageMaterial;
	public GameObject DieUI;
	public GameObject GameOverUI;
	public GameObject EndGameUI;
	public GameObject LevelCompleteUI;
	public GameObject Statistics;
	GameObject GunCamera;
	float DamageAnimationValue;
	private ObscuredInt _PlayerHealth;
	public Action onPlayerHealthChanged;

	Rigidbody rigid;
	CharacterController controller;

	RaycastHit autoFireHit;

	Action<int> OnAmmoPickup;

	[Space (10)]
	public PhysicMaterial GrenadeFromLauncher;

	bool GrenadeLaucherCD;
	public GameObject GrenadeIcon;
	public GameObject GrenadeLauncherIcon;

	public bool isTarget = true;
	bool FireEnabled = true;
	bool GameEnabled = true;

	#endregion

	public override int Health { 
		get { 
			return (int)_PlayerHealth; 
		} 
		set {
			if (value < (int)_PlayerHealth) {
				DamageAnimationValue = 1f;
			}
			if (value > BaseHealth) {
				StartCoroutine (OverHeal());
			}
			_PlayerHealth = (ObscuredInt)Mathf.Clamp (value, 0, 999);
			PlayerDataManager.Health = _PlayerHealth;
			if (onPlayerHealthChanged != null)
				onPlayerHealthChanged.Invoke ();
		} 
	}

	IEnumerator OverHeal () {
		for (int i = 0; i <= 20; i++) {
			_PlayerHealth--;
			PlayerDataManager.Health = _PlayerHealth;
			if (onPlayerHealthChanged != null)
				onPlayerHealthChanged.Invoke ();
			yield return new WaitForSeconds (1f);
		}
	}

	public override void Init() {
		RespawnManager.GetInstance ().AITargets.Add (gameObject);

		Weapon[] loadedWeapons = Singleton<LoadWeapons>.GetInstance ().Load ();
		WeaponSlots [0].SlotWeapon = loadedWeapons [0];
		WeaponSlots [1].SlotWeapon = loadedWeapons [1];
		Medkit = loadedWeapons [2];
		Grenade = loadedWeapons [3];

		Medkit.gameObject.SetActive (false);
		Grenade.gameObject.SetActive (false);
		Gloves.SetColor ("_Color", GetGlovesColor());

		StatisticsManager.GetInstance ().OnFrag -= KillsByWeapon;

		PlayServices.GetInstance ().PrepareAD ();

		rigid = transform.parent.gameObject.GetComponent<Rigidbody> ();
		controller = transform.parent.gameObject.GetComponent<CharacterController> ();
		GunCamera = GameObject.FindGameObjectWithTag ("GunCamera");

		PlayServices.GetInstance().HideLoader ();
		
		StatisticsManager.GetInstance ().Reset ();

		onPlayerHealthChanged += CheckDie;
		Health = BaseHealth;

		InputAxisWrapper.EnableInput = true;
		rigid.isKinematic = true;

		PlayerDataManager.UpdateData += EndFire;

		WeaponIndex = 0;
		CurrentWeapon = WeaponSlots [WeaponIndex].SlotWeapon;
		WeaponIcon.sprite = CurrentWeapon.WeaponIcon;
		WeaponIcon.GetComponentInChildren<Text> ().text = CurrentWeapon.WeaponName;

		UpdatePlayerSpeed ();

		foreach (var slot in WeaponSlots) {
			slot.SlotWeapon.gameObject.SetActive (false);
			OnAmmoPickup += slot.SlotWeapon._CollectAmmo;
		}

		CurrentWeapon.gameObject.SetActive(true);

		SetUI ();

		Grenade.Ammo = PlayerDataManager.Grenades;
		Medkit.Ammo = PlayerDataManager.Medkit;

		OnAmmoPickup += Grenade._CollectAmmo;
		OnAmmoPickup += Medkit._CollectAmmo;

		Grenade.onAmmoChanged += GrenadeUI;
		Grenade.onClipChanged += GrenadeUI;
		Medkit.onAmmoChanged += MedkitUI;
		Medkit.onClipChanged += MedkitUI;

		GrenadeUI ();
		MedkitUI ();

		StatisticsManager.GetInstance().OnFrag += KillsByWeapon;

		CheatingDetectionStart ();
	}

	#region CheatingDetection

	void CheatingDetectionStart () {
		ObscuredPrefs.onAlterationDetected += Cheater;
		ObscuredCheatingDetector.StartDetection (Cheater);
	}

	void CheatingDetectionStop () {
		ObscuredPrefs.onAlterationDetected -= Cheater;
		ObscuredCheatingDetector.StopDetection ();
	}

	void Cheater () {

		PlayServices.GetInstance ().AnalyticsSendEvent ("Misc", "Cheating");

		SingletonTemporary<MessageBox>.GetInstance ().ShowMessage ("Cheating detected! Have fun!");

		TakeDamage (Health);
		Explosion (transform.position);

		PlayerDataManager.Exterminatus ();

	}

	#endregion

	void Update () {

		if (!InputAxisWrapper.DisableKeyboardInput) {

			if (Input.GetKeyDown (KeyCode.R))
				Reload ();
			if (Input.GetKeyDown (KeyCode.E))
				NextWeapon ();
			if (Input.GetKeyDown (KeyCode.Q))
				PrevWeapon ();
			if (Input.GetKeyDown (KeyCode.Space))
				ThrowGrenade ();
		}

		AutoFire ();

		DamageAnimation ();

	}
		
	void DamageAnimation () {
		if (DamageImage == null) {
			DamageImage = DamageUI.GetComponent<Image> ();
		}
		if (DamageImage != null && DamageImage.material != null) {
			DamageMaterial = DamageImage.material;
		}
		if (DamageAnimationValue > Mathf.Epsilon) {
			if (!DamageUI.activeSelf) {
				DamageUI.SetActive (true);
			}
			DamageAnimationValue -= Time.deltaTime;
			DamageMaterial.SetColor ("_Color", new Color (0.5f, 0f, 0f, DamageAnimationValue));
		} else if (DamageAnimationValue > -1f) {
			DamageMaterial.SetColor ("_Color", new Color (0.5f, 0f, 0f, 0f));
			DamageAnimationValue = -999f;
			if (DamageUI.activeSelf) {
				DamageUI.SetActive (false);
			}
		}
	}

	void AutoFire () {
		if (PlayerDataManager.AutoFire) {
			if (Physics.Raycast (gameObject.transform.position, gameObject.transform.forward, out autoFireHit, CurrentWeapon.MaxRange)) {
				if (autoFireHit.collider.gameObject.layer == EnemyLayer) {
					StartFire ();
				} else {
					EndFire ();
				}
			} else {
				EndFire ();
			}
		}
	}

	void OnDestroy () {
		CommandHandlers.UnregisterCommandHandlers (this);
		PlayerDataManager.UpdateData -= EndFire;

		CheatingDetectionStop ();
	}

	void SetUI () {
		CurrentWeapon.onClipChanged 			+= ClipChanged;
		CurrentWeapon.onAmmoChanged 			+= AmmoChanged;
		ClipSlider.maxValue = CurrentWeapon.ClipSize;
		if (CurrentWeapon.onClipChanged != null)
			CurrentWeapon.onClipChanged.Invoke ();
		if (CurrentWeapon.onAmmoChanged != null)
			CurrentWeapon.onAmmoChanged.Invoke ();
	}

	public override void TakeDamage (int DamageValue) {
		if (GameEnabled == true)
		Health -= DamageValue;
	}

	IEnumerator DamageUICoroutine () {
		yield return null;
		DamageUI.SetActive (true);
		if (DamageImage == null) {
			DamageImage = DamageUI.GetComponent<Image> ();
		}
		if (DamageImage != null && DamageImage.material != null) {
			DamageMaterial = DamageImage.material;
		}
		float b = 1f;
		while (b > Mathf.Epsilon) {
			b -= Time.deltaTime;
			DamageMaterial.SetColor ("_Color", new Color (0.5f, 0f, 0f, b));
			yield return null;
		}
		DamageMaterial.SetColor ("_Color", new Color (0.5f, 0f, 0f, 0f));
		DamageUI.SetActive (false);


	}

	public void Explosion (Vector3 position) {
		TakeDamage (Utils.RandomRange (BaseHealth - BaseHealth / 10, BaseHealth - 1));
		if (Health <= 0) {
			InputAxisWrapper.EnableInput = false;
			if (rigid == null) {
				rigid = GetComponent<Rigidbody> ();
			}
			controller.enabled = false;
			rigid.isKinematic = false;
			rigid.AddExplosionForce (50000f, position, 10f, 10f);
			rigid.AddTorque (Vector3.one * 5);
		}
	}

	void CheckDie () {
		if (Health <= 0 && GameEnabled)
			Die ();
	}

	public override void Die () {
		PlayServices.GetInstance ().AnalyticsSendEvent ("Player", "Die");

		GameEnabled = false;
		GunCamera.SetActive (false);
		InputAxisWrapper.EnableInput = false;
		FireEnabled = false;
		EndFire ();

		StatisticsManager.GetInstance ().StopAllCoroutines ();

		DieUI.SetActive (true);

		StartCoroutine (DiePlayer ());
	}

	IEnumerator DiePlayer () {
		controller.enabled = false;
		rigid.isKinematic = false;

		yield return null;

		rigid.velocity = Vector3.zero;

		yield return null;

		rigid.AddForce (-transform.forward * 5f);
		rigid.AddTorque (Vector3.one * 5f);

		yield return new WaitForSeconds (5f);

		GameOverUI.SetActive (true);
		Statistics.SetActive (true);
	}

	public void InterruptGame () {
		PlayServices.GetInstance ().AnalyticsSendEvent ("Player", "Interrupt");

		Time.timeScale = 1f;
		InputAxisWrapper.EnableInput = false;
		FireEnabled = false;
		EndFire ();
		GameEnabled = false;
		StatisticsManager.GetInstance ().StopAllCoroutines ();
		EndGameUI.SetActive (true);
		Statistics.SetActive (true);
	}

	public void LevelComplete () {
		PlayServices.GetInstance ().AnalyticsSendEvent ("Player", "Complete");


		if (StatisticsManager.GetInstance ().Bites == 0) {
			Achievement_Unlocker.GetInstance ().UnlockAchievement (Achievement_Unlocker.AchievementList.achievement_clear_hands);
		}
		if (StatisticsManager.GetInstance ().Kills == 0) {
			Achievement_Unlocker.GetInstance ().UnlockAchievement (Achievement_Unlocker.AchievementList.achievement_speed_run);
		}

		InputAxisWrapper.EnableInput = false;
		FireEnabled = false;
		EndFire ();
		GameEnabled = false;
		StatisticsManager.GetInstance ().StopAllCoroutines ();
		Levels_Manager.GetInstance ().UnlockNextLevel ();

		StartCoroutine (LevelCompleteCoroutine ());
	}

	IEnumerator LevelCompleteCoroutine () {
		Time.timeScale = 0.2f;
		yield return new WaitForSeconds (1f);
		LevelCompleteUI.SetActive (true);
		Statistics.SetActive (true);
		Time.timeScale = 1f;
	}

	#region CommandHandlers
	[CommandHandler]
	void IDDQD () {
	}

	[CommandHandler]
	void IDKFA () {
	}

	[CommandHandler]
	void KeyInput () {
	}
	#endregion

	#region Grenade 

	void GrenadeUI () {
		PlayerDataManager.Grenades = Mathf.Clamp (Grenade.Ammo + Grenade.Clip, 0, (int)Grenade.ClipSize * (int)Grenade.MaxClips);
		GrenadeThrow.interactable = PlayerDataManager.Grenades > 0;
	}

	public void ThrowGrenade () {
		if (FireEnabled) {
			if (CurrentWeapon.HasGrenade) {
				FireGrenade ();
			} else {
				StartCoroutine (_ThrowGrenade ());
			}
		}
	}

	void FireGrenade () {

		if (Grenade.Clip <= 0 || CurrentWeapon.Reloading || GrenadeLaucherCD) {
			return;
		}

		StartCoroutine (GrenadeLaucnherCooldown ());

		Grenade.Clip--;
		if (Grenade.Ammo > 0) {
			Grenade.Ammo--;
			Grenade.Clip++;
		}
		if (Grenade.Ammo == -1) {
			Grenade.Clip = (int)Grenade.ClipSize;
		}
		EffectManager.GetInstance ().InstantiateEffect (GrenadeFromLauncher, CurrentWeapon.Attachments.Find (query => query.Type == Weapon.AttachmentType.GrenadeLauncher).AttachmentObject.transform.position + transform.forward, transform.forward, null, 1.5f);
	}

	IEnumerator GrenadeLaucnherCooldown () {
		GrenadeLaucherCD = true;
		yield return new WaitForSeconds (2f);
		GrenadeLaucherCD = false;
	}

	IEnumerator _ThrowGrenade () {
		FireEnabled = false;
		EndFire ();
		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (-45, 0, 0), 2f));

		CurrentWeapon.gameObject.SetActive (false);
		Grenade.AnimatorRewind ();
		Grenade.gameObject.SetActive (true);
		Grenade.StartFire ();
		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (0, 0, 0), 2f));

		yield return new WaitForSeconds (0.8f);
		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (-45, 0, 0), 2f));

		CurrentWeapon.gameObject.SetActive (true);
		Grenade.gameObject.SetActive (false);

		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (0, 0, 0), 2f));
		FireEnabled = true;
	}
	#endregion

	#region Medkit
	void MedkitUI () {
		PlayerDataManager.Medkit = Mathf.Clamp (Medkit.Ammo + Medkit.Clip, 0, (int)Medkit.ClipSize * (int)Medkit.MaxClips);
		MedkitUse.interactable = PlayerDataManager.Medkit > 0;
	}

	public void UseMedkit () {
		if (FireEnabled) {
			StartCoroutine (_UseMedkit ());
		}
	}

	IEnumerator _UseMedkit () {
		FireEnabled = false;
		EndFire ();
		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (-45, 0, 0), 2f));

		Medkit.gameObject.SetActive (true);
		Medkit.StartFire ();

		yield return new WaitForSeconds (1.2f);

		Medkit.gameObject.SetActive (false);
		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (0, 0, 0), 2f));
		FireEnabled = true;
	}
	#endregion

	void ClipChanged () {

		Clip.text = CurrentWeapon.Clip.ToString ();
		ClipSlider.value = CurrentWeapon.Clip;
	}

	void AmmoChanged () {

		Ammo.text = CurrentWeapon.CollectableClipID == Weapon.AmmoType.None ? "∞" : CurrentWeapon.Ammo.ToString ();
	}

	void CollectAmmo (int id) {
		if (OnAmmoPickup != null)
			OnAmmoPickup.Invoke (id);
	}

	void KillsByWeapon() {
	}

	public void StartFire () {
		if (FireEnabled && CurrentWeapon != null && !CurrentWeapon.isFiring) {
			CurrentWeapon.StartFire ();
		}
	}

	public void EndFire () {
		if (CurrentWeapon != null && CurrentWeapon.isFiring) {
			CurrentWeapon.EndFire ();
		}
	}

	public void Reload () {
		CurrentWeapon.Reload ();
	}

	public void NextWeapon () {
		if (FireEnabled)
			StartCoroutine (ChangeWeapon (1));
	}

	public void PrevWeapon () {
		if (FireEnabled)
			StartCoroutine (ChangeWeapon (-1));
	}

	IEnumerator ChangeWeapon (int increment) {
		FireEnabled = false;
		CurrentWeapon.Reloading = false;
		WeaponIndex += increment;
		if (WeaponIndex > WeaponSlots.Count - 1) {
			WeaponIndex = 0;
		}
		if (WeaponIndex < 0) {
			WeaponIndex = WeaponSlots.Count - 1;
		}


		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (-45, 0, 0), 2f));

		CurrentWeapon.gameObject.SetActive (false);

		CurrentWeapon.onClipChanged 			-= ClipChanged;
		CurrentWeapon.onAmmoChanged 			-= AmmoChanged;
		CurrentWeapon = WeaponSlots [WeaponIndex].SlotWeapon;
		WeaponIcon.sprite = CurrentWeapon.WeaponIcon;
		WeaponIcon.GetComponentInChildren<Text> ().text = CurrentWeapon.WeaponName;
		CurrentWeapon.gameObject.SetActive (true);

		GrenadeIcon.SetActive (!CurrentWeapon.HasGrenade);
		GrenadeLauncherIcon.SetActive (CurrentWeapon.HasGrenade);

		SetUI ();
		UpdatePlayerSpeed ();

		yield return StartCoroutine (RotateTotarget (Quaternion.Euler (0, 0, 0), 2f));
		FireEnabled = true;
	}

	void UpdatePlayerSpeed () {
		transform.parent.GetComponent<CharacterMoveAndLook> ().Speed = 1f+((10f - CurrentWeapon.Weight) / 10f * 4f);
	}

	[System.Serializable]
	public class WeaponSlot {
		public string SlotName;
		public Weapon SlotWeapon;
	}

	IEnumerator RotateTotarget (Quaternion target, float speed) {
		float t = 0f;
		while (t < 1f) {
			t += Time.deltaTime * speed;
			WeaponCamera.transform.localRotation = Quaternion.Lerp (WeaponCamera.transform.localRotation, target, t);
			yield return null;
		}
	}

	private Color GetGlovesColor () {

		var c = PlayerDataManager.GlovesColor;

		var r = Convert.ToSingle(c.Substring(0, 3)) / 255;
		var g = Convert.ToSingle(c.Substring(3, 3)) / 255;
		var b = Convert.ToSingle(c.Substring(6, 3)) / 255;
		
		return new Color (r, g, b);
	}
}
