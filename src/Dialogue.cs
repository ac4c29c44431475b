/*
 * Shows a modal dialogue box with an actor's portrait, name and localized message, and freezes
 * game time until OK hides it, restores time and advances the script editor by one step.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Dialogue : Singleton<Dialogue>
{
	[Serializable]
	public enum Actors
	{
		SarahDirt,
		SarahDirtAgressive,
		SarahDirtTaunt,
		SarahClean,
		DrHiggs,
		KobyParker,
		Logo
	}

	[Serializable]
	public class Actor
	{
		public string ActorName;
		public Actors ActorID;
		public Sprite ActorSprite;
	}

	public GameObject DualogueObject;
	public Image ActorIamge;
	public Text ActorName;
	public Text Message;
	public List<Actor> ActorList = new List<Actor>();

	public void ShowDialogue(Actors actor, string message)
	{
		Camera.main.SendMessage("PlaySound", "Bell");
		Actor act = null;
		// There is no break, so if several entries share an ID the last one wins; an unknown ID
		// logs and returns after the bell has already played, and the game is not paused.
		for (var i = 0; i < ActorList.Count; i++)
			if (ActorList[i].ActorID == actor)
				act = ActorList[i];
		if (act == null)
		{
			Debug.Log("Cannot find " + actor + " actor");
			return;
		}
		ActorIamge.sprite = act.ActorSprite;
		ActorName.text = act.ActorName;
		Message.text = message;
		Message.gameObject.GetComponent<Localize>().SetTerm(message);

		DualogueObject.SetActive(true);

		//pause
		Time.timeScale = 0;
	}

	public void OK()
	{
		Camera.main.SendMessage("PlaySound", "Dialogue");
		DualogueObject.SetActive(false);

		//resume
		Time.timeScale = 1;
		//hack to start next step of editor's script
		SingletonTemporary<ScriptEditor>.GetInstance().NextStep();
	}
}
