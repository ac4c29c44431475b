using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Zombie hit zones, life and pool, states (played by the host's ZombieBrain or the test), spawning.
public class ZombieTests : World
{
    static RespawnManager Rm => RespawnManager.GetInstance();
    static StatisticsManager Stats => StatisticsManager.GetInstance();
    static int FullHealth => 100 + Stats.PlayerLevel * 10;
    static GameObject Cam => Camera.main.gameObject;
    static readonly AnimatorStateInfo I = default(AnimatorStateInfo);

    // Level1 after the briefing; its goal turns arena mode on, and the test zombies start without it.
    static void Level() { StartLevel(0); Input("tap BriefingOK"); Rm.Arenamode = false; }

    // A zombie of the pool spawned by type at a marker, as ScriptEditor's Spawn<Type>Zombie does.
    static AI_Agent_Enemy Spawn(Vector3 at, string type = "Doctor", AI_Agent_Enemy again = null)
    {
        (Named("Mark") ?? new GameObject("Mark")).transform.position = at;
        var z = Rm.EnemiesPool.Find(g => g.name.Contains(type));
        if (again != null) { z = again.gameObject; Rm.EnemiesPool.Remove(z); Rm.EnemiesPool.Insert(0, z); }
        typeof(RespawnManager).GetMethod("Spawn" + type + "AtPoint").Invoke(Rm, new object[] { "Mark" });
        return z.GetComponent<AI_Agent_Enemy>();
    }

    // The zombie with its ZombieBrain off: the test plays the Animator's part.
    static Animator Still(AI_Agent_Enemy z) { z.GetComponent<ZombieBrain>().enabled = false; return z.GetComponent<Animator>(); }

    static void Up(StateMachineBehaviour b, Animator a) { b.OnStateUpdate(a, I, 0); }

    static T Run<T>(Animator a, System.Action<T> setup = null) where T : StateMachineBehaviour, new()
    {
        var b = ScriptableObject.CreateInstance<T>();
        setup?.Invoke(b);
        b.OnStateEnter(a, I, 0);
        return b;
    }

    static void PutBack() { foreach (var z in Object.FindObjectsOfType<AI_Agent_Enemy>()) z.PutBackToPool(); }

    static T Zone<T>(AI_Agent_Enemy z) where T : Component { return z.GetComponentInChildren<T>(); }
    static string State(AI_Agent_Enemy z) { return new[] { "Idle", "Chase", "Attack", "Crawl", "Wander", "Eat" }.FirstOrDefault(s => z.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s)); }

    [Fact]
    public void Auto_fire_shoots_a_zombie_in_front_in_the_head()
    {
        Level();
        var z = Spawn(new Vector3(-2, -0.6f, 14));
        Frames(3);
        Assert.True(z.Health <= 0);
        Assert.Equal(1, Stats.HeadShots);
        Assert.Equal(1, Stats.Kills);
    }

    [Fact]
    public void Zones_multiply_damage_blow_off_parts_and_pass_hits_on()
    {
        Level();
        var z = Spawn(new Vector3(-2, 0, -4));
        int h = FullHealth;
        Assert.Equal(h, z.Health);
        Zone<Zombie_Arm>(z).SendMessage("Hit", 5);
        Zone<Zombie_Leg>(z).SendMessage("Hit", 5);
        Zone<Zombie_Body>(z).SendMessage("Hit", 5);
        Zone<Zombie_Pelvis>(z).SendMessage("Hit", 5);
        Assert.Equal(h - 10 - 15 - 5 - 5, z.Health);
        Assert.Equal(1, Stats.LegShots);
        // Sender hands a hit on to a zone, DamageRedirect a damage to the agent
        var relay = new GameObject("Relay");
        relay.AddComponent<Sender>().Destination = Zone<Zombie_Arm>(z).gameObject;
        relay.AddComponent<DamageRedirect>().Receiver = z.gameObject;
        relay.SendMessage("Hit", 5);
        relay.SendMessage("TakeDamage", 7);
        Assert.Equal(h - 35 - 10 - 7, z.Health);
        Assert.Equal(2, Stats.ArmShots);
        // more than four times the health left: the leg is shot off and the zombie crawls
        z.Health = 10;
        var leg = Zone<Zombie_Leg>(z);
        leg.SendMessage("Hit", 14);
        Assert.True(leg.transform.localScale.x < 0.001f && z.GetComponent<Animator>().GetBool("ToCrawl"));
        Assert.Equal(1, Stats.Kills);

        // explosions: head and arm only shrink, the body blows the zombie apart
        var y = Spawn(new Vector3(0, 0, -4), "Worker");
        Zone<Zombie_Head>(y).SendMessage("Explosion", Vector3.zero);
        Assert.True(Zone<Zombie_Head>(y).transform.localScale.x < 0.001f && y.Health == FullHealth);
        Zone<Zombie_Body>(y).SendMessage("Explosion", Vector3.zero);
        var x = Spawn(new Vector3(2, 0, -4), "Office");
        Zone<Zombie_Pelvis>(x).SendMessage("Explosion", Vector3.zero);
        Assert.Equal(0, y.Health + x.Health);
        Assert.Equal(3, Stats.Kills);
    }

    [Fact]
    public void A_killed_zombie_counts_once_burns_out_and_comes_back_whole()
    {
        Level();
        var z = Spawn(new Vector3(-2, 0, -4));
        int h = FullHealth;
        Frames(0.1f);
        var leg = Zone<Zombie_Leg>(z);
        Zone<Zombie_Head>(z).SendMessage("Hit", 10);
        z.TakeDamage(5);
        Assert.Equal(1, Stats.Kills);
        Assert.False(leg.GetComponent<Collider>().enabled);
        Assert.False(z.GetComponentInChildren<HideOnDie>(true).gameObject.activeSelf);
        Assert.DoesNotContain(z.gameObject, Rm.AIEnemies);
        Frames(7);
        var mat = z.GetComponentInChildren<SkinnedMeshRenderer>().material;
        Assert.InRange(mat.GetFloat("_Value"), 0.1f, 0.9f);
        Frames(4);
        Assert.Equal(0, mat.GetFloat("_Value"));

        // reused: whole again, hittable, registered once
        Spawn(new Vector3(-2, 0, -4), "Doctor", z);
        Assert.Equal(h, z.Health);
        Assert.True(z.GetComponentInChildren<HideOnDie>(true).gameObject.activeSelf);
        Assert.Equal(1, Rm.AIEnemies.Count(g => g == z.gameObject));
        Zone<Zombie_Pelvis>(z).SendMessage("Hit", 30);
        Assert.Equal(h - 30, z.Health);
    }

    [Fact]
    public void Pool_strips_the_ragdoll_and_a_death_cut_short_by_a_level_change_heals()
    {
        Level();
        // the prefab's joints link to the parent's body; the pool keeps only the knee bodies
        var copy = (GameObject)Object.Instantiate(Resources.Load("Male/Male_Doctor"));
        Assert.Same(copy.transform.Find("Hips").GetComponent<Rigidbody>(), copy.GetComponentInChildren<CharacterJoint>().connectedBody);
        Object.Destroy(copy);
        var z = Spawn(new Vector3(-2, 0, -4));
        Assert.All(z.GetComponentsInChildren<Rigidbody>(), r => Assert.Contains("knee", r.name));
        Assert.DoesNotContain(Rm.AIEnemies, g => !g.activeInHierarchy);

        Zone<Zombie_Head>(z).SendMessage("Hit", 10);
        Frames(1);
        Levels_Manager.GetInstance().LoadLevel(1);
        Assert.False(z.gameObject.activeSelf);
        Assert.Empty(Rm.AIEnemies);
        Frames(3);
        Spawn(new Vector3(-2, 0, -4), "Doctor", z);
        Zone<Zombie_Body>(z).SendMessage("Hit", 10);
        Assert.Equal(FullHealth - 10, z.Health);
    }

    [Fact]
    public void A_zombie_hears_the_player_behind_chases_and_bites()
    {
        Level();
        var z = Spawn(new Vector3(-2, 0, 4.5f));
        z.transform.rotation = Quaternion.LookRotation(Vector3.back);
        Frames(3);
        Assert.Same(Cam, z.CurrentTarget);
        Assert.Equal("Attack", State(z));
        Assert.True(Camera.main.GetComponent<Agent_Human>().Health < 100);
    }

    [Fact]
    public void Detector_sees_within_its_field_of_view_unless_an_untagged_wall_blocks()
    {
        Level();
        var z = Spawn(new Vector3(-2, 0, -2));
        var a = Still(z);
        var d = Run<AI_Detector>(a);
        System.Func<bool> found = () => // one pass over the targets (the player, the barricade)
        {
            a.ResetTrigger("Run");
            foreach (var t in Rm.AITargets.ToList()) Up(d, a);
            return a.IsTriggerSet("Run");
        };
        z.transform.rotation = Quaternion.LookRotation(Vector3.back);
        Assert.False(found());
        z.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        Assert.True(found());
        Assert.Same(Cam, z.CurrentTarget);
        var wall = Ui.Go("Wall", null, new Vector3(-2, 2, 3));
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
        Assert.False(found());
        wall.tag = "Wall";
        Assert.True(found());
    }

    [Fact]
    public void Attack_bites_in_range_runs_after_a_far_target_and_drops_a_lost_one()
    {
        Level();
        var z = Spawn(new Vector3(-2, 0, 6));
        var a = Still(z);
        var player = Camera.main.GetComponent<Agent_Human>();
        z.CurrentTarget = Cam;
        Up(Run<AI_GoToTarget>(a), a);
        Assert.True(a.IsTriggerSet("Attack"));
        z.Damage(7);
        Assert.Equal(93, player.Health);
        Assert.Equal(1, StatisticsManager.GetInstance().Bites); // a bite counts against the no-bites achievement
        var at = Run<AI_Attack>(a);
        Up(at, a);
        Assert.False(a.IsTriggerSet("Run"));
        z.transform.position = new Vector3(-2, 0, 1);
        z.Damage(7);
        Assert.Equal(93, player.Health);
        Assert.Equal(1, StatisticsManager.GetInstance().Bites); // a bite counts against the no-bites achievement
        Up(at, a);
        Assert.True(a.IsTriggerSet("Run"));
        // target lost: idle, or in arena mode back on the player
        z.CurrentTarget = null;
        Up(at = Run<AI_Attack>(a), a);
        Assert.True(a.IsTriggerSet("Idle"));
        Assert.False(a.GetBool("FoundTarget"));
        z.ArenaMode = true;
        Up(at, a);
        Assert.Same(Cam, z.CurrentTarget);
        Assert.Equal(1, Rm.AIEnemies.Count(g => g == z.gameObject));
    }

    [Fact]
    public async Task Patrol_visits_the_waypoints_in_turn()
    {
        Level();
        Rm.StopSpawn();
        var z = Spawn(new Vector3(20, 0, -30));
        var points = new[] { new Vector3(20, 0, -27), new Vector3(23, 0, -27), new Vector3(23, 0, -30) };
        z.Patrol = true;
        z.Waypoints = points.Select(p => Ui.Go("W", null, p).transform).ToList();
        var visits = new System.Collections.Generic.List<int>();
        System.Func<int, Task> visit = n => Task.Run(() =>
        {
            for (int f = 0; f < 4000 && visits.Count < n; f++)
            {
                string was = State(z);
                Frames(0.02f);
                if (was == "Wander" && State(z) == "Idle")
                    visits.Add(System.Array.FindIndex(points, p => Vector3.Distance(p, z.transform.position) < 1));
            }
        });
        var run = visit(4);
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(60000))); // else wander hangs
        Assert.Equal(new[] { 0, 1, 2, 0 }, visits);
        z.Waypoints.RemoveRange(1, 2); // one waypoint: it goes back there again and again
        run = visit(6);
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(60000)));
        Assert.Equal(new[] { 0, 1, 2, 0, 0, 0 }, visits);
    }

    [Fact]
    public void Baits_lure_an_idle_zombie_to_eat_and_a_legless_one_crawls_and_bleeds()
    {
        Level();
        var z = Spawn(new Vector3(20, 0, -30));
        Frames(0.1f);
        var bait = Ui.Go("Bait", null, new Vector3(22, 0, -30));
        bait.AddComponent<MeshRenderer>();
        bait.AddComponent<BoxCollider>().isTrigger = true;
        bait.AddComponent<EatTarget>();
        Frames(0.1f);
        bait.transform.position = z.transform.position;
        Frames(0.1f);
        Assert.Same(bait.transform.GetChild(0).gameObject, z.EatTarget);
        Assert.Equal("Eat", State(z));
        // a neutral lures only once dead, and only a zombie with nothing to eat
        var y = Spawn(new Vector3(24, 0, -30), "Worker");
        var n = Object.Instantiate(Resources.Load("Male/Male_Police") as GameObject);
        Object.DestroyImmediate(n.GetComponent<ZombieBrain>());
        Object.DestroyImmediate(n.GetComponent<AI_Agent_Enemy>());
        var neutral = n.AddComponent<AI_Agent_Neutral>();
        var sphere = n.GetComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 2;
        sphere.enabled = false;
        n.transform.position = new Vector3(24, 0, -31);
        Frames(0.1f);
        Assert.Null(y.EatTarget);
        neutral.TakeDamage(1);
        Assert.True(sphere.enabled);
        Frames(0.1f);
        Assert.Same(n.transform.Find("Hips").gameObject, y.EatTarget);
        Assert.Equal("Eat", State(y));

        // leg shot off: crawl toward the player, bleeding out
        Rm.StopSpawn();
        var c = Spawn(new Vector3(2, 0, -20), "Office");
        c.CurrentTarget = Cam;
        Frames(0.1f);
        var a = c.GetComponent<Animator>();
        for (int i = 0; i < 100 && !a.GetBool("ToCrawl"); i++) Zone<Zombie_Leg>(c).SendMessage("Hit", 1);
        Assert.True(a.GetBool("ToCrawl"));
        c.Health = 50;
        Frames(0.1f);
        Assert.Equal("Crawl", State(c));
        Frames(10);
        Assert.InRange(c.Health, 1, 40);
        Assert.True(c.transform.position.z > -20);
    }

    [Fact]
    public void Hit_hive_mind_die_timer_and_sound_states()
    {
        Level();
        var z = Spawn(new Vector3(20, 0, -30));
        var a = Still(z);
        Run<AI_Take_Damage>(a);
        z.Health += 5;
        Assert.False(a.IsTriggerSet("Hit"));
        z.TakeDamage(10);
        Assert.True(a.IsTriggerSet("Hit"));
        Run<AI_HiveMind>(a).OnStateExit(a, I, 0);
        Assert.Same(Cam, z.CurrentTarget);
        Assert.True(a.GetBool("FoundTarget"));

        var timer = Run<AI_Trigger_Timer>(a, b => { b.mintimer = 1; b.maxtimer = 2; b.Triggers = new[] { "Wander" }; });
        var idle = Run<AI_PlaySound_Idle>(a, b => { b.mintimer = 1; b.maxtimer = 2; b.SoundName = "Zombie_Idle"; });
        var sources = z.GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < 120; i++) { Up(timer, a); Up(idle, a); Frames(0.02f); }
        Assert.True(a.IsTriggerSet("Wander"));
        Assert.Contains(sources, x => x.clip != null && x.clip.name == "Zombie_Idle");
        Run<AI_PlaySound>(a, b => { b.SoundName = "Attack"; b.isKey = true; });
        Assert.Contains(sources, x => x.isPlaying && x.clip.name == "Zombie_Attack");

        Run<AI_Check_Die>(a);
        z.Health = 0;
        Assert.True(a.IsTriggerSet("Die"));
        Assert.False(z.GetComponent<NavMeshAgent>().enabled);
        Assert.DoesNotContain(z.gameObject, Rm.AIEnemies);
    }

    [Fact]
    public void The_level_spawns_its_point_types_within_their_limits()
    {
        StartLevel(0);
        Input("tap BriefingOK");
        Frames(8);
        var points = Object.FindObjectsOfType<SpawnPont>();
        Assert.NotEmpty(Object.FindObjectsOfType<AI_Agent_Enemy>());
        Assert.All(Object.FindObjectsOfType<AI_Agent_Enemy>(), z => Assert.Matches("Doctor|Worker|Office|Homeless", z.name));
        Assert.All(points, p => Assert.InRange(p.spawned, 0, p.spawnlimit));
        Assert.Equal(7 * 5 - Rm.EnemiesPool.Count, points.Sum(p => p.spawned));
    }

    [Fact]
    public void Points_in_plain_view_stay_empty_until_hidden_again()
    {
        StartLevel(0);
        var walls = Enumerable.Range(0, 4).Select(i => Named("Wall" + i).transform).ToArray();
        var before = walls.Select(w => w.position).ToArray();
        foreach (var w in walls) w.position += new Vector3(w.position.x, 0, w.position.z).normalized * 10; // behind the point
        Input("tap BriefingOK");
        PutBack();
        Frames(8);
        Assert.Empty(Object.FindObjectsOfType<AI_Agent_Enemy>());
        for (int i = 0; i < 4; i++) walls[i].position = before[i];
        Frames(12);
        Assert.NotEmpty(Object.FindObjectsOfType<AI_Agent_Enemy>());
    }

    [Fact]
    public void Spawn_by_type_at_start_arena_on_off_and_all_back()
    {
        StartLevel(0);
        Rm.StopSpawn();
        PutBack();
        Rm.EnemiesPool.RemoveAll(g => g.name.Contains("Doctor"));
        int pool = Rm.EnemiesPool.Count;
        Rm.SpawnDoctorAtPoint("Mark");
        Rm.SpawnWorkerAtPoint("Nowhere");
        Assert.Equal(pool, Rm.EnemiesPool.Count);
        // a point of two types, the first one all gone, spawns the second at start
        var gate = Ui.Go("Gate", null, new Vector3(5, 0, -10)).AddComponent<SpawnPont>();
        gate.SpawnAtStart = gate.SpawnDoctor = gate.SpawnPolice = true;
        Frames(0.1f);
        Assert.Equal(1, gate.spawned);
        var police = Object.FindObjectsOfType<AI_Agent_Enemy>().Single();
        Assert.Equal("Male_Police(Clone)" + gate.transform.position, police.name + police.transform.position);

        Rm.ArenaOn();
        Assert.Same(Cam, police.CurrentTarget);
        Assert.Equal(0.5f, Rm.CheckDelay);
        var z = Spawn(new Vector3(20, 0, -30), "Worker");
        Assert.Same(Cam, z.CurrentTarget);
        Rm.ArenaOff();
        Assert.False(Rm.Arenamode);
        Assert.Equal(3, Rm.CheckDelay);
        Assert.False(Spawn(new Vector3(20, 0, -30), "Office").ArenaMode);

        Rm.PutAllBack();
        Assert.Empty(Object.FindObjectsOfType<AI_Agent_Enemy>());
        Assert.Equal(pool, Rm.EnemiesPool.Count);
        Assert.False(Rm.isSpawn);
        Assert.Empty(Rm.AIEnemies);
    }
}
