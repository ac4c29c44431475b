/*
 * Base class for every gun, grenade and attachment. On Awake it reads stats from a CSV row keyed
 * by GoogleIAPKey, enables the scope and attachments the player owns, lets the subclass compute
 * damage and spread, and then scales animation speeds to the final fire rate and reload time.
 * StartFire drives Fire through InvokeRepeating at the fire-rate interval. Fire either calls the
 * subclass's FireNow while the clip has rounds or starts a reload. Reloading is a flag set by
 * ReloadStart and cleared by subclass code run from animation events, which also moves reserve
 * Ammo into Clip. Every Ammo change runs the subclass's ReloadIfEmpty, and shot sounds rotate
 * through the AudioSources added in InitAudio.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public abstract class Weapon : MonoBehaviour
{
    /// <summary>
    /// Colliders on this layer are the only ones sent a Hit message by RaycastShot; every other
    /// surface just gets an impact effect.
    /// </summary>
    protected const int EnemyLayer = 11;

    /// <summary>
    /// Degrees-to-radians factor (π / 180).
    /// </summary>
    protected const float rad = 0.01745f;

    [HideInInspector]
    public string WeaponName;
    [HideInInspector]
    public WeaponClassType WeaponClass;
    /// <summary>
    /// Set by the subclass in CalculateWeaponParameters; RaycastShot sends this value to each enemy
    /// it hits.
    /// </summary>
    protected ObscuredInt BaseDamage;
    /// <summary>
    /// Full cone width in degrees; RaycastShot samples within plus or minus half of it on each
    /// axis.
    /// </summary>
    [HideInInspector]
    public ObscuredFloat Spread;

    [Space(10)]
    public Transform Pivot;

    [Space(10)]
    public ShopManager.IAPid GoogleIAPKey;

    [HideInInspector]
    public _Slot Slot;

    [HideInInspector]
    public ObscuredFloat Caliber;
    [HideInInspector]
    public ObscuredFloat ProjectileWeight;
    [HideInInspector]
    public ObscuredFloat FireRate;
    /// <summary>
    /// These defaults hold only when the CSV has no row for this weapon.
    /// </summary>
    [HideInInspector]
    public ObscuredFloat ReloadTime = 3f;
    [HideInInspector]
    public ObscuredFloat Weight = 5f;
    [HideInInspector]
    public ObscuredFloat MaxRange;
    [HideInInspector]
    public AmmoType CollectableClipID;
    [HideInInspector]
    public ObscuredInt ClipSize;
    [HideInInspector]
    public ObscuredInt MaxClips;
    [Space(10)]
    public Transform MuzzlePivot;
    public PhysicMaterial Effect;
    [Space(10)]
    public Sprite WeaponIcon;
    public Sprite WeaponShopIcon;

    /// <summary>
    /// Number of AudioSources InitAudio adds; PlaySound cycles through them, so a new shot need not
    /// cut off the previous one.
    /// </summary>
    private int AudioBuffersCount = 2;
    [Space(10)]
    public AudioClip[] ShotSound;
    private AudioSource[] AudioSources;
    private AudioSource CurrentAudio;
    private int AudioIndex;

    /// <summary>
    /// Rounds in the magazine; the setter always raises onClipChanged, even when the value is
    /// unchanged.
    /// </summary>
    private ObscuredInt _Clip;
    public int Clip
    {
        get { return _Clip; }
        set { 
            _Clip = value;
            if (onClipChanged != null)
                onClipChanged();
        }
    }

    public Action onClipChanged;

    /// <summary>
    /// Reserve rounds outside the magazine; subclasses treat -1 as a reserve that is never reduced.
    /// </summary>
    private ObscuredInt _Ammo;
    public int Ammo
    {
        get { return _Ammo; }
        set {
            _Ammo = value;
            if (onAmmoChanged != null)
                onAmmoChanged();
        }
    }

    /// <summary>
    /// Awake adds ReloadIfEmpty here, so every reserve change re-checks for an empty clip.
    /// </summary>
    public Action onAmmoChanged;

    public enum AmmoType
    {
        None = 0,
        HeawyAmmo = 1,
        Grenades = 9,
        Medkits = -1
    }

    public enum AttachmentType
    {
        Silencer = 1,
        Laser = 2,
        GrenadeLauncher  = 3
    }

    public enum SightType
    {
        optical = -1,
        none = 0,
        iron = 1,
        cp70301 = 2,
        pdp2st = 3,
        acog = 4
    }

    public enum WeaponClassType
    {
        Attachment = 0,
        AssaultRifle = 1,
        Shotgun = 2,
        Mashinegun = 3,
        SMG = 4,
        Pistol = 5,
        SniperRifle = 6
    }

    public enum _Slot
    {
        None = 0,
        LightWeapon = 1,
        HeavyWeapon = 2,
        Medkit = 9,
        Grenade = 10
    }

    [Serializable]
    public class Sight
    {
        public SightType Type;
        public GameObject SightObject;
    }

    [Serializable]
    public class Attachment
    {
        public AttachmentType Type;
        public GameObject AttachmentObject;
    }

    private RaycastHit hit;
    protected Animation animator;
    List<string> animations = new List<string>();

    /// <summary>
    /// Taken once in Awake after the stat modifiers, so later Spread changes never reach
    /// RaycastShot.
    /// </summary>
    private ObscuredFloat halfSpread;
    /// <summary>
    /// Cached by GetLocalDirections, which must run before RaycastShot.
    /// </summary>
    private Vector3 up, forward, right, Direction;
    [HideInInspector]
    public bool isFiring;

    /// <summary>
    /// Time.timeSinceLevelLoad of the last Fire call; StartFire compares it with the shot interval.
    /// </summary>
    [HideInInspector]
    public float time;

    [HideInInspector]
    public bool Reloading;

    abstract protected void LoadAmmoIntoClip(int count, int AmmoDecrement);                 //executing on Reload Animation event
    abstract protected void Init();

    abstract public void CalculateWeaponParameters();

    abstract protected void AnimateStatAmmo();
    abstract protected void ReloadAnimation();
    abstract protected void FireNow();
    abstract protected void ReloadIfEmpty();

    public List<Sight> Sights = new List<Sight>();
    [HideInInspector]
    public Sight CurrentSight;

    public List<Attachment> Attachments = new List<Attachment>();
    [HideInInspector]
    public bool HasSilencer;
    [HideInInspector]
    public bool HasLaser;
    [HideInInspector]
    public bool HasGrenade;

    /// <summary>
    /// Adds one clip to the reserve when the pickup type matches, capped at ClipSize × MaxClips:
    /// ClipSize 30, MaxClips 4 and Ammo 100 give min(130, 120) = 120. Pistols and SMGs have
    /// MaxClips 0, so their cap is 0.
    /// </summary>
    public void _CollectAmmo(int type)
    {
        if (type == (int)this.CollectableClipID)
            this.Ammo = Mathf.Min(this.Ammo + this.ClipSize, this.ClipSize * this.MaxClips);

    }

	/// <summary>
	/// Order matters here: LoadExtra must set CurrentSight and the attachment flags before
	/// CalculateWeaponParameters applies their modifiers. halfSpread must come from the final
	/// Spread, and animation speeds must follow the final FireRate and ReloadTime.
	/// </summary>
	private void Awake()
    {
        onAmmoChanged += ReloadIfEmpty;
        

        Reloading = false;
        // SetSlot works from the serialized WeaponClass; LoadCSVData sets the slot again when a
        // row is found.
        SetSlot();
        LoadCSVData();
        InitAudio();
        LoadExtra();
        CalculateWeaponParameters();
        halfSpread = Spread * 0.5f;
        SetAnimationSpeed();
    }

    /// <summary>
    /// Assigning Heavy Weapon if it is rifle or shotgun or machinegun
    /// else - LightWeapon
    /// </summary>
    public void SetSlot()
    {
        // The Attachment class keeps the slot None.
        Slot = _Slot.None;
        if (this.WeaponClass == WeaponClassType.SMG || this.WeaponClass == WeaponClassType.Pistol)
            this.Slot = _Slot.LightWeapon;

        if (this.WeaponClass == WeaponClassType.AssaultRifle || this.WeaponClass == WeaponClassType.Shotgun || this.WeaponClass == WeaponClassType.Mashinegun || this.WeaponClass == WeaponClassType.SniperRifle)
            this.Slot = _Slot.HeavyWeapon;
    }

    /// <summary>
    /// parsing weapon data from csv
    /// </summary>
    public void LoadCSVData()
    {
        Utils.CSVEntry Entry = Utils.ParseCSV(this.GoogleIAPKey.ToString());
        // With no row, every serialized and default value is kept.
        if (Entry == null)
            return;

        this.WeaponName = Entry.Name;
        // Decimal commas in the table become dots before conversion.
        this.Caliber = Convert.ToSingle(Entry.Caliber.Replace(",","."), CultureInfo.InvariantCulture);
        this.ProjectileWeight = Convert.ToSingle(Entry.Projectile.Replace(",", "."), CultureInfo.InvariantCulture);
        this.FireRate = Convert.ToSingle(Entry.RPM.Replace(",", "."), CultureInfo.InvariantCulture);
        this.ReloadTime = Convert.ToSingle(Entry.ReloadTime.Replace(",", "."), CultureInfo.InvariantCulture);
        this.Weight = Convert.ToSingle(Entry.Weight.Replace(",", "."), CultureInfo.InvariantCulture);
        this.MaxRange = Convert.ToSingle(Entry.Range.Replace(",", "."), CultureInfo.InvariantCulture);
        this.ClipSize = Convert.ToInt32(Entry.ClipSize.Replace(",", "."));
        this.MaxClips = Convert.ToInt32(Entry.ClipCount.Replace(",", "."));

        // Type text is matched case-insensitively; an unknown type leaves WeaponClass as it was.
        switch (Entry.Type.ToLower())
        {
            case "assault rifle":
                this.WeaponClass = WeaponClassType.AssaultRifle;
                break;
            case "shotgun":
                this.WeaponClass = WeaponClassType.Shotgun;
                break;
            case "mashine gun":
                this.WeaponClass = WeaponClassType.Mashinegun;
                break;
            case "submashine gun":
                this.WeaponClass = WeaponClassType.SMG;
                break;
            case "pistol":
                this.WeaponClass = WeaponClassType.Pistol;
                break;
            case "sniper rifle":
                this.WeaponClass = WeaponClassType.SniperRifle;
                break;
            case "scope":
                this.WeaponClass = WeaponClassType.Attachment;
                break;
            case "attachment":
                this.WeaponClass = WeaponClassType.Attachment;
                break;
        }

        // Pistols and SMGs collect no ammo and keep MaxClips 0; every other class, attachments
        // included, uses HeawyAmmo and the heavy slot.
        if (this.WeaponClass == WeaponClassType.SMG || this.WeaponClass == WeaponClassType.Pistol)
        {
            this.CollectableClipID = AmmoType.None;
            this.Slot = _Slot.LightWeapon;
            this.MaxClips = 0;
        }
        else
        {
            this.CollectableClipID = AmmoType.HeawyAmmo;
            this.Slot = _Slot.HeavyWeapon;
        }
    }

    /// <summary>
    /// Init Audio Stuff here 
    /// </summary>
    private void InitAudio()
    {
      
        List<UnityEngine.Audio.AudioMixerGroup> Mixers = new List<UnityEngine.Audio.AudioMixerGroup>();
        Mixers.AddRange(Resources.FindObjectsOfTypeAll<UnityEngine.Audio.AudioMixerGroup>());

        // Each added source is 2D and non-looping, and is routed to the mixer group named
        // WeaponSound; if no such group exists, the group stays unset.
        for (int i = 0; i < this.AudioBuffersCount; i++)
        {
            var source = gameObject.AddComponent<AudioSource>();

            source.outputAudioMixerGroup = Mixers.Find(query => query.name == "WeaponSound");
            source.spatialBlend = 0f;
            source.loop = false;
            source.playOnAwake = false;
        }

        // The pool for PlaySound is every AudioSource on the object, including any already
        // present.
        AudioSources = GetComponents<AudioSource>();

        if (ShotSound.Length > 0 && AudioSources.Length < 2)
          Debug.LogError(gameObject.name + " must have minimum 2 AudioSource Component");

    }

    /// <summary>
    /// Load extra Equupment
    /// 
    /// Scope, Attachments
    /// </summary>
    public void LoadExtra()
    {
        HasSilencer = false;
        HasLaser = false;
        HasGrenade = false;

        // Everything is switched off first, so only owned extras end up visible.
        foreach (Sight s in Sights)
        {
            if(s.SightObject != null)
                s.SightObject.SetActive(false);
        }
        foreach (Attachment a in Attachments)
        {
            if (a.AttachmentObject != null)
                a.AttachmentObject.SetActive(false);

        }

        // The stored value is matched against SightType's numeric value. A negative value selects
        // nothing and leaves CurrentSight unchanged.
        if (PlayerDataManager.GetScope(GoogleIAPKey.ToString()) >= 0)
        {
            CurrentSight = Sights.Find(query => (int)query.Type == PlayerDataManager.GetScope(GoogleIAPKey.ToString()));
             if (CurrentSight != null && CurrentSight.SightObject != null)
                 CurrentSight.SightObject.SetActive(true);
         }

          // Each extra needs both an entry in Attachments and ownership in PlayerDataManager; the
          // flags then drive CalculateExtraParameters.
          if (Attachments.Find(query => query.Type == AttachmentType.Silencer) != null && PlayerDataManager.GetSilencer(GoogleIAPKey.ToString()))
             {
                 Attachments.Find(query => query.Type == AttachmentType.Silencer).AttachmentObject.SetActive(true);
                HasSilencer = true;
             }

         if (Attachments.Find(query => query.Type == AttachmentType.Laser) != null && PlayerDataManager.GetLaser(GoogleIAPKey.ToString()))
             {
                 Attachments.Find(query => query.Type == AttachmentType.Laser).AttachmentObject.SetActive(true);
                HasLaser = true;
             }


        if (Attachments.Find(query => query.Type == AttachmentType.GrenadeLauncher) != null && PlayerDataManager.GetGrenadeLaucher(GoogleIAPKey.ToString()))
        {
            Attachments.Find(query => query.Type == AttachmentType.GrenadeLauncher).AttachmentObject.SetActive(true);
            HasGrenade = true;
        }
    }

    void OnEnable()
    {
        animator = animator ?? GetComponent<Animation>();

        // A weapon without collectable ammo has its reserve zeroed, which also runs ReloadIfEmpty.
        // It reloads whenever its clip is empty, since Reload needs no reserve for it.
        if (this.CollectableClipID == AmmoType.None)
        {
            this.Ammo = 0;
            if (this.Clip == 0)
                Reload();

        }
        if (this.Clip == 0 && this.Ammo > 0)
            Reload();

        // A reload still flagged, whether left over from before the weapon was disabled or started
        // just above, has its animation played from the start.
        if (Reloading)
        {
            ReloadStart();
            ReloadAnimation();
        }
        Init();
    }

    /// <summary>
    /// Start shooting proccess
    /// </summary>
    public void StartFire()
    {
        bool onePerPress = this.GoogleIAPKey == ShopManager.IAPid.defaultGrenade || this.GoogleIAPKey == ShopManager.IAPid.defaultMedkit;
        // The shot interval is 60 / FireRate seconds, so 600 RPM gives 0.1 s. A new burst starts
        // only when the weapon is not already firing and that long has passed since the last Fire;
        // the default grenade and medkit never take this path.
        if (!isFiring && (Time.timeSinceLevelLoad - time) > 1 / (this.FireRate / 60) && !onePerPress)
        {
            isFiring = true;
            Fire();
            // Fire is invoked by name, so renaming it breaks automatic fire; the repeats run until
            // EndFire.
            InvokeRepeating("Fire", 1 / (this.FireRate / 60), 1 / (this.FireRate / 60));
        }

        // The default grenade and medkit fire once on every press, whatever the cooldown.
        if(onePerPress)
        {
            isFiring = true;
            Fire();

        }

    }

    /// <summary>
    /// stop shooting
    /// </summary>
    public void EndFire()
    {
        if (isFiring)
        {
            // CancelInvoke stops every pending Invoke on this component, not only Fire.
            CancelInvoke();
            isFiring = false;
        }
    }

    /// <summary>
    /// start Reload Proccess
    /// Reloading can be initiated by player or by an empty clip
    /// </summary>
    public void Reload()
    {
        // With collectable ammo and an empty reserve nothing happens; repeated calls during a
        // reload are ignored.
        if (this.CollectableClipID != AmmoType.None && this.Ammo == 0)
            return;

        if (!Reloading)
        {
            ReloadStart();
            ReloadAnimation();
        }
    }

    /// <summary>
    /// Mark weapon as reloading
    /// </summary>
    public void ReloadStart()
    {
        Reloading = true;
    }

    /// <summary>
    /// Mark reload as finished
    /// </summary>
    public void ReloadEnd()
    {
        Reloading = false;
    }

    /// <summary>
    /// Fire event loop
    /// 
    /// </summary>
    void Fire()
    {
        // The timestamp is recorded even when the weapon cannot shoot, so the StartFire cooldown
        // counts from every attempt.
        time = Time.timeSinceLevelLoad;
        if (!gameObject.activeSelf)
            return;

        if (Reloading == false && Clip > 0)
            FireNow();

        if (Reloading == false && Clip <= 0)
            Reload();
    }

    protected void MuzzleFlashShow(Transform muzzle = null)
    {
        // The effect is chosen by the Effect material and parented to the muzzle. MuzzlePivot is
        // then given a random roll so successive flashes differ, even when another muzzle was
        // passed.
        muzzle = muzzle ?? MuzzlePivot;
        EffectManager.GetInstance().InstantiateEffect(Effect, muzzle.position, muzzle.forward, muzzle);
        MuzzlePivot.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
    }

    protected void GetLocalDirections()
    {
        up = transform.up;
        right = transform.right;
        forward = transform.forward;
    }

    protected bool RaycastShot()
    {
        bool Hited = false;

        // Two random angles within ±halfSpread tilt forward about the right and up axes, and the
        // two tilted vectors are summed and normalized. For small angles the ray therefore
        // deviates by about half of each angle: samples of 4 and -2 give roughly 2° and 1°.
        Direction = Quaternion.AngleAxis(UnityEngine.Random.Range(-halfSpread, halfSpread), right) * forward;
        Direction += Quaternion.AngleAxis(UnityEngine.Random.Range(-halfSpread, halfSpread), up) * forward;

        // The ray starts at Pivot, not at the muzzle, and tests every layer up to MaxRange.
        Ray r = new Ray(Pivot.position, Vector3.Normalize(Direction));

        if (Physics.Raycast(r, out hit, (float)MaxRange))
        {
            if (hit.collider != null)
            {
                // Only enemy-layer hits deal damage and count as a hit; every surface struck still
                // gets an effect chosen by its collider's shared material.
                if (hit.collider.gameObject.layer == EnemyLayer)
                {
                    Hited = true;
                    hit.collider.SendMessage("Hit", (int)BaseDamage, SendMessageOptions.DontRequireReceiver);
                }
                EffectManager.GetInstance().InstantiateEffect(hit.collider.sharedMaterial, hit.point, hit.normal, hit.collider.transform);
            }
        }
        return Hited;
    }

    protected void AnimatorChange(string newanimation)
    {
        if (animator == null)
            animator = GetComponent<Animation>();
        // Stopping first restarts the clip from its beginning even when it is already playing, as
        // each shot's Fire clip needs.
        animator.Stop();
        animator.Play(newanimation);
    }

	public void AnimatorRewind()
	{
		if (animator == null)
			animator = GetComponent<Animation>();
		animator.Stop ();
		animator.Rewind ();
	}

    protected void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            Debug.LogError(gameObject.name + " try to play empty Audio Clip");
            return;
        }

        // Sources are used in turn: the first call takes index 0 and later calls advance and wrap,
        // giving 0, 1, 0, 1 with two sources.
        if (CurrentAudio == null)
            AudioIndex = 0;
        else
            AudioIndex = AudioIndex + 1;

        if (AudioIndex > AudioSources.Length - 1)
            AudioIndex = 0;

        CurrentAudio = AudioSources[AudioIndex];
        CurrentAudio.Stop();
        if (CurrentAudio.clip != clip)
            CurrentAudio.clip = clip;

        CurrentAudio.Play();
    }

    protected void PlayRandomShotSound()
    {
        if (this.ShotSound.Length == 0)
        {
            Debug.LogError(gameObject.name + " has no Shot Sounds");
            return;
        }

        PlaySound(ShotSound[Utils.RandomRange(0, ShotSound.Length - 1)]);
    }

    private void SetAnimationSpeed()
    {
        animations.Clear();

        animator = animator ?? GetComponent<Animation>();

        if (animator != null)
        {
            // Names are gathered first so clips the Animation lacks are skipped; with no Animation
            // component, nothing is scaled.
            foreach (AnimationState AS in animator)
            {
                animations.Add(AS.name);
            }
        }

        // Speed is clip length divided by shot interval, so one fire clip spans one shot: a 0.5 s
        // clip at 600 RPM (0.1 s) plays at speed 5.
        if (animations.Contains("Fire"))
            animator["Fire"].speed = animator["Fire"].length / (1 / (FireRate / 60));
        if (animations.Contains("FireLeft"))
            animator["FireLeft"].speed = animator["FireLeft"].length / (1 / (FireRate / 60));
        if (animations.Contains("FireRight"))
            animator["FireRight"].speed = animator["FireRight"].length / (1 / (FireRate / 60));

        if (animations.Contains("ReloadEmpty"))
            animator["ReloadEmpty"].speed = animator["ReloadEmpty"].length / (float)this.ReloadTime;

        // For a shell-by-shell reload, start, finish and one loop per round of a full clip are
        // summed, and all three get the same speed so the sequence from empty lasts ReloadTime.
        // For example, 0.5 + 0.5 + 0.25 × 8 = 3 s with ReloadTime 1.5 gives speed 2.
        float ReloadingTime = 0.0f;

        if (animations.Contains("ReloadStart")) ReloadingTime += animator["ReloadStart"].length;
        if (animations.Contains("ReloadFinish")) ReloadingTime += animator["ReloadFinish"].length;
        if (animations.Contains("ReloadLoop")) ReloadingTime += animator["ReloadLoop"].length * (int)ClipSize;

        if (animations.Contains("ReloadStart")) animator["ReloadStart"].speed = ReloadingTime / (float)ReloadTime;
        if (animations.Contains("ReloadFinish")) animator["ReloadFinish"].speed = ReloadingTime / (float)ReloadTime;
        if (animations.Contains("ReloadLoop")) animator["ReloadLoop"].speed = ReloadingTime / (float)ReloadTime;
    }

    /*
     *  Create here extra parameters ( per sight, per attachment to calculate spread, damage, weight )
     * */
    protected void CalculateExtraParameters()
    {
        // Modifiers change the current values in place, so this must run once per Awake; a second
        // call compounds them and moves the muzzle again.
        if(CurrentSight != null)
        {
            if(CurrentSight.Type == SightType.none)
            {
                // Having no sight widens spread by 1 / 0.6, about 1.67×.
                this.Spread = this.Spread / 0.6f;
            }
            if (CurrentSight.Type == SightType.iron)
            {
                this.Weight = this.Weight + 0.1f;
            }
            if (CurrentSight.Type == SightType.cp70301)
            {
                this.Weight = this.Weight + 0.158f;
                this.Spread = this.Spread / 1.1f;
                this.FireRate = this.FireRate * 0.9f;
            }
            if (CurrentSight.Type == SightType.pdp2st)
            {
                this.Weight = this.Weight + 0.155f;
                this.Spread = this.Spread / 1.2f;
                this.FireRate = this.FireRate * 0.8f;
            }
            // With an ACOG, Spread 12 and FireRate 600 become about 7.06 and 390.
            if (CurrentSight.Type == SightType.acog)
            {
                this.Weight = this.Weight + 0.51f;
                this.Spread = this.Spread / 1.7f;
                this.FireRate = this.FireRate * 0.65f;
            }
        }

       if(HasLaser)
        {
            this.Weight = this.Weight + 0.205f;
            this.Spread = this.Spread / 1.2f;
        }

        if(HasSilencer)
        {
            // The silencer cuts damage to 80%, truncated (25 → 20), and slows fire to 65%. It
            // makes the Silencer clip the only shot sound and moves the muzzle 0.5 units along
            // local -x.
            this.BaseDamage = (int)((int)this.BaseDamage * 0.8f);
            this.Weight = this.Weight + 0.3f;
            this.FireRate = this.FireRate * 0.65f;

            this.ShotSound = new AudioClip[] { Resources.Load<AudioClip>("Silencer") };
            this.MuzzlePivot.localPosition += new Vector3(-0.5f, 0, 0);
        }

        if(HasGrenade)
        {
            this.Weight = this.Weight + 1.205f;
        }

    }


}
