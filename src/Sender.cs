/*
 * Forwards TakeDamage and Hit messages received by this object to Destination with the same value.
 * DontRequireReceiver suppresses the error when Destination has no handler.
 */
using UnityEngine;

public class Sender : MonoBehaviour {
    public GameObject Destination;
    void TakeDamage(int DamageValue)
    {
        Destination.SendMessage("TakeDamage",DamageValue,SendMessageOptions.DontRequireReceiver);
    }
    void Hit(int damage)
    {
        Destination.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
    }
}
