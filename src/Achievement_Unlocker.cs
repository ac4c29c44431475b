/*
 * Maps each AchievementList value to a Google Play achievement ID read from the PlayServices
 * resources, then unlocks or increments achievements by enum value. IDs are loaded in Start.
 * Unlock calls do nothing while Google Play is not connected, or for a value that got no ID.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Achievement_Unlocker : Singleton<Achievement_Unlocker>
{
	/// <summary>
	/// Prefix for this class's log messages.
	/// </summary>
	private const string debugCharacter = "Achievement_Unlocker ";

	public enum AchievementList
	{
		achievement_headshot,
		achievement_break_it,
		achievement_stay_away,
		achievement_clear_hands,
		achievement_speed_run,
		achievement_early_bird,
		achievement_killer,
		achievement_assassin,
		achievement_ironhanded,
		achievement_arena_monster,
		achievement_arena_hero,
		achievement_arena_legend,
		achievement_arena_survivor,
		achievement_arena_dodger,
		achievement_arena_immortal
    }

	[System.Serializable]
	public class Achievement
	{
		public AchievementList Name;
		public string ID;
		public bool Incremental;

		public Achievement (AchievementList _name, string _id, bool _increment)
		{
			Name = _name;
			ID = _id;
			Incremental = _increment;
		}
	}

	public List<Achievement> AllAchievement = new List<Achievement>();

	Achievement GetAchievement(AchievementList id)
	{
		// Returns null for a value that LoadAchievements did not add.
		return AllAchievement.Find(query => query.Name == id);
	}

	void Start()
	{
		LoadAchievements();
	}

	private void LoadAchievements()
	{
		foreach (AchievementList id in Enum.GetValues(typeof(AchievementList)))
		{

			// Matches any substring of the name attribute; the first matching resource node wins,
			// and its inner text becomes the ID.
			System.Xml.XmlNode result = Singleton<PlayServices>.GetInstance().resources.Find(query => (query.Attributes["name"].Value.Contains(id.ToString())));

			if (result != null)
            {
				// Only killer, assassin and ironhanded are marked incremental.
				AllAchievement.Add(new Achievement(id, result.InnerText, id == AchievementList.achievement_killer || id == AchievementList.achievement_assassin || id == AchievementList.achievement_ironhanded));
            }
			else
            {
				Debug.Log("Unable to find " + id + " id");
            }
		}
	}

	public void UnlockAchievement(AchievementList id)
	{ 
		Debug.Log(debugCharacter + "Try to unlock" + id.ToString());
		// Passes 0, so an incremental achievement unlocked this way is incremented by 0.
		UnlockAchievement(id, 0);
	}

	public void UnlockAchievement(AchievementList id, int value)
    {
		if (value != 0) { Debug.Log(debugCharacter + "Try to increment" + id.ToString()); }
		// Returns silently; nothing here keeps the request for later.
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) { return; }

		Achievement achieve = GetAchievement(id);

		if (achieve != null)
        {
			if(achieve.Incremental)
			{
				GooglePlayManager.Instance.IncrementAchievementById(achieve.ID, value);
			}
            else
            {
				GooglePlayManager.Instance.UnlockAchievementById(achieve.ID);
			}
        }
    }

	/// <summary>
	/// Each of the three incremental achievements is incremented by the full current kill total.
	/// </summary>
	public void CheckAllAchievements()
	{
		UnlockAchievement(AchievementList.achievement_killer, Singleton<StatisticsManager>.GetInstance().Kills);

		UnlockAchievement(AchievementList.achievement_assassin, Singleton<StatisticsManager>.GetInstance().Kills);

		UnlockAchievement(AchievementList.achievement_ironhanded, Singleton<StatisticsManager>.GetInstance().Kills);
	}
}
