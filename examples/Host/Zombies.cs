// Placeholder zombie prefabs under Resources Male/ and Female/, and the host's part of their
// animator: the ZombieAI state graph that Unity's Animator would run, calling the states'
// StateMachineBehaviours and the attack clip's Damage event.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Zombies
{
    public static readonly string[] Types = { "Doctor", "Worker", "Office", "Homeless", "Military", "Civillian", "Police" };

    public static void Register()
    {
        for (int i = 0; i < Types.Length; i++)
        {
            var folder = i % 2 == 0 ? "Male" : "Female";
            var name = folder + "_" + Types[i];
            EngineHost.Asset(folder + "/" + name, () => Prefab(name));
        }
    }

    public static GameObject Prefab(string name)
    {
        var root = new GameObject(name);
        root.AddComponent<Animator>();
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<SphereCollider>();
        root.AddComponent<AI_Agent_Enemy>().FireSparks = Assets.Fire;
        root.AddComponent<Ragdoll>();
        var audio = root.AddComponent<AudioPlayer>();
        audio.Clips = new List<AudioClip>();
        foreach (var key in new[] { "Idle", "Run", "Attack", "Hit", "Die", "Eat" }) audio.Clips.Add(Ui.Clip("Zombie_" + key));
        root.AddComponent<ZombieBrain>();

        var hips = Bone("Hips", root.transform, new Vector3(0, 1, 0));
        var mesh = Ui.Go("Mesh", root.transform).AddComponent<SkinnedMeshRenderer>();
        mesh.rootBone = hips;
        mesh.sharedMaterial = new Material((Shader)null) { name = "Zombie" };
        Ui.Go("Hat", hips).AddComponent<HideOnDie>();

        Zone<Zombie_Body>("Body", hips, new Vector3(0, 0.4f, 0), new Vector3(0.5f, 0.8f, 0.3f)).Blow = Assets.Blood;
        var head = Zone<Zombie_Head>("Head", hips, new Vector3(0, 1.0f, 0), new Vector3(0.3f, 0.3f, 0.3f));
        head.HeadBlowEffect = head.ShootOffEffect = Assets.Blood;
        foreach (var side in new[] { -1, 1 })
        {
            var arm = Zone<Zombie_Arm>(side < 0 ? "Arm_L" : "Arm_R", hips, new Vector3(0.35f * side, 0.5f, 0), new Vector3(0.15f, 0.6f, 0.15f));
            arm.ShootOffEffect = arm.Blow = Assets.Blood;
            var leg = Zone<Zombie_Leg>(side < 0 ? "Leg_knee_L" : "Leg_knee_R", hips, new Vector3(0.15f * side, -0.5f, 0), new Vector3(0.2f, 1f, 0.2f));
            leg.ShootOffEffect = leg.Blow = Assets.Blood;
            leg.tag = "Enemy";
            leg.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            leg.gameObject.AddComponent<CharacterJoint>();
            leg.gameObject.AddComponent<AutoLinkJoint>();
        }
        Zone<Zombie_Pelvis>("Pelvis", hips, new Vector3(0, -0.05f, 0), new Vector3(0.4f, 0.2f, 0.3f));
        return root;
    }

    static Transform Bone(string name, Transform parent, Vector3 position)
    {
        var bone = Ui.Go(name, parent, position);
        bone.AddComponent<Rigidbody>().isKinematic = true;
        return bone.transform;
    }

    static T Zone<T>(string name, Transform parent, Vector3 local, Vector3 size) where T : Zombie_Damager
    {
        var zone = Ui.Go(name, parent);
        zone.transform.localPosition = local;
        zone.layer = 11;
        var box = zone.AddComponent<BoxCollider>();
        box.size = size;
        box.sharedMaterial = Assets.Flesh;
        return zone.AddComponent<T>();
    }
}

/// <summary>
/// The host's part of the ZombieAI animator controller: its states, their behaviours and the
/// transitions on triggers, run each frame while the Animator is enabled.
/// </summary>
public class ZombieBrain : MonoBehaviour
{
    class State
    {
        public string Name;
        public StateMachineBehaviour[] Behaviours;
        public Dictionary<string, string> On = new Dictionary<string, string>();
        public float After;
        public string Then;
    }

    static readonly string[] Triggers = { "Idle", "Run", "Attack", "Eat", "Hit", "Die", "DieCrawl", "Wander", "Respawn" };
    Dictionary<string, State> states;
    State current;
    float time, attackTimer;
    Animator animator;

