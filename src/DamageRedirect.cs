/*
 * Forwards every TakeDamage and Explosion message it receives to Receiver, which does not have to
 * handle them.
 */
using UnityEngine;

public class DamageRedirect : MonoBehaviour
{
    public GameObject Receiver;

    void TakeDamage(int value)
    {
        Receiver.SendMessage("TakeDamage", value, SendMessageOptions.DontRequireReceiver);
    }

    void Explosion(Vector3 position)
    {
        Receiver.SendMessage("Explosion", position, SendMessageOptions.DontRequireReceiver);
    }
}
