/*
 * Activates one random child, chosen to differ from the index stored in
 * PlayerDataManager.LastSountrack, and stores the new index there.
 */
using UnityEngine;

public class ShowRndChildren : MonoBehaviour {	
    void Start () {
        int rnd;
        // Redraws until the index differs from the stored one, so the same child is not picked
        // twice in a row.
        do
        {
            rnd = Utils.RandomRange(0, transform.childCount - 1);
        } while (PlayerDataManager.LastSountrack==rnd);
        transform.GetChild(rnd).gameObject.SetActive(true);
        PlayerDataManager.LastSountrack = rnd;
    }
}
