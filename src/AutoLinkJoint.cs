/*
 * Connects this object's CharacterJoint to the nearest Rigidbody found from its parent upward, so
 * the joint does not link to its own body.
 */
using UnityEngine;

public class AutoLinkJoint : MonoBehaviour
{
    CharacterJoint Joint;
    Rigidbody rb;
    void Awake()
    {
        Joint = GetComponent<CharacterJoint>();
        if (Joint != null)
        {
            rb = transform.parent.GetComponentInParent<Rigidbody>();
            Joint.connectedBody = rb;
        }
        else
        {
            Debug.Log(gameObject.name + " unable to find rigidbody in parents");
        }
    }
}
