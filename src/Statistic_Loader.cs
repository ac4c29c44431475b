/*
 * Fills the end-of-round statistics panel when it is enabled, and reports the round to the score
 * and achievement services. OnEnable mutes in-game sounds, fills the texts from StatisticsManager,
 * saves and posts XP, unlocks achievements, then restores timeScale to 1. Arena achievements and
 * the arena leaderboard apply only when the saved level code is an endless survival game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

public class Statistic_Loader : MonoBehaviour {

    public Text Time;
    public Text Shots;
    public Text Accuracy;
    public Text Kills;
    public Text Headshots;
    public Text Legshots;
    public Text Armshots;
    public Text XP;

    private void OnEnable()
    {
        MuteSounds();

        UpdateUI();

        PostScores();

        UnlockAchievements();


        // Restored last, after the results and reports, so code scaled by game time runs again.
        UnityEngine.Time.timeScale = 1;
    }

    static void PostScores()
    {
        // Copies the round's XP into saved data, which also raises PlayerDataManager.UpdatePlayer.
        PlayerDataManager.XP = StatisticsManager.GetInstance().XP;
        PlayServices.GetInstance().PostScore(StatisticsManager.GetInstance().XP, PlayServices.LeaderboardId.PlayersTop);

        // The game type comes from the thousands digit of the saved code, so only codes starting
        // with 3 reach the arena checks.
        if (ByteDataParser.ParseByteData(PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.SurvivalEndless)
        {
            // The thresholds are independent, so 55 kills unlocks both the 20-kill and 50-kill
            // achievements; the time checks work the same way.
            if (StatisticsManager.GetInstance().Kills >= 20)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_monster);
            }

            if (StatisticsManager.GetInstance().Kills >= 50)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_hero);
            }

            if (StatisticsManager.GetInstance().Kills >= 100)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_legend);
            }

            if (StatisticsManager.GetInstance().time >= 60)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_survivor);
            }

            if (StatisticsManager.GetInstance().time >= 300)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_dodger);
            }

            if (StatisticsManager.GetInstance().time >= 600)
            {
                Achievement_Unlocker.GetInstance().UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_arena_immortal);
            }

            // The arena board gets the XP gained this round, whereas PlayersTop above got
            // StatisticsManager's XP value.
            PlayServices.GetInstance().PostScore(StatisticsManager.GetInstance().GetXPGained(), PlayServices.LeaderboardId.ArenaTop);
        }
    }

    static void UnlockAchievements()
    {
            Achievement_Unlocker.GetInstance().CheckAllAchievements();
    }

    static void MuteSounds()
    {
        List<AudioMixerGroup> AudioGroups = new List<AudioMixerGroup>();
        AudioGroups.AddRange( Resources.FindObjectsOfTypeAll<AudioMixerGroup>());

        // Every loaded AudioMixerGroup is searched for one named Master, and that group's mixer is
        // the one whose Sounds parameter gets lowered.
        AudioMixerGroup masterGroup = AudioGroups.Find(query => query.name == "Master");


        masterGroup.audioMixer.SetFloat("Sounds", -80);
    }

	void UpdateUI () {
	
        Time.text = StatisticsManager.GetInstance().GetTimeAsString();
        Shots.text = StatisticsManager.GetInstance().Shots.ToString();

        Accuracy.text = GetPercentage(StatisticsManager.GetInstance().Hits, StatisticsManager.GetInstance().Shots);

        Kills.text = StatisticsManager.GetInstance().Kills.ToString();

        // Hit-zone percentages are taken over all shots, not over hits.
        Headshots.text = GetPercentage(StatisticsManager.GetInstance().HeadShots, StatisticsManager.GetInstance().Shots);
        Armshots.text = GetPercentage(StatisticsManager.GetInstance().ArmShots, StatisticsManager.GetInstance().Shots);
        Legshots.text = GetPercentage(StatisticsManager.GetInstance().LegShots, StatisticsManager.GetInstance().Shots);

        XP.text = StatisticsManager.GetInstance().GetXPGained().ToString();
	}

    string GetPercentage(int part, int full)
    {
        if (full != 0)
        {
            // Truncates rather than rounds: 7 of 9 gives 77.7 and shows 77%. No shots shows 0%
            // instead of dividing by zero.
            return (int)((part / (float) full) * 100) + "%";
        }
        else { return "0%"; }
    }
}
