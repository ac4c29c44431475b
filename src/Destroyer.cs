/*
 * Can destroy its object in Awake, and can mark it to survive scene loads; with recursively set,
 * every ancestor up to the root is marked too.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public bool DestroyOnAwake=true;
    public bool DoNotDestroyOnLoad;
    public bool recursively;

    void Awake()
    {
        if (DestroyOnAwake)
        {
            // Destroy is deferred to the end of the frame, so the DontDestroyOnLoad step below
            // still runs.
            Destroy(gameObject);
        }

        if(DoNotDestroyOnLoad)
        {
            DNDOL(transform);
        }
    }

    void DNDOL(Transform t)
    {
        if (t.parent != null && recursively)
        {
            DNDOL(t.parent);
        }

        DontDestroyOnLoad(t.gameObject);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
