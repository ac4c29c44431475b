/*
 * Leaves a finished game. toMenu restores normal time and starts a coroutine that shows a loader.
 * When online, the coroutine waits for an ad to finish loading and shows it. It then loads the
 * next level or level -1, depending on Levels_Manager.AutoLoad.
 */
using System.Collections;
using UnityEngine;

public class EndGame : MonoBehaviour
{
    public void toMenu()
    {
        // WaitForSeconds runs on scaled time, so with timeScale at 0 the waits below would never
        // finish.
        Time.timeScale = 1;
        StartCoroutine(ADChecker());
    }

    IEnumerator ADChecker()
    {
        yield return null;

        Singleton<PlayServices>.GetInstance().ShowLoader("Loading...", false);

        int loopprotector = 0;

        if (Application.internetReachability!=NetworkReachability.NotReachable)
        {
            // Polls once a second for at most 20 tries, so it waits about 20 seconds at most.
            while (Singleton<PlayServices>.GetInstance().isAdLoading && loopprotector < 20)
            {
                yield return new WaitForSeconds(1f);

                loopprotector++;

                Debug.Log(Singleton<PlayServices>.GetInstance().isAdLoading + " , " + loopprotector);
            }

            Debug.Log("Loop ended");

            Singleton<PlayServices>.GetInstance().ShowAD();
            yield return new WaitForSeconds(1f);
        }
        else
        {
            Debug.Log("No internet");
        }

        if(Singleton<Levels_Manager>.GetInstance().AutoLoad)
        {
            // With AutoLoad on and a negative NextLevelID, no level is loaded.
            if(Singleton<Levels_Manager>.GetInstance().NextLevelID>=0)
            {
                Singleton<Levels_Manager>.GetInstance().LoadLevel(Singleton<Levels_Manager>.GetInstance().NextLevelID);
            }
        }
        else
        {
            Singleton<Levels_Manager>.GetInstance().LoadLevel(-1);
        }
    }
}
