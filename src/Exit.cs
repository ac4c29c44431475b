/*
 * Shows the loading overlay and quits; Application.Quit has no effect in the editor.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void ApplicationExit()
    {
        Singleton<PlayServices>.GetInstance().ShowLoader("Loading...", false);
        Application.Quit();
    }
}
