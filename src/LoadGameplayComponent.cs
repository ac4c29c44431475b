/*
 * Loads the "_MainGameplay" scene additively while the loader shows progress. It then stands the
 * player on the ground below this object, facing the same way, and starts the effect and respawn
 * managers. Finally it sets isLoaded, which ScriptEditor polls before it runs the level script.
 */
using UnityEngine;
using System.Collections;

public class LoadGameplayComponent : SingletonTemporary<LoadGameplayComponent> {

	AsyncOperation loadOperation;
	public bool isLoaded = false;

	void Awake (){
        Destroy(GetComponent<Camera>());
	}

	IEnumerator Start () {

		loadOperation = Application.LoadLevelAdditiveAsync ("_MainGameplay");

		float t = 0;
		while (loadOperation.isDone == false) {
			t += Time.deltaTime;
			// Shown progress is half the real progress plus elapsed seconds, clamped to 1; e.g.
			// progress 0.4 at t = 0.3 shows 0.5, and after one second the bar is full.
			PlayServices.GetInstance().ShowLoader("Loading...", true, Mathf.Clamp(loadOperation.progress * .5f + t, 0f, 1f));
			yield return null;
		}
		PlayServices.GetInstance().ShowLoader("Loading...", true, 1f);

		Transform Player = GameObject.FindGameObjectWithTag ("Player").transform;
		Ray ray = new Ray (transform.position, Vector3.down);
		RaycastHit hit;
		// Casts at most 10 units straight down from this object to find the floor.
		Physics.Raycast (ray, out hit, 10f);
		CharacterController controller = Player.gameObject.GetComponent <CharacterController> ();
		// Offsets by the controller centre and half its height so the capsule bottom sits just
		// above the hit point; e.g. centre (0,1,0) and height 2 put the transform Epsilon above
		// the hit.
		Vector3 position = hit.point - controller.center + new Vector3 (0f, controller.height / 2f + Mathf.Epsilon, 0f);
		Player.position = position;
		Player.rotation = transform.rotation;

		EffectManager.GetInstance();
		RespawnManager.GetInstance().Init();
		// Set before the loader hides; ScriptEditor.Start waits for this flag.
		isLoaded = true;
		PlayServices.GetInstance().HideLoader();
        // The analytics view name is the current level's Name with a prefix chosen by isArena.
        PlayServices.GetInstance().AnalyticsSendView((Levels_Manager.GetInstance().Levels[PlayerDataManager.CurrentLevel].isArena ? "Arena " : "Level")+Levels_Manager.GetInstance().Levels[PlayerDataManager.CurrentLevel].Name);
	}
}
