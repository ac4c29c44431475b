using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Playing a level (load, objectives, weapons, grenade and medkit, damage and death, move and look).
public class GameplayTests : World
{
    public override void Dispose()
    {
        InputAxisWrapper.DisableKeyboardInput = true;
        InputAxisWrapper.Horizontal = InputAxisWrapper.Vertical = InputAxisWrapper.MouseX = InputAxisWrapper.MouseY = 0;
        InputAxisWrapper.LeftTouch = InputAxisWrapper.RightTouch = false;
        base.Dispose();
    }

    static Transform Player { get { return GameObject.FindGameObjectWithTag("Player").transform; } }
    static Agent_Human Human { get { return Find<Agent_Human>(); } }

    /// <summary>Starts a kill (0) or time (1) level and walks through the briefing onto the start point.</summary>
    static void Play(int level)
    {
        StartLevel(level);
        Input("tap BriefingOK");
        Frames(2f); // the pistol's first reload
    }

    /// <summary>From the menu, the player owns the shotgun and has saved it as the heavy weapon.</summary>
    static void BootOwningShotgun()
    {
        Boot();
        const string sku = "weapon_sg_remington870";
        AndroidInAppPurchaseManager.Instance.inventory.purchases.Add(new BillingPurchase(sku));
        Application.internetReachability = NetworkReachability.NotReachable;
        PlayerDataManager.SetOfflinePurchase(sku, true);
        PlayerDataManager.HeawyWeapon = sku;
    }

    static void Load(int level)
    {
        Levels_Manager.GetInstance().LoadLevel(level);
        Frames(1f);
    }

    /// <summary>Starts the story level and closes its first dialogue.</summary>
    static void Story()
    {
        StartLevel(2);
        Input("tap OK");
    }

    /// <summary>A zombie from the pool stands at <paramref name="distance"/> in front of the player's eyes.</summary>
    static AI_Agent_Enemy ZombieAhead(float distance)
    {
        var eyes = Camera.main.transform;
        var point = new GameObject("Ahead");
        var at = point.transform.position = eyes.position + eyes.forward * distance - Vector3.up * 1.6f;
        RespawnManager.GetInstance().SpawnDoctorAtPoint("Ahead");
        Object.DestroyImmediate(point);
        return Object.FindObjectsOfType<AI_Agent_Enemy>().OrderBy(z => (z.transform.position - at).sqrMagnitude).First();
    }

    [Fact]
    public void Loading_stands_the_player_on_the_ground_and_starts_the_pools()
    {
        StartLevel(2);
        Assert.True(LoadGameplayComponent.GetInstance().isLoaded);
        Assert.Equal(0f, Player.position.x, 3);
        Assert.Equal(0f, Player.position.y, 2); // the loader stands 2 above the ground
        Assert.Equal(9, EffectManager.GetInstance().Effects.Count);
        Assert.True(EffectManager.GetInstance().Effects.All(e => e.Pool.Count == e.PoolSize));
        Assert.NotEmpty(RespawnManager.GetInstance().EnemiesPool);
        Assert.All(RespawnManager.GetInstance().EnemiesPool, z => Assert.False(z.activeSelf));
        Assert.NotNull(Find<ScriptEditor>()); // the story's script started after isLoaded
    }

    /// <summary>Kills the zombies the level sends, one at a time as they come, until <paramref name="kills"/> are counted.</summary>
    static void KillSpawned(int kills)
    {
        for (int i = 0; i < 1000 && StatisticsManager.GetInstance().Kills < kills; i++)
        {
            var zombie = Object.FindObjectsOfType<AI_Agent_Enemy>().FirstOrDefault(z => z.Health > 0);
            if (zombie != null) zombie.TakeDamage(zombie.Health);
            Frames(0.2f);
        }
    }

