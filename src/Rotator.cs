/*
 * Spins the object each frame by Rotate, in degrees per second, around its local axes.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    public Vector3 Rotate;

    void Update () {
        transform.Rotate(Rotate * Time.deltaTime);
    }
}
