/*
 * Binds the HUD and settings panel to player data. On wake it loads stored settings into the
 * widgets, applies volumes to the audio mixer, and shows health, items, level and XP. It then
 * follows changes through PlayerDataManager and StatisticsManager events until destroyed.
 * UpdateData copies widget values back and reapplies them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

public class UIData : MonoBehaviour {

	[Header ("Player")]
	public Text Health;
	public Text Medkit;
	public Text Grenades;
	public Slider XPSlider;
	public Text Level;
	/// <summary>
	/// Player level when this object woke; only levels above it trigger the level-up message.
	/// </summary>
	int StartLevel;


	[Header ("Weapon")]
	public Text ClipSize;
	public Text Ammo;
	public Slider Clip;

	[Header ("Settings")]
	public Slider MusicLevel;
	public Slider SoundLevel;
	public Slider Sensitivity;
	public Toggle Smooth;
	public Toggle AutoFire;
	public Toggle Radar;
	public GameObject FireButton_Left;
	public GameObject FireButton_Right;
	GameObject RadarCamera;

	AudioMixer Mixer;
	// Use this for initialization
	void Awake () {
		StartLevel = Singleton<StatisticsManager>.GetInstance ().GetLevelByXP (PlayerDataManager.XP);
		Debug.Log (StartLevel);
		
		List<AudioMixerGroup> allAudioMixerGroups = new List<AudioMixerGroup> ();
		allAudioMixerGroups.AddRange (Resources.FindObjectsOfTypeAll<AudioMixerGroup> ());
		// The mixer is reached through its group named Master among all loaded AudioMixerGroup
		// assets. LoadUI below needs it, so this must come first.
		Mixer = allAudioMixerGroups.Find (query => query.name == "Master").audioMixer;

		LoadUI ();
		UpdateUI ();
		// Level comes before XP, so the slider's range is set before the value is assigned and
		// clamped into it.
		UpdateLevel ();
		UpdateXP ();
		Singleton<StatisticsManager>.GetInstance ().OnXPChanged += UpdateXP;
		Singleton<StatisticsManager>.GetInstance ().OnPlayerLevelChanged += UpdateLevel;

		PlayerDataManager.UpdateUI += UpdateUI;
	}
	void OnDestroy() {
		PlayerDataManager.UpdateUI -= UpdateUI;

		// GetInstance returns null once the application is quitting, so unsubscribing is skipped
		// then.
		if (Singleton<StatisticsManager>.GetInstance () != null) {
			Singleton<StatisticsManager>.GetInstance ().OnXPChanged -= UpdateXP;
			Singleton<StatisticsManager>.GetInstance ().OnPlayerLevelChanged -= UpdateLevel;
		}
	}
	
	void LoadUI () {
		MusicLevel.value = PlayerDataManager.MusicLevel < -20f ? -20f : PlayerDataManager.MusicLevel;
		SoundLevel.value = PlayerDataManager.SoundLevel < -20f ? -20f : PlayerDataManager.SoundLevel;
		Sensitivity.value = PlayerDataManager.SensitivityLevel;
		Smooth.isOn = PlayerDataManager.Smooth;
		AutoFire.isOn = PlayerDataManager.AutoFire;
		Radar.isOn = PlayerDataManager.Radar;
		UpdateRadar ();
		ManualFireButtons ();

		Mixer.SetFloat ("Sounds",PlayerDataManager.SoundLevel);
		Mixer.SetFloat ("Music",PlayerDataManager.MusicLevel);
	}
	void UpdateUI () {
		Health.text = PlayerDataManager.Health.ToString ();
		Medkit.text = PlayerDataManager.Medkit.ToString ();
		Grenades.text = PlayerDataManager.Grenades.ToString ();
	}
	public void UpdateData () {
		// A slider at -20 stores -80 instead. LoadUI shows that as -20 again, so the bottom of the
		// slider round-trips to -80.
		PlayerDataManager.MusicLevel = MusicLevel.value + 20f <= Mathf.Epsilon ? -80f : MusicLevel.value;
		PlayerDataManager.SoundLevel = SoundLevel.value + 20f <= Mathf.Epsilon ? -80f : SoundLevel.value;
		PlayerDataManager.SensitivityLevel = Sensitivity.value;
		PlayerDataManager.Smooth = Smooth.isOn;
		PlayerDataManager.AutoFire = AutoFire.isOn;
		PlayerDataManager.Radar = Radar.isOn;

		UpdateRadar ();
		ManualFireButtons ();

		Mixer.SetFloat ("Sounds",PlayerDataManager.SoundLevel);
		Mixer.SetFloat ("Music",PlayerDataManager.MusicLevel);
	}

	void UpdateXP () {
		XPSlider.value = Singleton<StatisticsManager>.GetInstance ().XP;
	}

	void UpdateLevel () {
		if (Singleton<StatisticsManager>.GetInstance ().PlayerLevel > StartLevel) {
			Debug.Log (StartLevel);
			SingletonTemporary<MessageBox>.GetInstance ().ShowMessage ("level up!");
		}
        // The bar spans from the XP value of the previous level to that of the current one, for
        // example GetLevelValue(2) to GetLevelValue(3) at level 3.
        XPSlider.minValue =Singleton<StatisticsManager>.GetInstance ().GetLevelValue(Singleton<StatisticsManager>.GetInstance ().PlayerLevel - 1);
        XPSlider.maxValue = Singleton<StatisticsManager>.GetInstance ().GetLevelValue(Singleton<StatisticsManager>.GetInstance ().PlayerLevel);
		Level.text = Singleton<StatisticsManager>.GetInstance ().PlayerLevel.ToString ();
	}

	void UpdateRadar () {
		// Found by tag once and reused; with no tagged object, the toggle has no visible effect.
		RadarCamera = RadarCamera ?? GameObject.FindGameObjectWithTag ("RadarCamera");
		if (RadarCamera == null)
			return;
		RadarCamera.SetActive (PlayerDataManager.Radar);
	}


	void ManualFireButtons () {
		if (PlayerDataManager.AutoFire) {
			FireButton_Right.SetActive (false);
			FireButton_Left.SetActive (false);
		} else {
			// Without auto fire, one fire button is shown: the right one in SurvivalEndless and
			// Story games, the left one in every other game type.
			if (ByteDataParser.ParseByteData (PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.SurvivalEndless || ByteDataParser.ParseByteData (PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.Story) {
				FireButton_Right.SetActive (true);
				FireButton_Left.SetActive (false);
			} else {
				FireButton_Left.SetActive (true);
				FireButton_Right.SetActive (false);
			}
		}
	}

}
