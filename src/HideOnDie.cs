/*
 * Keeps its object active only while the AI_Agent on it or a parent has Health above 0, rechecking
 * on every OnHealthChanged event.
 */
using UnityEngine;

public class HideOnDie : MonoBehaviour
{
    AI_Agent aiAgent;

    private void Start()
    {
        aiAgent = aiAgent == null ? GetComponentInParent<AI_Agent>() : aiAgent;
        aiAgent.OnHealthChanged += CheckHealth;
    }

    void CheckHealth()
    {
        gameObject.SetActive(aiAgent.Health>0);
    }
}
