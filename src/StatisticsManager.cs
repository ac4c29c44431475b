/*
 * Keeps per-session combat statistics. Each setter raises events and recomputes Score and XP, and
 * a once-per-second Timer coroutine advances time, which also changes Score. XP is the saved
 * PlayerDataManager.XP plus session gains multiplied by PlayerLevel, clamped below the top
 * threshold. PlayerLevel comes from thresholds that double from 1000. Reset zeroes the counters
 * and calls Init again, which reloads the XP baseline and restarts the timer.
 */
using UnityEngine;
using System.Collections;
public class StatisticsManager : Singleton<StatisticsManager> {

	/// <summary>
	/// Builds 22 thresholds: 0, 1000, 2000, 4000 and so on up to 1000 * 2^20.
	/// </summary>
	private const int LevelsCount = 22;
	private const int Level1XP = 1000;
	
	/// <summary>
	/// OnDataUpdated fires from every stat setter except the KillsBy* ones.
	/// </summary>
	public System.Action OnPlayerLevelChanged, OnTimeChanged, OnFrag, OnScoreChanged, OnXPChanged, OnDataUpdated;

	private int _Shots = 0, _Hits = 0, _Kills = 0, _KillsByPistol = 0, _KillsByShotgun = 0, _KillsByRifle = 0, _HeadShots = 0, _LegShots = 0, _ArmShots = 0, _Bites = 0, _Score = 0, _XP = 0, XPcache = 0, _PlayerLevel = 0;
	
