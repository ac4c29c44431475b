/*
 * Runs a level script built from an inspector list of Script entries, each an enum method plus a
 * parameter string. Parse turns every entry into a ScriptEntry whose Data is typed as bool, float,
 * string, Vector2 or Vector3, or is null. NextStep then sends that entry by name through
 * SendMessage to the same-named handler on this object. Start waits for
 * LoadGameplayComponent.isLoaded and one more frame before Init builds and starts the list. Most
 * handlers call NextStep themselves. GoTo, GoToHidden, GoToAIAgent, WaitForAction, ShowDialogue
 * and EndOfLevel do not, so the script stops there until a public NextStep call resumes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;
public class ScriptEditor : SingletonTemporary<ScriptEditor> {

    /// <summary>
    /// Prefix for every log line written here.
    /// </summary>
    private const string d = "ScriptEditor ";

	/// <summary>
	/// Each value's name is sent as the SendMessage method name, so it must match a handler below;
	/// negative values are skipped by Parse.
	/// </summary>
	[System.Serializable]
	public enum Methods {

		// Simple Methods
		GoTo		= 1,
		GoToHidden	= 2,
		GoToAIAgent = 3,

		ShowObject	= 5,
		HideObject	= 6,

		ShowDialogue = 10,

		SpawnRandomZombie 		= 11,
		SpawnDoctorZombie		= 12,
		SpawnWorkerZombie		= 13,
		SpawnOfficeZombie		= 14,
		SpawnHomelessZombie		= 15,
		SpawnMilitaryZombie		= 16,
		SpawnCivillianZombie	= 17,
		SpawnPoliceZombie		= 18,

		WaitForAction	= 20,

		LockDoor	= 21,
		UnlockDoor 	= 22,

		EnableInteraction 	= 23,
		DisableInteraction 	= 24,

		Interact 	= 25,

		EndOfLevel = 30,

		StartSpawn = 41,
		StopSpawn = 42,

		ArenaOn = 43,
		ArenaOff = 44,

		Kill = 50,

		Comment	= -1

	}

	[System.Serializable]
	public class Script {
		public Methods methodname;
		public string parameters;
	}
    
	public List<Script> script = new List<Script>();
	/// <summary>
	/// Matches only unsigned digits with dotted groups such as "3" or "1.5"; input like "-2" stays
	/// a string.
	/// </summary>
	Regex regex = new Regex(@"^\d+(\.\d+)*$", RegexOptions.IgnoreCase);

    [System.Serializable]
    public class ScriptEntry
    {
        public string Method;
        /// <summary>
        /// Boxed parameter from Parse, or null when the entry had no parameters.
        /// </summary>
        public object Data;
        public ScriptEntry(string method, object data)
        {
            Method = method;
            Data = data;
        }
    }

    [System.Serializable]
    public class DialogueEntry
    {
        public Dialogue.Actors actor;
        public string Text;
    }
    
    /// <summary>
    /// Starts at -1 so the first NextStep runs entry 0.
    /// </summary>
    int index = -1;

    List<ScriptEntry> LevelScript = new List<ScriptEntry>();

    public List<DialogueEntry> Dialogues = new List<DialogueEntry>();

	// Use this for initialization
	IEnumerator Start () {
		while (SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded == false) yield return null;
		// Waits one extra frame after isLoaded before Init runs.
		yield return null;
		Init ();
	}

	int cache;

	void Init(){
		// Rebuilds the parsed list from script each time Init runs.
		LevelScript.Clear();
		foreach (Script item in script) {
			Parse (item.methodname, item.parameters);
		}
		NextStep();
	}

	public void NextStep() {
        // Past the end nothing is sent, and index keeps growing on later calls.
        index++;
        if (index >= LevelScript.Count)
            return;
        
        // Entries without data are sent with no argument, for handlers that take none.
        if (LevelScript[index].Data != null)
            SendMessage(LevelScript[index].Method, LevelScript[index].Data, SendMessageOptions.DontRequireReceiver);
        else
            SendMessage(LevelScript[index].Method, SendMessageOptions.DontRequireReceiver);
    }

	void Parse(Methods methodname, string input){
		// Comment entries add nothing, so LevelScript positions do not line up with script
		// positions.
		if (((int) methodname) < 0) return;
		string method = methodname.ToString ();
		if (input.Length <= 0) {
			LevelScript.Add (new ScriptEntry(method, null));
			return;
		} 
		object value;
		string originalInput = input;
		// Lowercasing is only for matching true, false and numbers; string data keeps
		// originalInput so object names keep their case.
		input = input.ToLower ();
		// Split returns at least one part; three or more commas give four or more parts and add no
		// entry.
		switch (input.Split (',').Length) {
		case 0:
		case 1:
			if (input == "true") {
					LevelScript.Add (new ScriptEntry(method, true));
				return;
			}
			if (input == "false") {
					LevelScript.Add (new ScriptEntry(method, false));
				return;
			}
			if (!regex.IsMatch (input)) {
					LevelScript.Add (new ScriptEntry(method, originalInput));
				return;
			}
				// E.g. "2" becomes 2f, which ShowDialogue casts to an index.
				LevelScript.Add (new ScriptEntry(method, System.Convert.ToSingle (input, CultureInfo.InvariantCulture)));
			return;
		case 2:
			// E.g. "0.5,2" becomes Vector2(0.5, 2).
			value = new UnityEngine.Vector2 (System.Convert.ToSingle (input.Split (',') [0], CultureInfo.InvariantCulture), System.Convert.ToSingle (input.Split (',') [1], CultureInfo.InvariantCulture));
				LevelScript.Add (new ScriptEntry(method, value));
			return;
		case 3:
			value = new UnityEngine.Vector3 (System.Convert.ToSingle (input.Split (',') [0], CultureInfo.InvariantCulture), System.Convert.ToSingle (input.Split (',') [1], CultureInfo.InvariantCulture), System.Convert.ToSingle (input.Split (',') [2], CultureInfo.InvariantCulture));
				LevelScript.Add (new ScriptEntry(method, value));
			return;
		}
	}

	// Simple methods

	void Kill(string ObjectName) {
		// Applies damage equal to the agent's current Health.
		AI_Agent agent = GameObject.Find (ObjectName).GetComponent<AI_Agent>();
		agent.TakeDamage (agent.Health);
        Debug.Log(d +"Kill " + ObjectName + "</color>", agent);
        NextStep ();
	}

	void ShowObject(string ObjectName){
        GameObject target = GameObject.Find(ObjectName);
		// GameObject.Find returns only active objects, so an inactive one is looked up as a direct
		// child of "_Interaction".
		target = target ?? GameObject.Find("_Interaction").transform.FindChild(ObjectName).gameObject;
		target.SetActive (true);
        Debug.Log(d +"Show " + ObjectName + "</color>", target);
        NextStep ();
	}
	void HideObject(string ObjectName){
        GameObject target = GameObject.Find(ObjectName);
		target = target ?? GameObject.Find("_Interaction").transform.FindChild(ObjectName).gameObject;
        target.SetActive(false);
        Debug.Log(d +"Hide " + ObjectName + "</color>", target);
        NextStep ();
	}

	void EndOfLevel ( ){
		RespawnManager.GetInstance().StopSpawn();
		// NextStep is not called, so the script ends at this entry.
		GameObject.Find("ObjectiveManager").SendMessage("GoalComplete");
        Debug.Log(d + "Level Complete</color>");
    }

	void WaitForAction(){
        // The script pauses here until something calls NextStep.
        Debug.Log(d + "Wait</color>");
	}
	void GoTo(string ObjectName){
		// Sets the target without advancing; NextStep must be called from outside.
		GameObject.Find ("ObjectiveManager").SendMessage ("SetGoToTarget", ObjectName);
        Debug.Log(d +"GoTo " + ObjectName + "</color>");
	}

	void GoToHidden(string ObjectName){
		GameObject.Find ("ObjectiveManager").SendMessage ("SetGoToTargetHidden", ObjectName);
        Debug.Log(d +"GoToHidden " + ObjectName + "</color>");
	}

	void GoToAIAgent(string ObjectName){
		GameObject.Find ("ObjectiveManager").SendMessage ("SetGoToTargetMoving", ObjectName);
        Debug.Log(d +"GoToMoving " + ObjectName + "</color>");
	}
			
	void LockDoor( string ObjectName) {
		GameObject result = GameObject.Find (ObjectName);
		result.SendMessage("Lock");
        Debug.Log(d + "Lock " + ObjectName + "</color>", result);
        NextStep ();
	}

	void UnlockDoor(string ObjectName) {
		GameObject result = GameObject.Find (ObjectName);
		result.SendMessage("Unlock");
        Debug.Log(d +"Unlock " + ObjectName + "</color>", result);
        NextStep ();
	}

	void EnableInteraction(string ObjectName){
		GameObject result = GameObject.Find (ObjectName);
		result.SendMessage("Enable");
        Debug.Log(d +"Enable interaction " + ObjectName + "</color>", result);
        NextStep ();
	}

	void DisableInteraction(string ObjectName){
		GameObject result = GameObject.Find (ObjectName);
		result.SendMessage("Disable");
        Debug.Log(d +"Disable interaction " + ObjectName + "</color>", result);
        NextStep ();
	}

	void Interact(string ObjectName){
		GameObject result = GameObject.Find (ObjectName);
		// Sends true as the argument to the target object's Interact.
		result.SendMessage("Interact", true);
        Debug.Log(d +"Interact " + ObjectName + "</color>", result);
        NextStep ();

	}

    void ShowDialogue(float n) {
        // n is the float Parse produced, truncated to an index into Dialogues.
        Dialogue.GetInstance().ShowDialogue(Dialogues[(int)n].actor, Dialogues[(int)n].Text);
        Debug.Log(d +"Show dialogue " + n + "</color>");

    }

	void ArenaOn(){
		RespawnManager.GetInstance().ArenaOn();
		Debug.Log(d +"Arena On</color>");
		NextStep ();
	}
	
	void ArenaOff(){
		RespawnManager.GetInstance().ArenaOff();
		Debug.Log(d +"Arena Off</color>");
		NextStep ();
	}

	void SpawnRandomZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnAtPoint(ObjectName);
		Debug.Log(d +"Spawn Random Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnDoctorZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnDoctorAtPoint(ObjectName);
		Debug.Log(d +"Spawn Doctor Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnWorkerZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnWorkerAtPoint(ObjectName);
		Debug.Log(d +"Spawn Worker Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnOfficeZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnOfficeAtPoint(ObjectName);
		Debug.Log(d +"Spawn Office Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnHomelessZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnHomelessAtPoint(ObjectName);
		Debug.Log(d +"Spawn Homeless Zombie at " + ObjectName+"</color");
		NextStep ();
	}
	void SpawnMilitaryZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnMilitaryAtPoint(ObjectName);
		Debug.Log(d +"Spawn Military Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnCivillianZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnCivillianAtPoint(ObjectName);
		Debug.Log(d +"Spawn Civillian Zombie at " + ObjectName+"</color>");
		NextStep ();
	}
	void SpawnPoliceZombie(string ObjectName){
		RespawnManager.GetInstance().SpawnPoliceAtPoint(ObjectName);
		Debug.Log(d +"Spawn Police Zombie at " + ObjectName+"</color>");
		NextStep ();
	}

	void StartSpawn(){
		RespawnManager.GetInstance().StartSpawn();
		Debug.Log(d +"Start spawn</color>");
		NextStep ();
	}

	void StopSpawn(){
		RespawnManager.GetInstance().StopSpawn();
        Debug.Log(d +"Stop spawn</color>");
        NextStep ();
	}
}
