/*
 * Throws the grenade along the main camera's forward with random spin when enabled. It explodes on
 * its first collision or when disabled, depending on ExplosionType. An explosion spawns an effect
 * at Origin and places hole decals on concrete along the six axes within ExplosionRadius. It also
 * sends one Explosion message to each non-trigger object on layers 11 or 16 inside that radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grenade : MonoBehaviour
{
    public _ExplosionType ExplosionType;
    public float Force=300;
    public float TorqueMin=20;
    public float TorqueMax=180;
    public float ExplosionRadius;
    public PhysicMaterial Explosion;
    public PhysicMaterial ExplosionHole;

    Rigidbody rigid;
    List<GameObject> Exploded = new List<GameObject>();
    RaycastHit hit;
    Collider[] Overlap;

    AudioSource Source;
    Vector3 Origin;

    void OnEnable()
    {
        Source = GetComponent<AudioSource>();

        if(rigid==null)
        {
            rigid = GetComponent<Rigidbody>();
        }
        rigid.AddForce(Camera.main.transform.forward * Force);
        // Each axis gets its own random torque between TorqueMin and TorqueMax.
        rigid.AddTorque(Random.Range(TorqueMin, TorqueMax), Random.Range(TorqueMin, TorqueMax), Random.Range(TorqueMin, TorqueMax));
    }

    void OnCollisionEnter(Collision collision)
    {
       if(ExplosionType == _ExplosionType.OnCollide)
        {
            Origin = transform.position;
            ExplodeGrenade();
            // Deactivating triggers OnDisable, which does not explode again because the type is
            // OnCollide.
            gameObject.SetActive(false);
        }

        Source.Stop();
        Source.Play();
    }

    void OnDisable()
    {
        // Origin is stored here because ExplodeGrenade reads it instead of the live position.
        Origin = transform.position;

        if (ExplosionType == _ExplosionType.OnDestroy)
        {
            ExplodeGrenade();
        }
    }

    void ExplodeGrenade()
    {
        Singleton<EffectManager>.GetInstance().InstantiateEffect(Explosion, Origin, Vector3.up);

        DrawDecals(Vector3.up);
        DrawDecals(Vector3.down);
        DrawDecals(Vector3.forward);
        DrawDecals(Vector3.back);
        DrawDecals(Vector3.left);
        DrawDecals(Vector3.right);

        Overlap = Physics.OverlapSphere(Origin, ExplosionRadius);

        Exploded.Clear();

        for (int i=0;i<Overlap.Length;i++)
        {
            if (!Overlap[i].isTrigger)
            {
                if (Overlap[i].gameObject.layer == 11 || Overlap[i].gameObject.layer == 16)
                {
                    // The list makes sure an object with several colliders in range gets only one
                    // message.
                    if (!Exploded.Contains(Overlap[i].gameObject))
                    {
                        Exploded.Add(Overlap[i].gameObject);
                        Overlap[i].gameObject.SendMessage("Explosion", Origin, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        rigid.Sleep();
    }

    void DrawDecals(Vector3 direction)
    {
        if (Physics.Raycast(Origin, direction, out hit, ExplosionRadius))
        {
            if (hit.collider.sharedMaterial != null && hit.collider.sharedMaterial.name == "Concrete")
            {
                // The decal point is pulled 0.01 back along the ray, so it sits just in front of
                // the hit surface.
                Singleton<EffectManager>.GetInstance().InstantiateEffect(ExplosionHole, hit.point - direction*0.01f, hit.normal, null, 10);
            }
        }
    }

    public enum _ExplosionType
    {
        OnDestroy,
        OnCollide
    }
}
