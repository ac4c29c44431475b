// The placeholder assets the scripts load from Resources, as the host registers them: blank
// objects carrying only the components, names and fields the scripts use.
using System;
using UnityEngine;
using UnityEngine.Audio;
using I2.Loc;

public static class Assets
{
    public static readonly PhysicMaterial Concrete = new PhysicMaterial("Concrete");
    public static readonly PhysicMaterial Flesh = new PhysicMaterial("Flesh");
    public static readonly PhysicMaterial Blood = new PhysicMaterial("Blood");
    public static readonly PhysicMaterial Muzzle = new PhysicMaterial("Muzzle");
    public static readonly PhysicMaterial Explosion = new PhysicMaterial("Explosion");
    public static readonly PhysicMaterial Hole = new PhysicMaterial("Hole");
    public static readonly PhysicMaterial HandGrenade = new PhysicMaterial("HandGrenade");
    public static readonly PhysicMaterial LauncherGrenade = new PhysicMaterial("LauncherGrenade");
    public static readonly PhysicMaterial Fire = new PhysicMaterial("Fire");

    public static void Register()
    {
        var mixer = new AudioMixer { name = "Mixer" };
        foreach (var group in new[] { "Master", "Music", "Effects", "WeaponSound", "ZombieSound", "Layer1", "Layer2" })
            EngineHost.AddResource("Mixer/" + group, new AudioMixerGroup { name = group, audioMixer = mixer });
        EngineHost.AddResource("ZombieAI", new RuntimeAnimatorController { name = "ZombieAI" });
        EngineHost.AddResource("NeutralAI", new RuntimeAnimatorController { name = "NeutralAI" });
        EngineHost.AddResource("UI_Template", new Material((Shader)null) { name = "UI_Template" });
        EngineHost.AddResource("Silencer", Ui.Clip("Silencer", 0.3f));
        EngineHost.Asset("I2Languages", () =>
        {
            var source = new GameObject("I2Languages").AddComponent<LanguageSource>();
            source.mLanguages.Add(new LanguageData { Name = "English", Code = "en" });
            foreach (var term in new[] { new[] { "Error", "Error" }, new[] { "SendLog", "Something went wrong. Send the error log to the developers?" }, new[] { "Send", "Send" }, new[] { "Cancel", "Cancel" } })
                source.mTerms.Add(new TermData { Term = term[0], Languages = new[] { term[1] } });
            return source.gameObject;
        });

        Weapons();
        Effects();
        Zombies.Register();
    }

    static AnimationClip Clip(string name, float length, string evt = null)
    {
        var clip = new AnimationClip { name = name, length = length };
        if (evt != null) clip.AddEvent(new AnimationEvent { functionName = evt, time = length });
        return clip;
    }

    static T Prefab<T>(ShopManager.IAPid sku, Action<T> setup, params AnimationClip[] clips) where T : Weapon
    {
        T weapon = null;
        EngineHost.Asset("Weapons/" + sku, () =>
        {
            var go = new GameObject(sku.ToString());
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(0.1f, 0.2f, 0.6f);
            box.center = new Vector3(0, 0, 0.3f);
            box.enabled = false;
            var anim = go.AddComponent<Animation>();
            foreach (var clip in clips) anim.AddClip(clip, clip.name);
            weapon = go.AddComponent<T>();
            weapon.GoogleIAPKey = sku;
            weapon.Pivot = Ui.Go("Pivot", go.transform, new Vector3(0, -0.1f, -0.1f)).transform;
            weapon.MuzzlePivot = Ui.Go("MuzzlePivot", go.transform, new Vector3(0, 0, 0.6f)).transform;
            weapon.Effect = Muzzle;
            weapon.ShotSound = new[] { Ui.Clip(sku + " shot", 0.2f) };
            weapon.WeaponIcon = Ui.Sprite(sku + " icon");
            weapon.WeaponShopIcon = Ui.Sprite(sku + " shop icon");
            if (setup != null) setup(weapon);
            return go;
        });
        return weapon;
    }

    static AnimationClip[] Gun() { return new[] { Clip("Fire", 0.1f), Clip("ReloadEmpty", 1f, "ReloadDone") }; }