    static T B<T>(Action<T> setup = null) where T : StateMachineBehaviour, new()
    {
        var b = ScriptableObject.CreateInstance<T>();
        if (setup != null) setup(b);
        return b;
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        var alive = new Dictionary<string, string> { { "Run", "Chase" }, { "Eat", "Eat" }, { "Hit", "Hit" }, { "Die", "Dead" }, { "Wander", "Wander" }, { "Idle", "Idle" } };
        states = new Dictionary<string, State>();
        Add("Init", new Dictionary<string, string> { { "Idle", "Idle" }, { "Run", "Chase" }, { "Die", "Dead" } }, B<AI_Init>());
        Add("Idle", alive, B<AI_Detector>(), B<AI_Take_Damage>(), B<AI_Check_Die>(),
            B<AI_PlaySound_Idle>(b => { b.mintimer = 3; b.maxtimer = 8; b.SoundName = "Idle"; b.isKey = true; }),
            B<AI_Trigger_Timer>(b => { b.mintimer = 3; b.maxtimer = 6; b.Triggers = new[] { "Wander" }; }),
            B<AI_Random>(b => { b.ParameterName = "Variant"; b.min = 0; b.max = 3; }));
        Add("Wander", alive, B<AI_Wander>(b => b.Trigger = "Idle"), B<AI_SetSpeed>(b => b.speed = 0.5f), B<AI_Detector>(), B<AI_Take_Damage>(), B<AI_Check_Die>());
        Add("Eat", alive, B<AI_TargetMatch>(b => { b.MatchPosition = b.MatchRotation = true; b.mintimer = 4; b.maxtimer = 8; }), B<AI_Detector>(), B<AI_Take_Damage>(), B<AI_Check_Die>(),
            B<AI_PlaySound>(b => { b.SoundName = "Eat"; b.isKey = true; }), B<AI_Trigger_Timer>(b => { b.mintimer = 4; b.maxtimer = 8; b.Triggers = new[] { "Idle" }; }));
        Add("Hit", new Dictionary<string, string> { { "Die", "Dead" } }, B<AI_HiveMind>(), B<AI_Check_Die>(), B<AI_PlaySound>(b => { b.SoundName = "Hit"; b.isKey = true; })).After = 0.5f;
        states["Hit"].Then = "Chase";
        Add("Chase", new Dictionary<string, string> { { "Attack", "Attack" }, { "Idle", "Idle" }, { "Hit", "Hit" }, { "Die", "Dead" } },
            B<AI_GoToTarget>(), B<AI_SetSpeed>(b => b.speed = 3), B<AI_Check_Die>(), B<AI_PlaySound>(b => { b.SoundName = "Run"; b.isKey = true; }));
        Add("Attack", new Dictionary<string, string> { { "Run", "Chase" }, { "Idle", "Idle" }, { "Die", "Dead" } },
            B<AI_Attack>(), B<AI_Check_Die>(), B<AI_PlaySound>(b => { b.SoundName = "Attack"; b.isKey = true; }));
        Add("Crawl", new Dictionary<string, string> { { "DieCrawl", "Dead" }, { "Die", "Dead" } },
            B<AI_Bool>(b => { b.Bool = "CrawlState"; b.Value = true; b.State = AI_Bool._State.onEnter; }), B<AI_SetSpeed>(b => b.speed = 0.5f),
            B<AI_Crawl>(), B<AI_Bleed>(b => { b.BleedValue = 10; b.mintimer = 2; b.maxtimer = 4; }), B<AI_Check_Die>());
        Add("Dead", new Dictionary<string, string> { { "Respawn", "Init" } }, B<AI_PlaySound>(b => { b.SoundName = "Die"; b.isKey = true; }),
            B<AI_Trigger>(b => { b.Trigger = "Revived"; b.State = AI_Trigger._State.onExit; }));
    }

    State Add(string name, Dictionary<string, string> on, params StateMachineBehaviour[] behaviours)
    {
        var s = new State { Name = name, Behaviours = behaviours, On = on };
        states[name] = s;
        return s;
    }

    void OnEnable()
    {
        current = null;
        Enter("Init");
    }

    // The animator starts afresh at the next activation.
    void OnDisable()
    {
        foreach (var t in Triggers) animator.ResetTrigger(t);
        animator.SetBool("ToCrawl", false);
        animator.SetBool("CrawlState", false);
    }

    void Enter(string name)
    {
        if (current != null)
            foreach (var b in current.Behaviours) b.OnStateExit(animator, Info(), 0);
        if (current != null && current.Name == "Wander")
            foreach (var b in current.Behaviours) b.OnStateMachineExit(animator, 0);
        current = states[name];
        time = attackTimer = 0;
        animator.Play(name);
        foreach (var b in current.Behaviours) b.OnStateEnter(animator, Info(), 0);
    }

    AnimatorStateInfo Info() { return animator.GetCurrentAnimatorStateInfo(0); }

    void Update()
    {
        if (!animator.enabled || current == null) return;
        foreach (var b in current.Behaviours) b.OnStateUpdate(animator, Info(), 0);
        var agent = GetComponent<NavMeshAgent>();
        if (agent.hasPath && agent.remainingDistance <= Mathf.Max(agent.stoppingDistance, 0.05f)) agent.ResetPath();
        time += Time.deltaTime;
        if (current.Name == "Attack" && (attackTimer += Time.deltaTime) >= 1f)
        {
            attackTimer = 0;
            SendMessage("Damage", 0);
        }
        if (current.Name != "Dead" && current.Name != "Crawl" && animator.GetBool("ToCrawl") && !animator.GetBool("CrawlState")) { Enter("Crawl"); return; }
        foreach (var t in current.On)
            if (animator.IsTriggerSet(t.Key))
            {
                animator.ResetTrigger(t.Key);
                Enter(t.Value);
                return;
            }
        if (current.Then != null && time >= current.After) Enter(current.Then);
    }
}