    [Fact]
    public void Kill_goal_briefing_start_point_counter_and_level_complete()
    {
        StartLevel(0);
        Assert.True(Named("Briefing").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Zombies are coming. Kill them all before they reach the gate.", Text("Description").Trim());
        Input("tap BriefingOK");
        Frames(1.1f);
        Assert.True((Player.position - Named("StartPoint1").transform.position).magnitude < 0.1f);
        Assert.Null(ObjectiveManager.Target);
        Assert.Equal("10", Text("KillText"));
        Assert.Null(Named("AmmoCrate")); // collectables go in goal levels
        KillSpawned(9); // the level's spawn points send enough zombies for its goal
        Assert.Equal("1", Text("KillText"));
        Assert.Null(Named("LevelComplete"));
        KillSpawned(10);
        Assert.Equal(0.2f, Time.timeScale);
        Frames(5.5f);
        Assert.True(Named("LevelComplete").activeSelf);
    }

    [Fact]
    public void Time_endless_and_story_goals()
    {
        StartLevel(1);
        Assert.Equal("Hold the street until help arrives.", Text("Description").Trim());
        Input("tap BriefingOK");
        Frames(2f);
        var stats = StatisticsManager.GetInstance();
        Assert.True(Named("TimeText").activeSelf);
        int shown = int.Parse(Text("TimeText")), start = stats.time - (60 - shown);
        Assert.InRange(shown, 55, 59);
        stats.time = start + 59;
        Assert.Equal("1", Text("TimeText"));
        Assert.Equal(1f, Time.timeScale);
        stats.time = start + 60;
        Assert.Equal(0.2f, Time.timeScale);
        Frames(5.5f);
        Assert.True(Named("LevelComplete").activeSelf);

        Load(3);
        Assert.Null(Named("Briefing"));
        var target = ObjectiveManager.Target;
        Assert.NotNull(target);
        Assert.True(Named("DistanceText").activeInHierarchy);
        Player.position = target.position;
        Frames(1.1f);
        Assert.True(ObjectiveManager.Target == null);
        var goal = Named("KillText") != null ? "KillText" : "TimeText";
        if (goal == "KillText") stats.Kills += int.Parse(Text(goal)); else stats.time += int.Parse(Text(goal));
        Assert.NotNull(ObjectiveManager.Target); // the next wave's goal
        Assert.Null(Named("LevelComplete"));

        Load(2);
        Assert.Null(Named("Briefing"));
        Input("tap OK"); // the script's dialogue, then its GoTo
        var goTo = Named("Target1").transform;
        Assert.Same(goTo, ObjectiveManager.Target);
        Player.position = goTo.position;
        Frames(0.1f);
        Assert.True(ObjectiveManager.Target == null);
        Assert.Null(Named("Target1")); // the script's next step
    }

    [Fact]
    public void Weapons_fire_hit_reload_and_switch_by_buttons()
    {
        PlayerDataManager.AutoFire = false;
        Play(0);
        var human = Human;
        var pistol = human.CurrentWeapon;
        Assert.Equal(12, pistol.Clip);
        var zombie = ZombieAhead(5);
        int health = zombie.Health;
        Input("press FireLeft");
        Frames(0.1f);
        Input("release FireLeft");
        Assert.True(pistol.Clip < 12);
        Assert.Equal(pistol.Clip.ToString(), Text("ClipText"));
        Assert.Equal("∞", Text("AmmoText"));
        Assert.Equal(12 - pistol.Clip, StatisticsManager.GetInstance().Shots);
        Assert.Equal(StatisticsManager.GetInstance().Shots, StatisticsManager.GetInstance().Hits);
        Assert.True(zombie.Health < health);
        Input("tap Reload");
        Assert.True(pistol.Reloading);
        Frames(1.6f); // the ReloadEmpty clip's ReloadDone event
        Assert.False(pistol.Reloading);
        Assert.Equal(12, pistol.Clip);

        Input("tap NextWeapon");
        Frames(1.2f);
        Assert.Equal("Rifle", Text("WeaponName"));
        Frames(2.6f); // the rifle's first reload
        Assert.Equal(30, human.CurrentWeapon.Clip);
        Input("tap PrevWeapon");
        Frames(1.2f);
        Assert.Same(pistol, human.CurrentWeapon);
    }

    [Fact]
    public void Auto_fire_shoots_only_at_an_enemy_in_line_and_stops_at_death()
    {
        Play(0);
        var pistol = Human.CurrentWeapon;
        Frames(0.5f);
        Assert.Equal(12, pistol.Clip);
        var zombie = ZombieAhead(10);
        Frames(0.1f);
        Assert.True(pistol.Clip < 12);
        Assert.True(zombie.Health < 100);
        Human.TakeDamage(100); // dead: no more fire
        int clip = pistol.Clip;
        ZombieAhead(10);
        Frames(0.5f);
        Assert.Equal(clip, pistol.Clip);
    }

    [Fact]
    public void Loadout_stats_modifiers_crates_and_partial_reload()
    {
        BootOwningShotgun();
        CommaDecimals(); // the table's numbers read the same on such a device
        PlayerDataManager.LightWeapon = "weapon_p_m1911"; // not owned: the default pistol
        Load(2);
        Input("tap OK");
        var human = Human;
        Assert.Equal(ShopManager.IAPid.defaultLightWeapon, human.WeaponSlots[0].SlotWeapon.GoogleIAPKey);
        var shotgun = human.WeaponSlots[1].SlotWeapon;
        Assert.IsType<WeaponBrust>(shotgun);
        Assert.Equal(8, (int)shotgun.ClipSize);
        Assert.Equal(13f / 0.6f, shotgun.Spread, 3); // no sight
        Assert.Equal(0, shotgun.Ammo);
        Player.position = new Vector3(3, 0, 3); // onto the ammo crate
        Frames(0.1f);
        Assert.Equal(8, shotgun.Ammo);
        Assert.False(Named("AmmoCrate") != null);

        PlayerDataManager.SetScope("defaultHeavyWeapon", (int)Weapon.SightType.acog);
        PlayerDataManager.SetSilencer("defaultHeavyWeapon", true);
        var rifle = Object.Instantiate((GameObject)Resources.Load("Weapons/defaultHeavyWeapon")).GetComponent<Weapon>();
        Assert.Equal(Weapon.WeaponClassType.AssaultRifle, rifle.WeaponClass);
        Assert.Equal(600f * 0.65f * 0.65f, rifle.FireRate, 2);
        Assert.Equal(5f * 0.6f * 0.75f / 1.7f, rifle.Spread, 3);
        Assert.Equal(3.5f + 0.51f + 0.3f, rifle.Weight, 3);
        Assert.True(rifle.HasSilencer);
        rifle.Clip = 20; rifle.Ammo = 5;
        rifle.SendMessage("ReloadDone");
        Assert.Equal(25, rifle.Clip);
        Assert.Equal(0, rifle.Ammo);
        foreach (var sku in new[] { "weapon_mg_m249", "weapon_sr_l96a1" })
        {
            var gun = Object.Instantiate((GameObject)Resources.Load("Weapons/" + sku)).GetComponent<Weapon>();
            gun.Clip = 2; gun.Ammo = 1;
            gun.SendMessage("ReloadDone");
            Assert.Equal((3, 0), ((int)gun.Clip, (int)gun.Ammo));
        }
        // the shotgun's whole-clip event fills only the gap, and unlimited ammo stays unlimited
        var brust = (WeaponBrust)shotgun;
        brust.Clip = 7; brust.Ammo = 5;
        brust.ReloadWholeClip();
        Assert.Equal((8, 4), ((int)brust.Clip, (int)brust.Ammo));
        brust.Clip = 0; brust.Ammo = -1;
        brust.ReloadWholeClip();
        Assert.Equal((8, -1), ((int)brust.Clip, (int)brust.Ammo));
        // two-handed with one round left: one shot
        var smg = Object.Instantiate((GameObject)Resources.Load("Weapons/weapon_smg_mp5")).GetComponent<WeaponSubMashineGun>();
        smg.TwoHands = true;
        Frames(2.1f); // its first reload
        smg.Clip = 1;
        smg.StartFire();
        Assert.Equal(0, (int)smg.Clip);
    }

    [Fact]
    public void Shotgun_reloads_in_a_goal_level()
    {
        PlayerDataManager.AutoFire = false;
        BootOwningShotgun();
        Load(0);
        Input("tap BriefingOK");
        Input("tap NextWeapon");
        Frames(4f);
        Assert.Equal(8, Human.CurrentWeapon.Clip);
        Assert.Equal("∞", Text("AmmoText"));
    }

    [Fact]
    public void Hand_grenade_and_launcher_reach_enemies_in_the_radius()
    {
        PlayerDataManager.Grenades = 3;
        PlayerDataManager.SetGrenadeLaucher("defaultHeavyWeapon", true);
        PlayerDataManager.AutoFire = false;
        Story();
        Player.position = new Vector3(0, 0, -20);
        Frames(0.1f);
        var zombie = ZombieAhead(16); // it walks into the blast where the grenade lands
        Input("tap Grenade");
        Frames(3f);
        Assert.True(zombie.Health <= 0);
        Assert.Equal(100, Human.Health); // the thrower stands clear of the blast
        Assert.Equal(2, PlayerDataManager.Grenades);

        Input("tap NextWeapon");
        Frames(1.2f);
        Assert.True(Named("GrenadeLauncherIcon").activeSelf);
        var second = ZombieAhead(8);
        Assert.True(second.Health > 0);
        Input("tap Grenade");
        Input("tap Grenade"); // cool-down
        Frames(1.5f);
        Assert.True(second.Health <= 0);
        Assert.Equal(1, PlayerDataManager.Grenades);
        Frames(0.7f);
        Input("tap Grenade");
        Assert.Equal(0, PlayerDataManager.Grenades);
        Assert.False(Named("Grenade").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Medkit_heals_to_full_or_overheals_by_20_which_drains()
    {
        PlayerDataManager.Medkit = 2;
        Story();
        var human = Human;
        human.Medkit.FireRate = 600; // one use a press, whatever its rate
        human.Health = 50;
        Input("tap Medkit");
        Frames(1.5f);
        Assert.Equal(100, human.Health);
        Assert.Equal(1, PlayerDataManager.Medkit);
        Frames(1f);
        Input("tap Medkit");
        Frames(1.5f);
        Assert.True(human.Health > 115);
        Frames(10f);
        Assert.InRange(human.Health, 101, 115);
        Frames(15f);
        Assert.Equal(100, human.Health);
        Assert.Equal(0, PlayerDataManager.Medkit);
        Assert.False(Named("Medkit").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Damage_flash_fall_explosion_death_and_game_over()
    {
        PlayerDataManager.AutoFire = false;
        Story();
        var human = Human;
        var zombie = ZombieAhead(2);
        Frames(3f);
        Assert.True(human.Health < 100);
        zombie.gameObject.SetActive(false);
        Frames(1.2f);
        Assert.Null(Named("DamageUI")); // the flash faded
        human.Health = 100;
        Player.position += Vector3.up * 6;
        Frames(2f);
        Assert.InRange(human.Health, 100 - 7 * 7, 100 - 5 * 5);
        Assert.True(Named("DamageUI").activeSelf);
        Player.SendMessage("Explosion", Player.position);
        Assert.True(human.Health <= 0);
        Assert.True(Named("DieUI").activeSelf);
        Assert.Null(Named("GameOver"));
        Frames(5.5f);
        Assert.True(Named("GameOver").activeSelf);
        Assert.True(Named("Statistics").activeSelf);
    }

    [Fact]
    public void Joysticks_move_and_turn_the_player_and_bob_the_hands()
    {
        Story();
        var start = Player.position;
        Input("drag JoystickMove 0 40");
        Frames(1f);
        var speed = Player.GetComponent<CharacterMoveAndLook>().Speed;
        Assert.Equal(speed, (Player.position - start).z, 0);
        var hands = Named("GunCamera").transform;
        Assert.InRange(hands.localPosition.y, -0.021f, 0.021f);
        Input("release JoystickMove");
        Frames(1f);
        Assert.Equal(Vector3.zero, hands.localPosition);

        float yaw = Player.eulerAngles.y;
        Input("drag JoystickView 100 0");
        // smoothing on: a steady drag turns by the full offset
        Assert.Equal(yaw + 100 * 45f / Screen.width * 0.25f * 50f, Player.eulerAngles.y, 2);
        Input("release JoystickView");

        InputAxisWrapper.DisableKeyboardInput = false;
        Input("drag JoystickMove 0 40"); // ignored with the keyboard on
        Assert.Equal(0f, InputAxisWrapper.Vertical);
        EngineHost.SetAxis("Vertical", 1);
        start = Player.position;
        Frames(0.5f);
        Assert.True((Player.position - start).magnitude > 0.5f * speed * 0.9f);
        EngineHost.SetAxis("Vertical", 0);
        Input("key E");
        Frames(1.2f);
        Assert.Equal("Rifle", Text("WeaponName"));
    }
}
