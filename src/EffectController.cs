/*
 * Plays the particle system on enable and stops and clears it on disable, so the next enable
 * starts without leftover particles. If none is assigned, the one on this object is used.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
    public ParticleSystem particles;

    private void OnEnable()
    {
        particles = particles == null ? GetComponent<ParticleSystem>() : particles;
        particles.Play();
    }

    private void OnDisable()
    {
        particles.Stop();
        particles.Clear();
    }
}
