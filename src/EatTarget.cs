using UnityEngine;

public class EatTarget : MonoBehaviour {

	GameObject Target;

	void Start () {
		Target = new GameObject ();
		Target.transform.position = GetComponent<Renderer> ().bounds.center;
		Target.transform.parent = transform;
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Enemy") {
			Animator anim = other.GetComponentInParent<Animator> ();
			if (!anim.GetBool ("FoundTarget") && other.GetComponentInParent<AI_Agent> ().EatTarget == null) {
				other.GetComponentInParent<AI_Agent> ().EatTarget = Target;
				anim.SetTrigger ("Eat");
			}
		}
	}
}
