/*
 * A neutral agent that registers itself as a target for enemies, dies from any hit, and lures
 * passing enemies that have no target into eating it.
 */
using UnityEngine;

public class AI_Agent_Neutral : AI_Agent
{
    public override void Init()
    {
        if (root_bone == null)
        {
            root_bone = GetComponentInChildren<SkinnedMeshRenderer>().rootBone.gameObject;
        }

        this.AIType = _AI_Type.Neutral_AI;


        GetComponent<Animator>().runtimeAnimatorController = Resources.Load("NeutralAI") as RuntimeAnimatorController;

        OnHealthChanged += EatTrigger;
        Singleton<RespawnManager>.GetInstance().AITargets.Add(gameObject);

        Health = BaseHealth;
    }

    /// <summary>
    /// An enemy that enters the trigger with neither a found target nor an eat target is pointed at
    /// this agent's root bone and given the Eat trigger.
    /// </summary>
    protected override void TriggerEnterAction(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Animator EnemyAnimator = other.GetComponentInParent<Animator>();
            if (!EnemyAnimator.GetBool("FoundTarget") && other.GetComponentInParent<AI_Agent>().EatTarget == null)
            {
                other.GetComponentInParent<AI_Agent>().EatTarget = root_bone;
                EnemyAnimator.SetTrigger("Eat");
            }
        }
    }

    public override void TakeDamage(int DamageValue)
    {
        // Any damage sets health to zero at once, which fires OnHealthChanged and so EatTrigger.
        Health = 0;
    }

    public override void Die()
    {

    }
}
