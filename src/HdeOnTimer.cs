/*
 * Each enable starts a fresh countdown that deactivates the object after timer seconds of scaled
 * time.
 */
using System.Collections;
using UnityEngine;

public class HdeOnTimer : MonoBehaviour
{
    public float timer = 0.2f;

    private void OnEnable()
    {
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(timer);
        gameObject.SetActive(false);
    }
}
