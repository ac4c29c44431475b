/*
 * Runs an enemy's life cycle. Init sets up colliders, health, animator and registration, Die
 * starts a death routine once, and DieEnemy burns the body out and returns the object to the pool.
 * Health changes are routed to CheckDie, so any hit that brings health to zero or below calls Die.
 * DieState blocks a second death while the routine runs and keeps Init from refilling health
 * during it; a routine cut short by the pool is finished by OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_Agent_Enemy : AI_Agent
{
    bool DieState;
    public PhysicMaterial FireSparks;
    Animator Animator;
    List<Collider> Colliders = new List<Collider>();

    /// <summary>
    /// Init runs on every enable, so the caches are filled only while they are empty.
    /// </summary>
    public override void Init()
    {
        if (Colliders.Count == 0)
        {
            Colliders.AddRange(GetComponentsInChildren<Collider>());
        }
        // Health starts at BaseHealth plus ten per player level, for example 100 + 3 × 10 = 130 at
        // level 3; it is set only when health is zero and no death is in progress.
        if (Health == 0 && !DieState)
            Health = BaseHealth + Singleton<StatisticsManager>.GetInstance().PlayerLevel * 10;

        if (root_bone == null)
        {
            root_bone = GetComponentInChildren<SkinnedMeshRenderer>().rootBone.gameObject;
        }

        if (Animator == null)
        {
            Animator = GetComponent<Animator>();
        }
        this.AIType = _AI_Type.Enemy_AI;
        // Loads the ZombieAI controller from Resources only when none is assigned.
        if (Animator.runtimeAnimatorController == null)
        {
            Animator.runtimeAnimatorController = Resources.Load("ZombieAI") as RuntimeAnimatorController;
        }

        gameObject.tag = "Enemy";
        if (Singleton<RespawnManager>.GetInstance().AIEnemies != null && !Singleton<RespawnManager>.GetInstance().AIEnemies.Contains(gameObject))
        {
            Singleton<RespawnManager>.GetInstance().AIEnemies.Add(gameObject);
        }

        // Makes the sphere collider a solid collider of radius 0.5 and enables it.
        SphereCollider sc = GetComponent<SphereCollider>();
        sc.isTrigger = false;
        sc.radius = 0.5f;
        sc.enabled = true;

        this.CurrentTarget = null;

        if (ArenaMode)
        {
            Arena();
        }

        // CheckDie is the link that turns a change in health into a call to Die.
        OnHealthChanged += CheckDie;
    }

    // A pooled zombie is no longer a target, and a death cut short by PutAllBack is finished here.
    void OnDisable()
    {
        if (Singleton<RespawnManager>.GetInstance() != null)
            Singleton<RespawnManager>.GetInstance().AIEnemies.Remove(gameObject);
        if (DieState)
        {
            DieState = false;
            OnHealthChanged -= CheckDie;
            SetColliders(true);
            GetComponentInChildren<SkinnedMeshRenderer>(true).material.SetFloat("_Value", 0);
            Health = BaseHealth + Singleton<StatisticsManager>.GetInstance().PlayerLevel * 10;
        }
    }

    public void Arena()
    {
        this.CurrentTarget = Camera.main.gameObject;
        this.Animator.SetTrigger("Run");
        this.Animator.SetBool("FoundTarget", true);
    }

    void CheckDie()
    {
        if (Health <= 0)
        {
            Die();
        }
    }

    public override void TakeDamage(int DamageValue)
    {
        // Hitting an enemy while its animator's CrawlState flag is set unlocks an achievement
        // before the damage is applied.
        if (Animator.GetBool("CrawlState"))
        {
            Singleton<Achievement_Unlocker>.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_stay_away);
        }
        Health -= DamageValue;
    }

    public override void Die()
    {
        // Only the first call acts, and the colliders go off at once so the body stops taking
        // hits.
        if (!DieState)
        {
            DieState = true;
            StartCoroutine(DieEnemy());
            SetColliders(false);
        }
    }

    IEnumerator DieEnemy()
    {
        Singleton<StatisticsManager>.GetInstance().Kills++;

        // The body stays for five seconds, then _Value on its material rises from 0 to 1 over
        // about five seconds while the effect plays at the root bone.
        yield return new WaitForSeconds(5);

        Material ZombieMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;
        float Burn = 0;
        Singleton<EffectManager>.GetInstance().InstantiateEffect(FireSparks, root_bone.transform.position, Vector3.up, null);
        while (Burn < 1)
        {
            ZombieMaterial.SetFloat("_Value", Mathf.Clamp(Burn, 0, 1));
            yield return null;
            Burn += Time.deltaTime / 5;
        }

        PutBackToPool();

        BaseHealth = 100;
        Health = BaseHealth + Singleton<StatisticsManager>.GetInstance().PlayerLevel * 10;
        SetColliders(true);
        Animator.SetTrigger("Respawn");
        DieState = false;
        OnHealthChanged -= CheckDie;
        ZombieMaterial.SetFloat("_Value", 0);
    }

    private void SetColliders(bool isOn)
    {
        foreach (Collider c in Colliders)
        {
            c.enabled = isOn;
        }
    }

    /// <summary>
    /// Hides the enemy and adds it to RespawnManager's pool for later reuse.
    /// </summary>
    public void PutBackToPool()
    {
        gameObject.SetActive(false);
        Singleton<RespawnManager>.GetInstance().EnemiesPool.Add(gameObject);
    }
}
