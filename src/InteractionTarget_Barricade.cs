/*
 * Barricade interaction target whose health is stored on a sibling AI_Agent. The player can build
 * or tear it down, enemies entering its trigger are retargeted at it, and the Full, Half and
 * Destroyed meshes follow its health. Init starts it at zero health in survival endless games and
 * at BaseHealth otherwise.
 */
using UnityEngine;


public class InteractionTarget_Barricade : InteractionTarget
{
    public GameObject Full;
    public GameObject Half;
    public GameObject Destroyed;

    private AI_Agent aiAgent;


    protected override void Init()
    {
        aiAgent = aiAgent ?? GetComponent<AI_Agent>();
        aiAgent.OnHealthChanged += ShowBarrcadeMesh;
        aiAgent.Health = ByteDataParser.ParseByteData(PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.SurvivalEndless ? 0 : aiAgent.BaseHealth;
        // Only a barricade that starts at zero health begins as interactable; a standing one waits
        // for SetInteractable.
        Interactable = aiAgent.Health == 0;
        aiAgent.OnHealthChanged += Radar;

    }

    void Radar()
    {
        // Shows the barricade on the radar only while it can be interacted with.
        aiAgent.ShowOnRadar = Interactable;
    }

    void ShowBarrcadeMesh()
    {
        // With BaseHealth 100, health 80 shows Full, 50 shows Half because it is not above half,
        // and 0 shows Destroyed.
        Full.SetActive(aiAgent.Health > aiAgent.BaseHealth / 2);
        Half.SetActive(aiAgent.Health > 0 && !(aiAgent.Health > aiAgent.BaseHealth / 2));
        Destroyed.SetActive(aiAgent.Health <= 0);

        if (aiAgent.Health <= 0)
        {
            aiAgent.Die();
            SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        }
    }

    public void CoolDown()
    {
        // SetInteractable is invoked by name, so renaming that method breaks the 60-second
        // re-enable.
        Invoke("SetInteractable", 60f);
    }

    void SetInteractable()
    {
        Interactable = true;
    }

    public override void isPlayer()
    {
        UpdateTarget();
    }

    public override void NotPlayer(Collider other)
    {
        // Only a standing barricade draws enemies, and an agent already targeting it is left
        // unchanged.
        if (other.tag == "Enemy" && aiAgent.Health > 0)
        {
            var o = other.GetComponentInParent<AI_Agent>();
            if (o != null && o.CurrentTarget != gameObject)
            {
                o.CurrentTarget = gameObject;
            }
        }
    }

    public override void Interact(bool byscript = false)
    {
        if (aiAgent.Health <= 0)
        {
            aiAgent.Health = aiAgent.BaseHealth;
            Interactable = true;
        }
        else
        {
            aiAgent.Health = 0;
        }
        UpdateTarget();
    }

    void UpdateTarget()
    {
        SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        // The old prompt is cleared first. The prompt reads "Destroy" while the barricade stands
        // and "Construct" when it is down, and the last argument is true only at zero health.
        SingletonTemporary<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, aiAgent.Health > 0 ? "Destroy" : "Construct", aiAgent.Health <= 0);
    }


    public override void Drop()
    {

    }
}
