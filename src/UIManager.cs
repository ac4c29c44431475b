/*
 * Switches game panels on and off for end of game, game over, level complete, pause and settings.
 * The pause panel and the settings screen take turns, and pausing also hides the in-game HUD and
 * the radar.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public GameObject Settings;
	public GameObject Statistics;
	public GameObject GameOver;
	public GameObject LevelComplete;
	public GameObject Pause;
	public GameObject EndGame;
	public GameObject InGameUI;
	public GameObject RadarUI;
	
	public void _EndGame () {
        Pause.SetActive(false);
		EndGame.SetActive (true);
		Statistics.SetActive (true);
	}
	public void _GameOver () {
		GameOver.SetActive (true);
		Statistics.SetActive (true);
	}
    public void _LevelComplete()
    {
        LevelComplete.SetActive(true);
        Statistics.SetActive(true);
    }
    public void _PauseShow () {
		FreezeTime ();
		InGameUI.SetActive (false);
		RadarUI.SetActive (false);
		Pause.SetActive (true);
	}
	public void _PauseHide () {
		UnFreezeTime ();
		InGameUI.SetActive (true);
		RadarUI.SetActive (true);
		Pause.SetActive (false);
	}
	public void _SettingsShow () {
		Pause.SetActive (false);
		Settings.SetActive (true);
	}
	public void _SettingsHide () {
        Settings.SetActive (false);
		Pause.SetActive (true);
	}
	public void HideGameObject (GameObject toHide) {
		toHide.SetActive (false);
	}
	public void FreezeTime () {
		// A time scale of zero halts time-scaled updates and physics. Unfreezing always sets 1,
		// not whatever scale was in use before.
		Time.timeScale = 0;
	}
	public void UnFreezeTime () {
		Time.timeScale = 1;
	}

}
