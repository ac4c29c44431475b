/*
 * Hides Arrow while ObjectiveManager.Target is null. Otherwise it shows Arrow and eases this
 * object's rotation toward the target.
 */
using UnityEngine;

public class Navigator : MonoBehaviour
{
    public GameObject Arrow;
    [Range(1, 10)] public float speed;

    void Update()
    {
        if (ObjectiveManager.Target == null)
        {
            if (Arrow.activeSelf)
            {
                Arrow.SetActive(false);
            }
        }
        else
        {
            if (!Arrow.activeSelf)
            {
                Arrow.SetActive(true);
            }

            Quaternion targetRotation = Quaternion.LookRotation(ObjectiveManager.Target.position - transform.position);

             // Slerp by speed*deltaTime covers that fraction of the remaining angle each frame;
             // speed 5 at 60 fps turns about 8%.
             transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.deltaTime);
        }
    }
}
