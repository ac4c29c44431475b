using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

// Menus, levels, settings, pause and statistics.
public class MenuTests : World
{
    static Level Entry(string name) { return Resources.FindObjectsOfTypeAll<Level>().First(l => l.Name == name); }
    static string Shown() { return string.Join(",", Object.FindObjectsOfType<Level>().Select(l => l.Name).OrderBy(n => n)); }
    static void Play(int id)
    {
        StartLevel(id);
        if (Named("Briefing") != null) Input("tap BriefingOK");
    }
    static float Mixer(string p) { float v; Resources.FindObjectsOfTypeAll<AudioMixerGroup>().First(g => g.name == "Master").audioMixer.GetFloat(p, out v); return v; }

    [Fact]
    public void Level_select_shows_story_or_arena_entries_with_their_locks()
    {
        Boot();
        Assert.Equal("tapped", Input("tap Levels"));
        Assert.Equal("Hold on,Kill them,Soon,The story", Shown());
        Assert.False(Entry("Kill them").Lock.activeSelf);
        Assert.True(Entry("Hold on").Lock.activeSelf);
        Assert.True(Entry("Hold on").Lock.transform.Find("Text").gameObject.activeSelf);
        Assert.True(Entry("Soon").Lock.activeSelf);
        Assert.False(Entry("Soon").Lock.transform.Find("Text").gameObject.activeSelf);
        Assert.Equal("tapped", Input("tap Arenas"));
        Assert.Equal("Arena", Shown());
    }

    [Fact]
    public void New_game_continue_entry_and_back_to_menu()
    {
        Boot();
        Input("tap NewGame");
        Frames(1);
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(0, PlayerDataManager.CurrentLevel);
        Assert.Equal(2110, PlayerDataManager.ByteData);
        Input("tap BriefingOK");
        Frames(6);
        Assert.NotEmpty(Object.FindObjectsOfType<AI_Agent_Enemy>());
        Levels_Manager.GetInstance().LoadLevel(-1);
        Frames(1);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Empty(Object.FindObjectsOfType<AI_Agent_Enemy>());
        Input("tap Arenas");
        Object.FindObjectsOfType<Level>().Single().button.onClick.Invoke();
        Frames(1);
        Assert.Equal("Arena", Application.loadedLevelName);
        Assert.Equal(3, PlayerDataManager.CurrentLevel);
        Assert.Equal(3110, PlayerDataManager.ByteData);
        Levels_Manager.GetInstance().LoadLevel(-1);
        Frames(1);
        Input("tap Continue");
        Frames(1);
        Assert.Equal("Arena", Application.loadedLevelName);
    }

    [Fact]
    public void Level_complete_unlocks_and_continues_to_the_next_level()
    {
        Play(0);
        Find<Agent_Human>().LevelComplete();
        Frames(6);
        Assert.True(Named("LevelComplete").activeSelf);
        Assert.True(Named("Statistics").activeSelf);
        Assert.Equal(1, PlayerDataManager.GetInt("Level2", 0));
        Assert.Equal("tapped", Input("tap LevelCompleteContinue"));
        Frames(3);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Equal(1, PlayerDataManager.CurrentLevel);
        Find<Agent_Human>().LevelComplete();
        Frames(6);
        Input("tap LevelCompleteContinue");
        Frames(3);
        Assert.Equal("Menu", Application.loadedLevelName);
        Input("tap Levels");
        Assert.False(Entry("Hold on").Lock.activeSelf);
        Assert.False(Entry("The story").Lock.activeSelf);
        // an unlock list with extra spaces
        Levels_Manager.GetInstance().Levels[1] = new Levels_Manager.Level { SceneName = "Level2", UnlockIDs = " 4  ", NextLevelId = -1 };
        Levels_Manager.GetInstance().UnlockNextLevel();
        Assert.Equal(1, PlayerDataManager.GetInt("Level1", 0));
    }

    [Fact]
    public void Settings_are_saved_picked_up_and_kept_across_a_restart()
    {
        Play(0);
        Input("tap PauseButton");
        Input("tap SettingsButton");
        Input("set MusicLevel -20");
        Input("set SoundLevel -5");
        Input("set Sensitivity 0.8");
        Assert.Equal("off", Input("tap Smooth"));
        Assert.Equal("off", Input("tap AutoFire"));
        Assert.Equal("off", Input("tap Radar"));
        Input("tap SettingsBack");
        Assert.Equal(-80f, PlayerDataManager.MusicLevel);
        Assert.Equal(-80f, Mixer("Music"));
        Assert.Equal(-5f, Mixer("Sounds"));
        var look = Find<CharacterMoveAndLook>();
        Assert.Equal(80f, look.Sensitivity, 3);
        Assert.False(look.smooth);
        var data = Find<UIData>();
        Assert.True(data.FireButton_Left.activeSelf);
        Assert.False(data.FireButton_Right.activeSelf);
        Assert.Null(Named("RadarCamera"));

        var path = Application.persistentDataPath;
        EngineHost.Reset();
        typeof(World).GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        Application.persistentDataPath = path;
        Play(3);
        data = Find<UIData>();
        Assert.Equal(-20f, data.MusicLevel.value);
        Assert.Equal(-5f, data.SoundLevel.value);
        Assert.Equal(0.8f, data.Sensitivity.value, 3);
        Assert.False(data.Smooth.isOn || data.AutoFire.isOn || data.Radar.isOn);
        Assert.Equal(-80f, Mixer("Music"));
        Assert.True(Named("FireRight").activeSelf);
        Assert.Null(Named("FireLeft"));
        Assert.Equal(80f, Find<CharacterMoveAndLook>().Sensitivity, 3);
    }

