/*
 * Sets this panel's size delta to size times its number of active direct children, whenever it is
 * enabled or SetTransform is called.
 */
using UnityEngine;

public class UpdatePanelSize : MonoBehaviour {

	RectTransform rect;
    public Vector2 size;
	void OnEnable () {
		rect = GetComponent<RectTransform>();
		SetTransform ();
	}

	public void SetTransform () {
		int activeChilds = 0;
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf)
				activeChilds++;
		}
		rect.sizeDelta = size * activeChilds;
	}

}
