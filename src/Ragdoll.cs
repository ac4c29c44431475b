/*
 * Switches a character between animation and physics by toggling isKinematic on every child
 * Rigidbody through the isRagdoll property. Going limp zeroes the bodies' velocities one frame
 * later and sets them kinematic again after SleepTimer seconds. ToRagdollExplode also turns off
 * the Animator and NavMeshAgent. DestroyRagdoll strips joints and most bodies when RemoveRagdoll
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ragdoll : MonoBehaviour {
    private Animator Animator;
    AI_Agent aiAgent;
    NavMeshAgent agent;
    List<Rigidbody>Bodies = new List<Rigidbody>();

    public bool RemoveRagdoll = true;
    List<CharacterJoint> Joints = new List<CharacterJoint>();
    List<AutoLinkJoint> Linkers = new List<AutoLinkJoint>();

    public float SleepTimer = 5.0f;

    /// <summary>
    /// Starts true, so the assignment of false in the first OnEnable is a real change and makes
    /// every body kinematic.
    /// </summary>
    private bool State = true;
    public bool isRagdoll
    {
        get { return State; }
        set
        {
            // Acts only on a change; assigning the current value again starts no coroutines.
            if (value != State)
            {
                if (value)
                {                    
                    foreach (Rigidbody r in Bodies)
                    {
                        r.isKinematic = false;
                    }
                    StartCoroutine(RagdollFix());
                    StartCoroutine(sTimer());
                }
                if (!value)
                {                    
                    foreach (Rigidbody r in Bodies)
                    {
                        r.isKinematic = true;
                    }                    
                }
                State = value;
            }
        }
    }
	
    void Awake()
    {
        Animator = Animator?? GetComponent<Animator>();
        aiAgent = aiAgent ?? GetComponent<AI_Agent>();
        agent = agent ?? GetComponent<NavMeshAgent>();

        Bodies.Clear();
        // Bodies are cached once here; DestroyRagdoll collects them again.
        Bodies.AddRange(GetComponentsInChildren<Rigidbody>());
        Joints.AddRange(GetComponentsInChildren<CharacterJoint>());
        Linkers.AddRange(GetComponentsInChildren<AutoLinkJoint>());       
    }
    void OnEnable()
    {
        // Each enable restores animation and kinematic bodies.
        Animator.enabled = true;
        isRagdoll = false;
    }

    IEnumerator sTimer()
    {
        yield return new WaitForSeconds(SleepTimer);
        // After SleepTimer seconds (5 by default) the bodies turn kinematic where they settled;
        // the Animator is not re-enabled here.
        isRagdoll = false;
    }

    public void ToRagdoll() { }

    public void ToRagdollExplode()
    {
        Animator.enabled = false;
        agent.enabled = false;        
        isRagdoll = true;
    }
    IEnumerator RagdollFix()
    {
        // Waits one frame after the bodies turn non-kinematic, then clears any velocity they
        // picked up.
        yield return null;
        foreach (Rigidbody r in Bodies)
        {
            r.velocity = Vector3.zero;
            r.angularVelocity = Vector3.zero;
        }        
    }

    public void DestroyRagdoll()
    {
        if (RemoveRagdoll)
        {
            // The lists are refilled so that components added or removed since Awake are included.
            Bodies.Clear();
            Joints.Clear();
            Linkers.Clear();
            Bodies.AddRange(GetComponentsInChildren<Rigidbody>());
            Joints.AddRange(GetComponentsInChildren<CharacterJoint>());
            Linkers.AddRange(GetComponentsInChildren<AutoLinkJoint>());

            foreach (AutoLinkJoint l in Linkers)
            {
                Destroy(l);
            }
            foreach (CharacterJoint j in Joints)
            {
                Destroy(j);                
            }
            foreach (Rigidbody r in Bodies)
            {
                // Rigidbodies on objects whose name contains "knee" are kept; every joint and
                // linker is destroyed.
                if (!r.gameObject.name.Contains("knee"))
                {
                    Destroy(r);
                }
            }
            
        }        
    }
    
}
