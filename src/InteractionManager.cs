/*
 * Tracks every interaction target that registers through SetTarget and ClearTarget, and picks the
 * interactable one nearest the main camera. It then sets up the button, description, colours and
 * fill time for that target. Interact fires the chosen target at once when its fill time is near
 * zero. Otherwise the Waiter coroutine fills Progress over that time, and the wait flag blocks new
 * calls until the fill ends. Drop cancels a running fill and calls the target's own Drop.
 * CheckTargets runs after each add or remove, and it cancels a running fill when the chosen target
 * changes or none remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class InteractionManager : SingletonTemporary<InteractionManager> {

    [Header("UI")]
	public Button button;
	public Image Cog, Hand, Progress;
	public Text Description;

	public InteractionTarget CurrentTarget;

	/// <summary>
	/// Seconds the current target needs to be held, copied from its iTarget each time CheckTargets
	/// picks it.
	/// </summary>
	float TimeToFill;

	List<iTarget> Targets = new List<iTarget>();
	/// <summary>
	/// Set only while Waiter runs; Interact, CheckTargets and ResetTimer all read or clear it.
	/// </summary>
	bool wait = false;

	public void Interact() {
		if (wait) return;
		// A fill time below Epsilon skips Waiter, which divides by TimeToFill when it computes the
		// fill amount.
		if (TimeToFill < Mathf.Epsilon) {
			InteractNow();
		} else {
			StartCoroutine (Waiter ());
		}
	}

	public void Drop() {
		// Stopping Waiter here means InteractNow never runs for a cancelled fill; this stops every
		// coroutine on this component.
		StopAllCoroutines();
		ResetTimer();
		if (CurrentTarget != null) CurrentTarget.Drop();
	}

	IEnumerator Waiter(){
		button.interactable = false;
		wait = true;
		float timer = TimeToFill;
		Hand.gameObject.SetActive(false);
		Cog.gameObject.SetActive(true);
		while (timer > 0) {
			// Fill grows as timer counts down, e.g. TimeToFill 2 with 0.5 s elapsed gives timer
			// 1.5 and fill 1 - 0.75 = 0.25.
			Progress.fillAmount = 1f - (timer/TimeToFill);
			timer -= Time.deltaTime;
			yield return null;
		}
		// The UI and wait flag are restored before the target receives the interaction.
		ResetTimer();
		InteractNow ();
	}

	void ResetTimer(){
		Progress.fillAmount = 0;
		Hand.gameObject.SetActive(true);
		Cog.gameObject.SetActive(false);
		button.interactable = true;
		wait = false;
	} 

	void InteractNow(){

		// Uses whichever receiver CheckTargets last chose; the false argument is passed unchanged
		// to the target.
		CurrentTarget.Interact(false);

	}

    /// <summary>
    /// Settings captured for one receiver when it registers: fill time, description term and good
    /// or bad colouring.
    /// </summary>
    public class iTarget {
        public InteractionTarget receiver;
        public string description;
        public float timer;
        public bool isGood;

        public iTarget(InteractionTarget Receiver, float Timer, string Description, bool IsGood) {
            receiver = Receiver;
            timer = Timer;
            description = Description;
            isGood = IsGood;
        }
    }

    public void SetTarget(InteractionTarget Target, float time, string text, bool isGood) {
        
		// A receiver already in the list is ignored, so its first time, text and colour stay until
		// ClearTarget removes it.
		for (int i = 0; i < Targets.Count; i++) if (Targets[i].receiver == Target) return;
		Targets.Add(new iTarget(Target, time, text, isGood));
		CheckTargets ();
	}

	public void ClearTarget(InteractionTarget Target){

		// SetTarget keeps at most one entry per receiver, so this removes at most one.
		for (int i=0;i<Targets.Count;i++) if (Targets[i].receiver == Target)
				Targets.Remove(Targets[i]);
		CheckTargets();

	}
	
	void CheckTargets(){
		// Starting limit on squared distance: targets farther than about 94.9 units (the square
		// root of 9000) from the camera are never chosen.
		float currentDistance = 9000;
		int nearestIndex = -1;
		var previous = CurrentTarget;
		for (int i = 0; i < Targets.Count; i++) {
				float distance = Vector3.SqrMagnitude(Camera.main.transform.position - Targets [i].receiver.gameObject.transform.position);
				if (	distance < currentDistance
					&&	Targets[i].receiver.Interactable) {
	        CurrentTarget = Targets[i].receiver;
					nearestIndex = i;
					currentDistance = distance;
				}
		}
		if (nearestIndex >= 0) {
			// A fill running for a different target is cancelled, so it cannot complete on the
			// newly chosen one.
			if ((previous != Targets[nearestIndex].receiver) && wait) Drop();
			button.gameObject.SetActive (true);
			TimeToFill = Targets [nearestIndex].timer;
			Description.text = Targets [nearestIndex].description;
			// The description string also serves as the localization term key.
			Description.GetComponent<Localize>().SetTerm(Description.text);
			Progress.fillAmount = 0f;
			if (Targets [nearestIndex].isGood) {
				Hand.color = Color.green;
				Progress.color = Color.green;
			} else {
				Hand.color = Color.red;
				Progress.color = Color.red;
			}
		} else {
			button.gameObject.SetActive(false);
			// With no eligible target the button hides and any running fill is cancelled.
			if (wait) Drop();
		}
	}

}