	private int _time;
	public int Shots { get { return _Shots; } set { _Shots = value; UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int Hits { get { return _Hits; } set { _Hits = value; UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	/// <summary>
	/// Order is OnFrag, then Score, then XP, then OnDataUpdated.
	/// </summary>
	public int Kills { get { return _Kills; } set { _Kills = value; if (OnFrag != null) OnFrag(); UpdateScore(); UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int KillsByPistol { get { return _KillsByPistol; } set { _KillsByPistol = value; } }
	public int KillsByShotgun { get { return _KillsByShotgun; } set { _KillsByShotgun = value; } }
	public int KillsByRifle { get { return _KillsByRifle; } set { _KillsByRifle = value; } }
	public int HeadShots { get { return _HeadShots; } set { _HeadShots = value; UpdateScore(); UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int LegShots { get { return _LegShots; } set { _LegShots = value; UpdateScore(); UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int ArmShots { get { return _ArmShots; } set { _ArmShots = value; UpdateScore(); UpdateXP(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int Bites { get { return _Bites; } set { _Bites = value; if (OnDataUpdated != null) OnDataUpdated(); } }
	public int Score { get { return _Score; } set { _Score = value; if (OnScoreChanged != null) OnScoreChanged(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int XP { get { return _XP; } set { _XP = value; if (OnXPChanged != null) OnXPChanged(); if (OnDataUpdated != null) OnDataUpdated(); } }
	public int PlayerLevel { get { return _PlayerLevel; } set { _PlayerLevel = value; if (OnPlayerLevelChanged != null) OnPlayerLevelChanged(); if (OnDataUpdated != null) OnDataUpdated(); } }
	

	public int time { get { return _time; }  set { _time = value; if (OnTimeChanged != null) OnTimeChanged(); UpdateScore(); if (OnDataUpdated != null) OnDataUpdated(); } }
	

	public string GetTimeAsString() {
		// Pads seconds to two digits, e.g. time 65 gives "1:05".
		string s = (time % 60 > 9) ? string.Empty : "0";
		return (time / 60) + ":" + s + (time % 60);
	}


	private int[] LevelValues;

	/// <summary>
	/// XP and PlayerLevel are not zeroed here; Init recomputes them from the saved XP.
	/// </summary>
	public void Reset(){
		Shots = 0;
		Hits = 0;
		Kills = 0;
		HeadShots = 0;
		LegShots = 0;
		ArmShots = 0;
		Bites = 0;
		Score = 0;
		time = 0;
		KillsByPistol = 0;
		KillsByRifle = 0;
		KillsByShotgun = 0;

		StopAllCoroutines();
		// Clearing timerOn lets the Timer started by Init enter its loop again.
		timerOn = false;
		Init ();
	}

	/// <summary>
	/// Out-of-range indexes return 0 instead of throwing.
	/// </summary>
	public int GetLevelValue(int index){
		if (LevelValues == null || LevelValues.Length == 0)
			GetLevelsThresholds ();
		if (index < 0)
			return 0;
		if (index > LevelValues.Length-1)
			return 0;
		return LevelValues [index];
	}

	private void Init(){
		GetLevelsThresholds ();
		// Saved XP is the baseline; GetXPGained measures session gains against it.
		XPcache = PlayerDataManager.XP;
		if (PlayerLevel != GetLevelByXP (XPcache))
			PlayerLevel = GetLevelByXP (XPcache);
		if (OnXPChanged != null)
			OnXPChanged ();
		UpdateXP ();

		StartCoroutine (Timer ());
	}

	void Start () {
		Init ();
	}

	bool timerOn = false;

	IEnumerator Timer(){
		time = 0;
		if (!timerOn) {
            timerOn = true;
			while (true) {
				yield return new WaitForSeconds (1);
				time++;
			}
		}
	}
	private void UpdateScore(){
		// E.g. 3 kills, 1 head shot and 30 seconds give 300 + 200 + 300 = 800.
		Score = Kills * 100 + HeadShots * 200 + LegShots * 300 + ArmShots * 300 + time*10;
	}

	private void UpdateXP(){
		// Session gains are scaled by PlayerLevel, e.g. level 1, baseline 500, 10 shots, 4 hits
		// and 2 kills give 500 + 10 + 8 + 20 = 538.
		XP = XPcache + (Shots + Hits * 2 + Kills * 10 + HeadShots * 20 + LegShots * 20 + ArmShots * 20)*PlayerLevel;
        // Top threshold is 1,048,576,000, so XP never exceeds 1,048,575,999 and the highest level
        // reached is 21.
        XP = Mathf.Clamp(XP, 0, LevelValues[LevelValues.Length - 1] - 1);
        if (PlayerLevel != GetLevelByXP (XP))
			PlayerLevel = GetLevelByXP (XP);
	}

	public int GetLevelByXP(int xp){
		if (LevelValues == null || LevelValues.Length == 0)
			GetLevelsThresholds ();
		int result = 0;
		// Counts the thresholds met; since LevelValues[0] is 0, xp 0 gives level 1 and xp 1500
		// gives 2.
		for (int i=0;i<LevelValues.Length;i++) if (xp >= LevelValues[i]) result = i+1;
		return result;
	}

	private void GetLevelsThresholds(){
		LevelValues = new int[LevelsCount];
		LevelValues [0] = 0;
		LevelValues [1] = Level1XP;
		// xp= Level1XP * 2^(lvl-1)
		for (int x=2;x<LevelValues.Length;x++) LevelValues[x] = LevelValues[x-1]*2;
	}
	

	Color ColorOrange = new Color(1f, 79f / 255f, 0f);
	Color ColorAzure = new Color(0,125f/255f,1f);
	Color ColorGold = new Color(255f/255f, 215f/255f, 0);
	Color ColorSilver = new Color(192f/255f, 192f/255f, 192f/255f);
	Color ColorBronze = new Color(205f/255f, 127f/255f, 50f/255f);

	Material Orange,Azure,Gold,Silver,Bronze;

	/// <summary>
	/// Later checks overwrite earlier ones, so: up to 5 bronze, 6–10 silver, 11–15 gold, 16–20
	/// azure, 21–25 orange, above 25 null. Every tier material from the returned one up to orange
	/// is created once from "UI_Template" and cached.
	/// </summary>
	public Material GetLevelColor(int Level){
		Material result = null;
		if (Level <= 25){
			if (Orange == null){
				Orange = Orange ?? (Material)Instantiate (Resources.Load("UI_Template"));
				Orange.SetColor("_Color",ColorOrange);
			}
			result = Orange;
		}
		if (Level <= 20) { 
			if (Azure == null){
				Azure = Azure ?? (Material)Instantiate (Resources.Load("UI_Template"));
				Azure.SetColor("_Color",ColorAzure);
			}
			result = Azure;
		}
		if (Level <= 15) { 
			if (Gold == null){
				Gold = Gold ?? (Material)Instantiate (Resources.Load("UI_Template"));
				Gold.SetColor("_Color",ColorGold);
			}
			result = Gold;
		}
		if (Level <= 10) { 
			if (Silver == null){
				Silver = Silver ?? (Material)Instantiate (Resources.Load("UI_Template"));
				Silver.SetColor("_Color",ColorSilver);
			}
			result = Silver;
		}
		if (Level <= 5) { 
			if (Bronze == null){
				Bronze = Bronze ?? (Material)Instantiate (Resources.Load("UI_Template"));
				Bronze.SetColor("_Color",ColorBronze);
			}
			result = Bronze;
		}
		
		return result;
	}

	public int GetXPGained() {
		// XP earned this session above the saved baseline.
		return XP - XPcache;
	}

}