    [Fact]
    public void Pause_settings_resume_and_quit_to_the_end_screen()
    {
        Play(0);
        Input("tap PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(Named("InGameUI"));
        Assert.Null(Named("RadarUI"));
        Input("tap SettingsButton");
        Assert.Null(Named("Pause"));
        Input("tap SettingsBack");
        Assert.Null(Named("Settings"));
        Input("tap Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(Named("InGameUI"));
        Input("tap PauseButton");
        Input("tap Quit");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Named("Pause"));
        Assert.True(Named("EndGame").activeSelf && Named("Statistics").activeSelf);
        Assert.False(InputAxisWrapper.EnableInput);
        Input("tap EndGameContinue");
        Frames(3);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void Statistics_hud_and_end_screen()
    {
        Play(0);
        var stats = StatisticsManager.GetInstance();
        Assert.Equal("1", Text("PlayerLevel"));
        Assert.Equal("100", Text("Health"));
        Find<Agent_Human>().Health = 60;
        Assert.Equal("60", Text("Health"));
        stats.Shots += 100;
        stats.Hits += 40;
        stats.Kills += 3;
        stats.HeadShots += 10;
        stats.ArmShots += 5;
        stats.LegShots += 16;
        Assert.Equal(830, stats.XP);
        Assert.Equal(830f, Named("XPSlider").GetComponent<Slider>().value);
        Frames(5.5f);
        Input("tap PauseButton");
        Input("tap Quit");
        Assert.Equal("100", Text("Shots"));
        Assert.Equal("40%", Text("Accuracy"));
        Assert.Equal("3", Text("Kills"));
        Assert.Equal("10%", Text("Headshots"));
        Assert.Equal("5%", Text("Armshots"));
        Assert.Equal("16%", Text("Legshots"));
        Assert.Equal("830", Text("XP"));
        Assert.Equal("0:05", Text("Time"));
        Assert.Equal(830, PlayerDataManager.XP);
    }

    [Fact]
    public void Level_locks_follow_saved_progress_and_a_one_level_list_gets_its_entry()
    {
        Boot();
        PlayerDataManager.SetPrefs("Level2", 1);
        PlayerDataManager.SetPrefs("2", 1);
        PlayerDataManager.SetPrefs("4", 1);
        Input("tap Levels");
        Assert.False(Entry("Hold on").Lock.activeSelf);
        Assert.False(Entry("The story").Lock.activeSelf);
        Assert.True(Entry("Soon").Lock.activeSelf);

        EngineHost.Reset();
        Game.Setup();
        EngineHost.RegisterScene(0, "Menu", () => { Scenes.Menu(); GameObject.Find("Levels_Manager").GetComponent<Levels_Manager>().Levels.RemoveRange(1, 4); });
        Application.LoadLevel(0);
        Frames(0.1f);
        Input("tap Levels");
        Assert.Equal("Kill them", Shown());
    }

    [Fact]
    public void Unlock_by_index_for_the_same_scene_clamps_the_current_level_and_unknown_entry_goes_to_menu()
    {
        Boot();
        var levels = Levels_Manager.GetInstance();
        PlayerDataManager.CurrentLevel = 9;
        levels.UnlockNextLevel();
        Assert.Equal(1, PlayerDataManager.GetInt("4", 0));
        Assert.Equal(0, PlayerDataManager.GetInt("Level1", 0));
        Assert.False(levels.AutoLoad);
        PlayerDataManager.CurrentLevel = -2;
        levels.UnlockNextLevel();
        Assert.Equal(1, PlayerDataManager.GetInt("Level2", 0));
        Assert.True(levels.AutoLoad);
        Assert.Equal(1, levels.NextLevelID);

        Input("tap Levels");
        var entry = Entry("Kill them");
        entry.Name = "Missing";
        entry.LoadLevel();
        Frames(0.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.NotNull(Named("MainMenu"));
    }

    [Fact]
    public void End_screen_button_skips_the_ad_offline_and_waits_for_it_online()
    {
        Play(1);
        Application.internetReachability = NetworkReachability.NotReachable;
        Find<Agent_Human>().InterruptGame();
        Input("tap EndGameContinue");
        Frames(0.1f);
        Assert.Equal("Menu", Application.loadedLevelName);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Levels_Manager.GetInstance().LoadLevel(3);
        Frames(1);
        Find<Agent_Human>().InterruptGame();
        PlayServices.GetInstance().isAdLoading = true;
        Input("tap EndGameContinue");
        Frames(10);
        Assert.Equal("Arena", Application.loadedLevelName);
        Frames(12);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void Default_settings_hide_both_fire_buttons_and_low_saved_volumes_are_floored()
    {
        Boot();
        PlayerDataManager.SetPrefs("SoundLevel", -50f);
        Play(0);
        var data = Find<UIData>();
        Assert.False(data.FireButton_Left.activeSelf || data.FireButton_Right.activeSelf);
        Assert.Equal(-20f, data.SoundLevel.value);
        Assert.Equal(-50f, Mixer("Sounds"));
        Assert.Equal(-15f, Mixer("Music"));
        Assert.Equal(50f, Find<CharacterMoveAndLook>().Sensitivity, 3);
        Assert.True(Find<CharacterMoveAndLook>().smooth);
        Assert.NotNull(Named("RadarCamera"));
    }

    [Fact]
    public void Player_levels_xp_rules_level_up_message_and_empty_end_screen()
    {
        Boot();
        var stats = StatisticsManager.GetInstance();
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 4, 22 }, new[] { 0, 999, 1000, 1999, 2000, 4000, int.MaxValue }.Select(stats.GetLevelByXP));
        Assert.Equal(new[] { 0, 0, 1000, 2000, 1000 << 20, 0 }, new[] { -1, 0, 1, 2, 21, 22 }.Select(stats.GetLevelValue));
        stats.time = 65;
        Assert.Equal("1:05", stats.GetTimeAsString());
        stats.time = 600;
        Assert.Equal("10:00", stats.GetTimeAsString());

        PlayerDataManager.XP = 1990;
        Play(0);
        Assert.Equal("2", Text("PlayerLevel"));
        stats.Shots += 4;
        Assert.Equal(1998, stats.XP);
        stats.Kills += 1;
        Assert.Equal(2018, stats.XP);
        Assert.Equal("3", Text("PlayerLevel"));
        stats.Shots += 1;
        var slider = Named("XPSlider").GetComponent<Slider>();
        Assert.Equal(new[] { 2000f, 4000f, 2035f }, new[] { slider.minValue, slider.maxValue, slider.value });
        Frames(5.5f);
        Assert.Contains("level up", Text("Text"));
        stats.Shots = 0;
        stats.Hits = 0;
        stats.Kills = 0;
        Find<Agent_Human>().InterruptGame();
        Assert.Equal("0%", Text("Accuracy"));
        Assert.Equal("0%", Text("Legshots"));
        Assert.Equal("0", Text("XP"));

        PlayerDataManager.XP = int.MaxValue;
        stats.Reset();
        Assert.Equal((1000 << 20) - 1, stats.XP);
    }

    [Fact]
    public void Rank_icon_shows_the_roman_digit_in_the_tier_colour()
    {
        Boot();
        var icon = Resources.FindObjectsOfTypeAll<RankIcon>().First(r => r.name == "Icon");
        var images = icon.GetComponentsInChildren<Image>(true);
        foreach (var (value, shown, tier) in new[] { (7, 2, 192f / 255f), (13, 3, 215f / 255f), (25, 5, 79f / 255f), (0, 0, 0f), (26, 0, 0f) })
        {
            icon.Value = value;
            Assert.Equal(shown, images.Count(i => i.gameObject.activeSelf));
            if (shown > 0) Assert.Equal(tier, images[0].material.GetColor("_Color").g, 3);
        }
    }

    [Fact]
    public void Show_hide_list_switches_on_awake_on_start_and_on_call()
    {
        Boot();
        var a = new GameObject("A");
        var b = new GameObject("B");
        a.SetActive(false);
        var list = new GameObject("List");
        list.SetActive(false);
        var s = list.AddComponent<ShowHideList>();
        s.ToShow = new[] { a };
        s.ToHide = new[] { b };
        s.ShowHideOnStart = true;
        list.SetActive(true);
        Assert.True(b.activeSelf);
        Frames(0.1f);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        s.ToShow = new[] { b };
        s.ToHide = null;
        s.ShowHideOnAwake = true;
        s.ShowHide();
        Assert.True(a.activeSelf && b.activeSelf);
    }

    [Fact]
    public void Arena_end_screen_posts_both_scores_and_unlocks_arena_achievements_by_kills_and_time()
    {
        Play(3);
        PlayServices.GetInstance().LoginLogout();
        Frames(0.1f);
        var stats = StatisticsManager.GetInstance();
        stats.Kills += 20;
        stats.time = 60;
        Find<Agent_Human>().InterruptGame();
        Frames(0.1f);
        var play = SA_Singleton<GooglePlayManager>.Instance;
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ARENA_MONSTER_ID", "YOUR_ACHIEVEMENT_ARENA_SURVIVOR_ID" }, play.unlockedAchievements.Where(a => a.Contains("ARENA")).OrderBy(a => a));
        foreach (var board in new[] { "YOUR_LEADERBOARD_TOP_ARENA_ID", "YOUR_LEADERBOARD_TOP_PLAYERS_ID" })
            Assert.Equal(200, play.GetLeaderBoard(board).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
    }
}
