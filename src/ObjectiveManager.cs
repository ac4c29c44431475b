/*
 * Drives level objectives once gameplay loading finishes. It reads the level's goal data, places a
 * marker on one of the start points (sorted by name), and waits for the player to come within
 * three units of it. Reaching the target records the current kill count and time as baselines.
 * After that, CheckGoals runs on every StatisticsManager update and compares progress with the
 * kill or time goal. In endless survival each completed goal generates a new random goal and wave;
 * in other modes completion broadcasts LevelComplete to the player, while story mode skips goal
 * setup and advances ScriptEditor whenever a target set through SetGoToTarget is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BData = ByteDataParser.BData;
using _GameType = ByteDataParser.BData._GameType;

public class ObjectiveManager : MonoBehaviour {
    const BData._GameType gStory = BData._GameType.Story,
                            gEndless = BData._GameType.SurvivalEndless,
                            gTimeGoal = BData._GameType.SurvivialByTime,
                            gKillsGoal = BData._GameType.FragGoal;
    /// <summary>
    /// CheckTarget compares this squared (9) against the squared player-to-target distance, so the
    /// target counts as reached inside 3 units.
    /// </summary>
    private const float Treshold = 3f; //Zone radius
    /// <summary>
    /// Static, so every instance shares it. Null means no target is pending, which UpdateUI and
    /// ShowMessage use to switch from the go-to-target phase to the goal phase.
    /// </summary>
    public static Transform Target;    //Point to achive

    /// <summary>
    /// Prefix for this class's log messages.
    /// </summary>
    const string d = "ObjectiveManager ";

    //Message box/briefing window
    [Header("Message UI")]
    public GameObject Briefing;
    public Text Title;
    public Text Description,Distance;
    //Time/kills goals
    [Header("Goals UI")]
    public GameObject TimeIcon;
    public Text TimeText;
    public GameObject KillIcon;
    public Text KillText;
    [Header("Collectables")]
    public GameObject CollectablesRoot;

    [Header("Trager Sign")]
    public GameObject TriggerSign;

    /// <summary>
    /// Filled once in Start and sorted by name; bData.SpawnPoint indexes into it.
    /// </summary>
    private List<Transform> StartPoints = new List<Transform>();

    private Transform PlayerTransform;

    /// <summary>
    /// hasKillsGoal and hasTimeGoal are both set from equality with GameType, so at most one is
    /// true. The Start values are the kill count and time captured in TargetReach, and progress is
    /// measured from them.
    /// </summary>
    private bool hasKillsGoal;
    private int KillsGoal;
    private int StartKillsGoal;
    private bool hasTimeGoal;
    /// <summary>
    /// TimeGoal is multiplied by 60 wherever it is compared or shown, which gives the seconds in
    /// the Survive message.
    /// </summary>
    private int TimeGoal;
    private int StartTimeGoal;
    public bool isEndless;
    /// <summary>
    /// Set in TargetReach; until then CheckGoals ignores statistics updates.
    /// </summary>
    private bool TargetReached;
    /// <summary>
    /// True when the pointer mesh is hidden; UpdateDistance then hides the distance label as well.
    /// </summary>
    private bool hiddenTarget = false;
    private GameObject JoystickMove;
    private Agent_Human player;

    BData bData;
    BData._GameType GameType;
    /// <summary>
    /// Incremented once per generated endless goal. It feeds the wave message, the enemy cap and
    /// the goal size.
    /// </summary>
    int WaveCounter;

    IEnumerator Start()
    {
        // Checks once per frame until loading is done, because the player, joystick and points are
        // looked up by tag only afterwards.
        while (!SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded)
        {
            yield return null;
        }

        PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        player = PlayerTransform.gameObject.GetComponentInChildren<Agent_Human>();
        JoystickMove = GameObject.FindGameObjectWithTag("JoystickMove");

        

        // Both handlers run on every statistics update; OnDestroy removes them.
        Singleton<StatisticsManager>.GetInstance().OnDataUpdated += CheckGoals;
        Singleton<StatisticsManager>.GetInstance().OnDataUpdated += UpdateUI;

        List<GameObject> Points = new List<GameObject>();
        Points.AddRange(GameObject.FindGameObjectsWithTag("StartPoint"));
        // Falls back to SpawnPoint-tagged objects. If both searches are empty, StartPoints stays
        // empty and UpdateGoal never places a target.
        if (Points.Count == 0)
        {
            Debug.LogWarning(d+"No StartPoints in Level! Try to use Spawn points");
            Points.AddRange(GameObject.FindGameObjectsWithTag("SpawnPoint"));           
        }
        if (Points.Count == 0)
        {
            Debug.LogWarning(d+"No SpawnPoints in Level!");
        }
        // The name sort gives bData.SpawnPoint a fixed order. string.CompareTo compares text, so
        // for example Point10 sorts before Point2.
        Points.Sort(delegate (GameObject s1, GameObject s2) {
           return s1.name.CompareTo(s2.name);
        });
        foreach (var go in Points)
        {
            StartPoints.Add(go.transform);
            Debug.Log(go.name);
        }
               
        // Parsed once here. In endless mode UpdateGoal replaces bData with a generated goal.
        bData = ByteDataParser.ParseByteData(PlayerDataManager.ByteData);
        GameType = bData.GameType;
        isEndless = GameType == _GameType.SurvivalEndless;
        // Only time-goal and kill-goal levels show the briefing, which pauses time; story and
        // endless modes do not.
        if (!isEndless && (GameType != _GameType.Story)) {
            Debug.Log(d+"Need show briefing");
            ShowBriefing();
        }
        Debug.Log(d+"Need Update Goal");
        UpdateGoal();
    }
    void OnDestroy()
    {
        // Skips unsubscribing when StatisticsManager has no instance.
        if (Singleton<StatisticsManager>.GetInstance() != null)
        {
            Singleton<StatisticsManager>.GetInstance().OnDataUpdated -= CheckGoals;
            Singleton<StatisticsManager>.GetInstance().OnDataUpdated -= UpdateUI;
        }
    }
        
    void ShowBriefing()
    {
        // A timeScale of 0 stops scaled time while the briefing window is open.
        Time.timeScale = 0;
        // The level's Name serves as the title text, the localization term and the start of the
        // resource name for the briefing.
        string name = Singleton<Levels_Manager>.GetInstance().Levels[PlayerDataManager.CurrentLevel].Name;

        Title.text = name;
        Title.GetComponent<I2.Loc.Localize>().SetTerm(name);

        // Loads the TextAsset named "<level name> <language code>" from Resources, falling back to
        // "<level name> en" when the first is missing.
        TextAsset briefing = Resources.Load(name + " " + I2.Loc.LocalizationManager.CurrentLanguageCode) as TextAsset;
        briefing = briefing ?? Resources.Load(name + " en") as TextAsset;
        Description.text = briefing.text;
        Briefing.SetActive(true);
    }

    /// <summary>
    /// The three variants differ only in pointer visibility and in whether the marker follows the
    /// target's parent: visible and fixed, hidden and fixed, visible and moving.
    /// </summary>
    public void SetGoToTarget(string TargetName) { SetTarget(TargetName, true, false); }
    public void SetGoToTargetHidden(string TargetName) { SetTarget(TargetName, false, false); }
    public void SetGoToTargetMoving(string TargetName) { SetTarget(TargetName, true, true); }

    void SetTarget(string TargetName, bool showpointer, bool isMoving)
    {
        // GameObject.Find returns null for an unknown or inactive name, so TargetName must match
        // an active object.
        Target = GameObject.Find(TargetName).transform;
        SetTarget(Target, showpointer, isMoving);
    }
    void SetTarget(Transform target, bool showpointer, bool isMoving)
    {
        Target = target;
        TriggerSign.transform.position = Target.transform.position;
        // With isMoving, the marker is parented to the target's parent and moves with it;
        // otherwise it stays unparented at the spot.
        TriggerSign.transform.parent = isMoving ? Target.transform.parent : null;
        TriggerSign.SetActive(true);
        TriggerSign.GetComponentInChildren<MeshRenderer>().enabled = showpointer;
        hiddenTarget = !showpointer;
        // Clearing TargetReached makes CheckGoals wait again until the new target is reached.
        TargetReached = false;
    }

    void UpdateGoal()
    {
        // Story mode stops here: its targets come from SetGoToTarget calls and its progress from
        // ScriptEditor.
        if (GameType == _GameType.Story) {
            Debug.Log(d+"Story mode");
            return;
        }

        

        if (isEndless)
        {
            Debug.Log(d+"Generate new goal");
            // Spawning stops before the new wave's cap and goal are set. ShowMessage restarts it
            // with the new cap.
            Singleton<RespawnManager>.GetInstance().StopSpawn();
            Singleton<RespawnManager>.GetInstance().Arenamode = true;
            int code;
            bData = GenerateGoal(out code);
            WaveCounter++;           
            // The ternary binds as "limited ? 4 : (8 + wave / 5)". With limited skinned meshes the
            // cap is 4; otherwise wave 12 gives 8 + (int)2.4 = 10.
            Singleton<RespawnManager>.GetInstance().MaxActiveEnemies = Singleton<GraphicsOptimizer>.GetInstance().isLimitSkinnedMeshes ? 4 : 8 + (int)(WaveCounter / 5f);
            Debug.Log(d+"Wave " + WaveCounter + " Code " + code + " " + ByteDataParser.Decode(code.ToString()));
        }
        
        // GameType is read again because a generated goal may be of a different type than the
        // level's stored one.
        GameType = bData.GameType;
        hasKillsGoal = GameType == _GameType.FragGoal;

        if (hasKillsGoal)
        {
            Debug.Log(d + "Has kills goal - "+bData.FragGoal);
            KillsGoal = bData.FragGoal;
        }
        hasTimeGoal = GameType == _GameType.SurvivialByTime;

        if (hasTimeGoal)
        {
            Debug.Log(d+"Has time goal - "+bData.TimeGoal) ;
            TimeGoal = bData.TimeGoal;
        }

        //If has target
        if (StartPoints.Count>0)
        {
            // bData.SpawnPoint must be below StartPoints.Count.
            SetTarget(StartPoints[bData.SpawnPoint], true, false);
        }
       
           
        // Outside endless mode, the player is moved onto the target and the arena is set up once.
        // Endless waves instead make the player walk to each new target.
        if (!isEndless) {
            if (JoystickMove.activeSelf) { JoystickMove.SetActive(false); }

            PlayerTransform.position = Target.position + Vector3.up;
            // A ray starting one unit above the target and reaching 10 units down finds the ground
            // beneath it.
            Ray r = new Ray(Target.position + Vector3.up, Vector3.down * 10);
            RaycastHit hit;
            Physics.Raycast(r, out hit, 10);

            CharacterController Controller = PlayerTransform.gameObject.GetComponent<CharacterController>();
            // Places the CharacterController so its capsule bottom rests on the hit point. With
            // center (0,1,0) and height 2, position.y = hit − 1 + 1 + ε, and the bottom at
            // position.y + 1 − 1 = hit + ε.
            Vector3 ThisPoint = hit.point - Controller.center + new Vector3(0, Controller.height / 2 + Mathf.Epsilon, 0);
            PlayerTransform.position = ThisPoint;          

            PlayerTransform.rotation = Target.rotation;

            foreach (var slot in player.WeaponSlots)
            {
                slot.SlotWeapon.CollectableClipID = Weapon.AmmoType.None;
            }

            // Looks up the Collectables object by name, not through the CollectablesRoot field.
            // GameObject.Find only returns active objects.
            DestroyAllChildren(GameObject.Find("Collectables").transform);            

            Singleton<RespawnManager>.GetInstance().ArenaOn();
        }
        // In endless mode ShowMessage also starts spawning; UpdateUI then hides the counters while
        // the target is pending.
        ShowMessage();  
        
        UpdateUI();
    }
    void UpdateUI() {
        // The goal counters stay hidden until TargetReach clears Target and records the baselines.
        if (Target != null) {
            TimeIcon.SetActive(false);
            TimeText.gameObject.SetActive(false);
            KillIcon.SetActive(false);
            KillText.gameObject.SetActive(false);
            return;
        }

        TimeIcon.SetActive(hasTimeGoal);
        TimeText.gameObject.SetActive(hasTimeGoal);
        // Remaining seconds: with TimeGoal 2 and StartTimeGoal 30, at time 75 it shows 120 − 45 =
        // 75.
        TimeText.text = (TimeGoal * 60 - (Singleton<StatisticsManager>.GetInstance().time - StartTimeGoal)).ToString();

        KillIcon.SetActive(hasKillsGoal);
        KillText.gameObject.SetActive(hasKillsGoal);
        // Remaining kills: with KillsGoal 10 and StartKillsGoal 4, at 7 kills it shows 10 − 3 = 7.
        KillText.text = (KillsGoal - (Singleton<StatisticsManager>.GetInstance().Kills - StartKillsGoal)).ToString();
    }

    void ShowMessage()
    {
        if (GameType == _GameType.Story)
        {
            return;
        }

        // A pending target gets a message only in endless mode, where spawning starts with the
        // current cap and 10 as the second argument. After the target is reached, Target is null
        // and the goal text is shown, with the wave number first in endless mode.
        if (Target != null&&isEndless)
        {
            SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Go to target");

            Singleton<RespawnManager>.GetInstance().StartSpawn(Singleton<RespawnManager>.GetInstance().MaxActiveEnemies, 10);
            return;
        }
        

        if (Target==null &&hasTimeGoal)
        {
            if (isEndless)
            {
                SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Wave " + WaveCounter);
            }
            SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Survive " + (TimeGoal * 60).ToString() + " seconds");
            return;
        }
        if (Target == null && hasKillsGoal)
        {
            if (isEndless)
            {
                SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Wave " + WaveCounter);
            }
            SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Kill " + KillsGoal + " zombies");
            return;
        }
    }

    void CheckGoals()
    {
        // Updates before the target is reached are ignored, because the baselines are recorded
        // only in TargetReach.
        if (!TargetReached)
        {
            return;
        }

        //Wait for goal
        if (hasKillsGoal && Singleton<StatisticsManager>.GetInstance().Kills >= StartKillsGoal + KillsGoal)
        {
            GoalComplete();
        }
        // With TimeGoal 2 and StartTimeGoal 30, the goal completes once time reaches 150.
        if (hasTimeGoal && Singleton<StatisticsManager>.GetInstance().time >= StartTimeGoal + TimeGoal * 60)
        {
            GoalComplete();
        }
    }

    public void GoalComplete()
    {
        SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Goal Complete");
        Singleton<RespawnManager>.GetInstance().StopSpawn();
        // Endless mode goes straight into the next wave. Otherwise the player hierarchy receives
        // LevelComplete, and calling OnDestroy directly unsubscribes CheckGoals and UpdateUI.
        if (isEndless)
        {
            UpdateGoal();
        }
        else
        {
            PlayerTransform.gameObject.BroadcastMessage("LevelComplete",SendMessageOptions.DontRequireReceiver);
            OnDestroy();
        }
    }

    void TargetReach()
    {
        TriggerSign.SetActive(false);
        // Baselines taken at this moment make kill and time goals count only progress made after
        // reaching the target.
        StartTimeGoal = Singleton<StatisticsManager>.GetInstance().time;
        StartKillsGoal = Singleton<StatisticsManager>.GetInstance().Kills;

        // With Target null, CheckTarget stops measuring, UpdateUI shows the counters and
        // ShowMessage shows the goal text.
        Target = null;
        TargetReached = true;

        if (GameType == _GameType.Story)
        {            
            // In story mode a reached target hands control to ScriptEditor's next step, and no
            // spawning or message follows.
            SingletonTemporary<ScriptEditor>.GetInstance().NextStep();
            return;
        }

        Singleton<RespawnManager>.GetInstance().StopSpawn();
        
        ShowMessage();
        
        // Spawning restarts with the current cap and 1 as the second argument, where the
        // go-to-target phase passes 10.
        Singleton<RespawnManager>.GetInstance().StartSpawn(Singleton<RespawnManager>.GetInstance().MaxActiveEnemies,1);
    }

    BData GenerateGoal(out int code)
    {
        // Integer division raises the limit every 4 waves: WaveCounter 0 gives 100, 4 gives 200,
        // and 32 or more stays at 900. UpdateGoal increments WaveCounter only after this call.
        int goalLimit = 100 * Mathf.Clamp((WaveCounter * 25 + 100) / 100, 1, 9);

        // With wave 0 and 5 start points the value is 2000 + 100 + 40 = 2140. At most 10 points
        // count, and zero points contribute −10.
        int goal =  2000+goalLimit + (Mathf.Clamp(StartPoints.Count, 0, 10) - 1) * 10;
        code = ByteDataParser.CreateRandomLevel(goal);
        // The generated code is parsed the same way as stored level data.
        return ByteDataParser.ParseByteData(code);
    }

    void Update() {
        // CheckTarget can clear Target through TargetReach, so the following UpdateDistance hides
        // the label in the same frame.
        CheckTarget();
        UpdateDistance();
    }

    void CheckTarget() {
        float distance;
        if (Target != null)
        {
            distance = Vector3.Distance(PlayerTransform.position, Target.position);
            // The label truncates to whole meters, so 4.8 shows "4 m".
            Distance.text = ((int)distance)+" m";
            if (Vector3.SqrMagnitude(PlayerTransform.position - Target.position) < Treshold*Treshold)
            {
                TargetReach();
            }
        }
    }

    private void UpdateDistance() {
        Distance.gameObject.SetActive(Target != null&& !hiddenTarget);
        Distance.gameObject.transform.parent.gameObject.SetActive(Target != null && !hiddenTarget);
    }

    void DestroyAllChildren(Transform root)
    {
        // Works depth-first: a child's descendants are passed to Destroy before the child itself.
        // Destroy takes effect at the end of the frame, so the transforms being iterated stay
        // valid during the loop.
        foreach (Transform child in root)
        {
            if (child.childCount>0)
            {
                DestroyAllChildren(child);
            }
            
            Destroy(child.gameObject);
        }        
    }
}
