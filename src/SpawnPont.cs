/*
 * Waits for gameplay loading, then two more frames. If SpawnAtStart is set, it increments spawned
 * and asks RespawnManager to spawn at the point identified by this GameObject's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPont : MonoBehaviour {
    public bool SpawnAtStart;
    [Space(20)]
    public bool SpawnDoctor;
    public bool SpawnWorker, SpawnOffice, SpawnHomeless;
    public bool SpawnMilitary,SpawnCivillian,SpawnPolice;
    public int spawned;
    public int spawnlimit = 2;
    IEnumerator Start()
    {
        while (!SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded)
        {
            yield return null;
        }

        yield return null;
        yield return null;
        if (SpawnAtStart)
        {            
            spawned++;
            // The point is requested by GameObject name, so renaming the object changes the name
            // passed to RespawnManager.
            Singleton<RespawnManager>.GetInstance().SpawnAtPointAllowed(gameObject.name);
        }
    }
}
