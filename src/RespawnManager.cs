/*
 * Keeps a pool of inactive enemy instances and activates them at tagged spawn points around the
 * player. Init finds the spawn points and the player; on its first successful run it also loads
 * enemy prefabs from the Male and Female resource folders and fills EnemiesPool with scaled
 * copies. StartSpawn runs the Spawn coroutine. On each tick it picks a point 30 to 60 units away,
 * raycasts from the player toward it and activates a matching pooled enemy. The point then goes
 * into a timed cooldown list. Activating an enemy removes it from EnemiesPool, so TotalPoolSize
 * minus the pool count is the number of enemies out in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RespawnManager : Singleton<RespawnManager> 
{
    const string d = "RespawnManager ";
    
    public bool Arenamode;
    /// <summary>
    /// Multiplies each copy's prefab scale, with a random offset of up to ±RandomScale.
    /// </summary>
    [Range(50,150)]
    public float BaseScale = 1.1f;
    public float RandomScale = 0.05f;

    [Header("Pool")]
    public List<Enemy> Enemies = new List<Enemy>();
    /// <summary>
    /// Copies per prefab loaded from folders: 2 on low-memory devices, 5 otherwise. This field and
    /// MaxActiveEnemies read GraphicsOptimizer when this component is constructed, so they reflect
    /// its probe only if its Start has already run.
    /// </summary>
    int DefaultPoolSize = Singleton<GraphicsOptimizer>.GetInstance().hasLowMemory ? 2 : 5;
    /// <summary>
    /// Counts every instance created, whether pooled or out, and is never decreased, so it serves
    /// as the reference total for the active count.
    /// </summary>
    int TotalPoolSize;
    [HideInInspector]
    public List<GameObject> EnemiesPool = new List<GameObject>();
    public bool InitSucsess;
    /// <summary>
    /// Cap on enemies out at once for the parameterless StartSpawn.
    /// </summary>
    public int MaxActiveEnemies = Singleton<GraphicsOptimizer>.GetInstance().isLimitSkinnedMeshes ? 8 : 15;
    [Range(1,10)]
    public float CheckDelay = 3;

    GameObject[] SpawnPoints;
    Transform Player;
    /// <summary>
    /// Spawn distance band. It is compared in squared form, so the squared distance must fall
    /// strictly between 900 and 3600.
    /// </summary>
    float MinRange = 30, MaxRange = 60;
    RaycastHit hit1, hit2, hit3;
    /// <summary>
    /// Cooldown list of spawn point indexes. Points are added after both successful and blocked
    /// attempts, and entries expire in arrival order through Remove.
    /// </summary>
    List<int> RecentlyFailed = new List<int>();
    /// <summary>
    /// Spawn point indexes 0 to n-1, reshuffled whenever a point is chosen while cooldowns are
    /// active.
    /// </summary>
    List<int> PseudoRandom = new List<int>();
    /// <summary>
    /// State shared by one spawn attempt: PickSpawnPoint sets index, GetVectors fills origin and
    /// the three directions, and CheckPoint and SpawnNow read them.
    /// </summary>
    int index;
    float Distance;
    Vector3 origin;
    Vector3 direction1;
    Vector3 direction2;
    Vector3 direction3;
    /// <summary>
    /// Guards StartSpawn so only one Spawn coroutine runs at a time; StopSpawn clears it.
    /// </summary>
    public bool isSpawn;
    public List<GameObject> AITargets = new List<GameObject>();
    public List<GameObject> AIEnemies = new List<GameObject>();
    
    [System.Serializable]
    public class Enemy
    {
        public string Name;
        public GameObject EnemyObject;
        public int Count;
        
        public Enemy(string name, GameObject go, int count)
        {
            Name = name;
            EnemyObject = go;
            Count = count;
        }
    }
    
    /// <summary>
    /// Re-finds the tagged spawn points and the player, then rebuilds the index list and clears the
    /// cooldowns. An object tagged Player must exist when this runs.
    /// </summary>
    void Reset ()
    {
        if(SpawnPoints!=null)
        {
            Debug.Log(d+"Refill SpawnPoints");
        }
        SpawnPoints = GameObject.FindGameObjectsWithTag ("SpawnPoint");
        Player = GameObject.FindGameObjectWithTag("Player").transform;
        
        PseudoRandom.Clear();
        RecentlyFailed.Clear();
        for(int i=0; i<SpawnPoints.Length; i++)
        {
            PseudoRandom.Add(i);
        }
        
        Utils.Shuffle(ref PseudoRandom);
    }
    
    public void Init ()
    {
        // Runs on every call, even after the pool exists, so a new scene's points and player are
        // picked up while the pool is built only once.
        Reset ();
        
        if (InitSucsess) 
        {
            Debug.Log (d+"Already inited");
            return;
        }
        
        LoadZombiesPrefabFromFolder ("Male");
        LoadZombiesPrefabFromFolder ("Female");
        
        List<string> EnemiesNames = new List<string> ();
        
        foreach (Enemy e in Enemies) 
        {
            for (int i = 0; i < e.Count; i++) 
            {
                GameObject go = Instantiate(e.EnemyObject);
                // For example, BaseScale 1.1 with RandomScale 0.05 gives a factor between 1.05 and
                // 1.15 of the prefab scale.
                go.transform.localScale = go.transform.localScale * (BaseScale + Random.Range(-RandomScale, RandomScale));
                go.transform.SetParent(this.gameObject.transform);
                // The ragdoll is destroyed while the object is active, and the copy is then left
                // inactive in the pool.
                if(go.GetComponent<Ragdoll>()!=null)
                {
                    go.SetActive(true);
                    go.GetComponent<Ragdoll>().DestroyRagdoll();
                    go.SetActive(false);
                }
                EnemiesPool.Add(go);
                // TotalPoolSize grows only here, so the active-count arithmetic depends on every
                // instance coming from this loop.
                TotalPoolSize++;
                EnemiesNames.Add(go.name);
            }
        }
        Utils.RemoveDuplicates<string>(ref EnemiesNames);
        string namesText = string.Empty;
        foreach(string enemyName in EnemiesNames)
        {
            namesText+=enemyName+"\n";
        }
        Debug.Log(d+"Loaded enemies:\n"+namesText);
        Utils.Shuffle<GameObject>(ref EnemiesPool);
        Debug.Log(d+"Initialization done");

        InitSucsess = true;
    }
    
    /// <summary>
    /// Every object in the folder becomes an Enemy entry with DefaultPoolSize copies.
    /// </summary>
    void LoadZombiesPrefabFromFolder(string folder)
    {
        Object[] tempObj = Resources.LoadAll(folder);
        Debug.Log (d+"Loaded "+tempObj.Length+" "+folder);
        foreach(Object obj in tempObj)
        {
            GameObject go = obj as GameObject;
            Enemies.Add(new Enemy(go.name,go,DefaultPoolSize));
        }
    }
    
    /// <summary>
    /// Does nothing while a Spawn coroutine is already running, which is why the Arena methods call
    /// StopSpawn first.
    /// </summary>
    public void StartSpawn(int MaxZombies, float SpawnDelay)
    {
        if (!isSpawn) 
        {
            isSpawn = true;
            StartCoroutine (Spawn (MaxZombies, SpawnDelay));
        }
    }
    
    public void StartSpawn()
    {
        StartSpawn(MaxActiveEnemies,CheckDelay);
    }
    
    public void StopSpawn()
    {
        StopAllCoroutines ();
        isSpawn = false;
    }
    
    public int CurrentActive;
    
    /// <summary>
    /// For example, with 70 instances and max 15: at 56 pooled, 14 are out and 56 &gt; 55 allows a
    /// spawn; at 55 pooled, the cap is reached. A blocked point is cooled down for three times the
    /// delay.
    /// </summary>
    IEnumerator Spawn (int max, float delay)
    {
        while (true) 
        {
            CurrentActive = TotalPoolSize - EnemiesPool.Count;
            if (EnemiesPool.Count > TotalPoolSize - max && PickSpawnPoint ())
            {
                GetVectors ();
                if (CheckPoint ())
                {
                    SpawnNow ();
                    // A successful spawn also puts the point on cooldown. With delay 3 it clears
                    // after about 8 seconds, and a blocked point after about 14.
                    Add(index,delay);
                }
                else
                {
                    Add(index,delay*3);
                }
            }
            yield return new WaitForSeconds (delay);
        }
    }
    
    /// <summary>
    /// True only when all three rays hit a collider on the way: one runs from one unit above the
    /// player to the point, and two run to spots two units either side of it.
    /// </summary>
    bool CheckPoint()
    {
        if (Raycast (origin, direction1, out hit1)
            && Raycast (origin, direction2, out hit2)
            && Raycast (origin, direction3, out hit3)) 
        {
            return true;
        } 
        else 
        {
            return false;
        }
    }
    
    /// <summary>
    /// With no cooldowns, any point is picked at random without a distance check. Otherwise it
    /// gives up when the cooldown list is as long as the point list. Failing that, it takes the
    /// first shuffled point that is not cooling down and lies between 30 and 60 units away.
    /// </summary>
    bool PickSpawnPoint()
    {
        if (RecentlyFailed.Count > 0) 
        {
            if (RecentlyFailed.Count == SpawnPoints.Length) 
            {
                return false;
            }
            Utils.Shuffle (ref PseudoRandom);
            for (int i = 0; i < PseudoRandom.Count; i++) 
            {
                index = PseudoRandom [i];
                if(Player==null || SpawnPoints == null)
                {
                    return false;
                }
                Distance = Vector3.SqrMagnitude(Player.position-SpawnPoints[index].transform.position);
                if (!RecentlyFailed.Contains (index)
                    && Distance > MinRange*MinRange
                    && Distance < MaxRange*MaxRange) 
                {
                    return true;
                }
            }
            return false;
        } 
        else 
        {
            // Initial find
            if(SpawnPoints==null)
            {
                // Init sets SpawnPoints when it is still unset.
                Init();
            }
            index = Random.Range(0,SpawnPoints.Length);
            return true;
        }
    }
    
    void GetVectors()
    {
        if(Player == null)
        {
            Init();
        }
        // Offsets use the player's up and right axes. The origin is one unit above the player, and
        // the targets are one unit above the point, centred and two units to each side.
        origin = Player.position + Player.up;
        direction1 = SpawnPoints [index].transform.position + Player.up;
        direction2 = SpawnPoints [index].transform.position + Player.up + Player.right * 2;
        direction3 = SpawnPoints [index].transform.position + Player.up - Player.right * 2;
    }
    
    void SpawnNow()
    {
        // Keeps only pooled enemies whose name contains a category the point allows. It spawns one
        // if any match and the point's spawned count is below its spawnlimit, and counts that
        // spawn against the limit.
        if (EnemiesPool.Count == 0) 
        {
            return;
        }
        SpawnPont PointData =  SpawnPoints [index].GetComponent<SpawnPont>();
        List<GameObject> tempPool = EnemiesPool.FindAll (delegate (GameObject query) 
        {
            if(PointData.SpawnCivillian && query.gameObject.name.Contains("Civillian"))
            {
                return true;
            }
            if(PointData.SpawnDoctor && query.gameObject.name.Contains("Doctor"))
            {
                return true;
            }
            if(PointData.SpawnHomeless && query.gameObject.name.Contains("Homeless"))
            {
                return true;
            }
            if(PointData.SpawnMilitary && query.gameObject.name.Contains("Military"))
            {
                return true;
            }
            if(PointData.SpawnOffice && query.gameObject.name.Contains("Office"))
            {
                return true;
            }
            if(PointData.SpawnPolice && query.gameObject.name.Contains("Police"))
            {
                return true;
            }
            if(PointData.SpawnWorker && query.gameObject.name.Contains("Worker"))
            {
                return true;
            }
            return false;
        });

        if(tempPool.Count>0 && PointData.spawned<PointData.spawnlimit)
        {
            PointData.spawned++;
            SpawnAtPoint (SpawnPoints [index].transform.position, tempPool [Utils.RandomRange (0, tempPool.Count - 1)]);
        }
    }
    
    /// <summary>
    /// Spawns a random pooled enemy of any type at the named object's position, ignoring the
    /// point's category flags and limit.
    /// </summary>
    public void SpawnAtPoint(string ObjectName)
    {
        SpawnAtPoint (GameObject.Find(ObjectName).transform.position, EnemiesPool.Count > 0 ? EnemiesPool[Utils.RandomRange(0,EnemiesPool.Count-1)] : null);
    }
    
    /// <summary>
    /// Uses the same category filter as SpawnNow, but for a named point and without the spawnlimit
    /// check or the spawned counter.
    /// </summary>
    public void SpawnAtPointAllowed(string ObjectName)
    {
        SpawnPont PointData =  GameObject.Find(ObjectName).GetComponent<SpawnPont>();

        List<GameObject> tempPool = EnemiesPool.FindAll (delegate (GameObject query) 
        {
            if(PointData.SpawnCivillian && query.gameObject.name.Contains("Civillian"))
            {
                return true;
            }
            if(PointData.SpawnDoctor && query.gameObject.name.Contains("Doctor"))
            {
                return true;
            }
            if(PointData.SpawnHomeless && query.gameObject.name.Contains("Homeless"))
            {
                return true;
            }
            if(PointData.SpawnMilitary && query.gameObject.name.Contains("Military"))
            {
                return true;
            }
            if(PointData.SpawnOffice && query.gameObject.name.Contains("Office"))
            {
                return true;
            }
            if(PointData.SpawnPolice && query.gameObject.name.Contains("Police"))
            {
                return true;
            }
            if(PointData.SpawnWorker && query.gameObject.name.Contains("Worker"))
            {
                return true;
            }
            return false;
        });

        if(tempPool.Count>0)
        {
            GameObject point = GameObject.Find(ObjectName);
            if(point!=null)
            {
                 SpawnAtPoint (point.transform.position, tempPool [Utils.RandomRange (0, tempPool.Count - 1)]);
            }
            else
            {
                Debug.Log (d+"Unable to find "+ObjectName);
            }
        }
    }
    
    /// <summary>
    /// Spawns the first pooled enemy whose name contains Doctor. If none is left, SpawnAtPoint
    /// receives null and only logs. The typed methods below work the same way for their own
    /// categories.
    /// </summary>
    public void SpawnDoctorAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Doctor");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnWorkerAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Worker");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnHomelessAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Homeless");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnOfficeAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Office");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnMilitaryAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Military");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnCivillianAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Civillian");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    public void SpawnPoliceAtPoint(string ObjectName)
    {
        GameObject point = GameObject.Find(ObjectName);
        if(point!=null)
        {
            SpawnAtPoint (point.transform.position, EnemiesPool.Find(delegate (GameObject query) 
                        {return query.gameObject.name.Contains("Police");}));
        }
        else
        {
            Debug.Log (d+"Unable to find "+ObjectName);
        }
    }
    
    /// <summary>
    /// Removing the zombie from EnemiesPool is what counts it as active for the Spawn cap. It is
    /// turned to face the player before being activated.
    /// </summary>
    void SpawnAtPoint (Vector3 position, GameObject zombie)
    {
        if (zombie == null) 
        {
            Debug.Log(d+"No object to spawn");
            return;
        }
        
        // Each enemy takes the arena flag that is in force when it spawns.
        zombie.GetComponent<AI_Agent_Enemy>().ArenaMode = Arenamode;
        zombie.transform.position = position;
        zombie.transform.LookAt (Player.position);
        zombie.SetActive (true);
        EnemiesPool.Remove (zombie);
    }

    /// <summary>
    /// Calls Arena on every active agent, then restarts spawning with a 0.5 second check delay.
    /// </summary>
    public void ArenaOn()
    {
        Debug.Log(d+"Arena On");
        AI_Agent_Enemy[] _AI = FindObjectsOfType<AI_Agent_Enemy>();
        for(int i=0;i< _AI.Length;i++)
        {
            _AI[i].Arena();
        }
        Arenamode = true;
        StopSpawn();
        CheckDelay = 0.5f;
        StartSpawn();
    }

    /// <summary>
    /// Restores the 3 second check delay and restarts spawning; enemies already out are not touched
    /// here.
    /// </summary>
    public void ArenaOff()
    {
        Debug.Log(d+"Arena Off");
        Arenamode = false;
        StopSpawn();
        CheckDelay = 3;
        StartSpawn();
    }
    
    /// <summary>
    /// FindObjectsOfType returns only active agents, so only enemies currently out are sent back.
    /// Spawning then stops and both AI lists are emptied.
    /// </summary>
    public void PutAllBack()
    {
        Debug.Log (d+"All enemies back to pool");
        AI_Agent_Enemy[] _AI = FindObjectsOfType<AI_Agent_Enemy>();
        for(int i=0;i< _AI.Length;i++)
        {
            _AI[i].PutBackToPool();
        }
        StopSpawn();
        AITargets.Clear();
        AIEnemies.Clear();
    }
    
    /// <summary>
    /// Each entry schedules a Remove after the cooldown plus 5 seconds.
    /// </summary>
    void Add(int _index,float cooldown)
    {
        RecentlyFailed.Add (_index);
        Invoke ("Remove", cooldown + 5);
    }
    
    /// <summary>
    /// Removes the oldest entry, which is not necessarily the one whose timer fired, because
    /// blocked and successful points use different timers.
    /// </summary>
    void Remove()
    {
        if (RecentlyFailed.Count > 0) 
        {
            RecentlyFailed.RemoveAt (0);
        }
    }
    
    /// <summary>
    /// Casts from the source toward the target, limited to their distance, so only colliders
    /// between the two points count.
    /// </summary>
    bool Raycast (Vector3 source, Vector3 target, out RaycastHit hit)
    {
        if (Physics.Raycast (source, target - source, out hit, Vector3.Distance (source, target))) 
        {
            return hit.collider != null;
        } 
        else 
        {
            return false;
        }
    }
}
