/*
 * An agent that stands for a barricade: hits lower its health, and Die makes the linked barricade
 * non-interactable and starts its cool-down.
 */
using UnityEngine;

public class AI_Agent_Barricade : AI_Agent
{
    
    InteractionTarget_Barricade Barricade;

    public override void Init()
    {
        Barricade = Barricade ?? GetComponent<InteractionTarget_Barricade>();
    }


    public override void TakeDamage(int DamageValue)
    {
        Health -= DamageValue;
    }

    void Hit(int DamageValue)
    {
        Health -= DamageValue;
    }

    public override void Die()
    {
        Barricade.Interactable = false;
        Barricade.CoolDown();
    }
}