    static void Extras(Weapon w)
    {
        w.Sights.Add(new Weapon.Sight { Type = Weapon.SightType.iron, SightObject = Ui.Go("Iron", w.transform, false) });
        w.Sights.Add(new Weapon.Sight { Type = Weapon.SightType.acog, SightObject = Ui.Go("Acog", w.transform, false) });
        w.Attachments.Add(new Weapon.Attachment { Type = Weapon.AttachmentType.Silencer, AttachmentObject = Ui.Go("Silencer", w.transform, false) });
        w.Attachments.Add(new Weapon.Attachment { Type = Weapon.AttachmentType.Laser, AttachmentObject = Ui.Go("Laser", w.transform, false) });
        w.Attachments.Add(new Weapon.Attachment { Type = Weapon.AttachmentType.GrenadeLauncher, AttachmentObject = Ui.Go("Launcher", w.transform, false) });
    }

    static void Weapons()
    {
        Prefab<WeaponPistol>(ShopManager.IAPid.defaultLightWeapon, null, Gun());
        Prefab<WeaponRifle>(ShopManager.IAPid.defaultHeavyWeapon, Extras, Gun());
        Prefab<WeaponRifle>(ShopManager.IAPid.weapon_ar_ak47, Extras, Gun());
        Prefab<WeaponBrust>(ShopManager.IAPid.weapon_sg_remington870, null, Clip("Fire", 0.1f), Clip("ReloadStart", 0.3f, "ReloadLoop"),
            Clip("ReloadLoop", 0.3f, "ReloadOneBullet"), Clip("ReloadFinish", 0.3f, "ReloadEnd"));
        Prefab<WeaponMashineGun>(ShopManager.IAPid.weapon_mg_m249, null, Gun());
        Prefab<WeaponSubMashineGun>(ShopManager.IAPid.weapon_smg_mp5, null, Gun());
        Prefab<WeaponPistol>(ShopManager.IAPid.weapon_p_m1911, null, Gun());
        Prefab<WeaponPistolDouble>(ShopManager.IAPid.weapon_p_beretta92d, w => w.SecondaryMuzzle = Ui.Go("SecondaryMuzzle", w.transform).transform,
            Clip("FireRight", 0.1f), Clip("FireLeft", 0.1f), Clip("ReloadEmpty", 1f, "ReloadDone"));
        Prefab<WeaponSniperRifle>(ShopManager.IAPid.weapon_sr_l96a1, Extras, Gun());
        foreach (var sku in new[] { ShopManager.IAPid.attachment_silencer, ShopManager.IAPid.attachment_grenade_launcher, ShopManager.IAPid.attachment_laser_pointer, ShopManager.IAPid.scope_acog })
            Prefab<WeaponAttachment>(sku, null);
        Prefab<Weapon_Medkit>(ShopManager.IAPid.defaultMedkit, w => { w.CollectableClipID = Weapon.AmmoType.Medkits; w.ClipSize = 1; w.MaxClips = 5; w.FireRate = 0; });
        Prefab<WeaponGrenade>(ShopManager.IAPid.defaultGrenade, w =>
        {
            w.CollectableClipID = Weapon.AmmoType.Grenades; w.ClipSize = 1; w.MaxClips = 5; w.FireRate = 0;
            w.Emitter = Ui.Go("Emitter", w.transform).transform;
            w.Projectile = HandGrenade;
        }, Clip("Throw", 0.6f, "ThrowProjectile"));
    }

    static void Effects()
    {
        foreach (var m in new[] { Concrete, Flesh, Blood, Muzzle, Explosion, Hole, HandGrenade, LauncherGrenade, Fire })
            EngineHost.AddResource("PhysicsMaterials/" + m.name, m);
        Effect(Concrete, 10, 1); Effect(Flesh, 10, 1); Effect(Blood, 10, 1); Effect(Muzzle, 4, 1);
        Effect(Explosion, 2, 1); Effect(Hole, 6, 1); Effect(Fire, 4, 1);
        Effect(HandGrenade, 2, 1, Grenade._ExplosionType.OnDestroy);
        Effect(LauncherGrenade, 2, 1, Grenade._ExplosionType.OnCollide);
    }

    static void Effect(PhysicMaterial material, int pool, float scale, Grenade._ExplosionType? grenade = null)
    {
        var name = material.name + "_" + pool + "_" + scale;
        EngineHost.Asset("Effects/" + name, () =>
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<ParticleSystem>();
            if (grenade.HasValue)
            {
                go.AddComponent<SphereCollider>().radius = 0.1f;
                go.AddComponent<Rigidbody>();
                go.AddComponent<AudioSource>();
                var g = go.AddComponent<Grenade>();
                g.ExplosionType = grenade.Value;
                g.ExplosionRadius = 5;
                g.Force = 600; // lands about 7 m ahead, clear of its own radius
                g.Explosion = Explosion;
                g.ExplosionHole = Hole;
            }
            else go.AddComponent<EffectController>();
            return go;
        });
    }
}
