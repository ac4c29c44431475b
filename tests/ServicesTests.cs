using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Platform services: sign-in, leaderboards, achievements, ads and analytics, the error log and cheating.
public class ServicesTests : World
{
    readonly List<string> logs = new List<string>();

    public ServicesTests() { Application.logMessageReceived += (m, s, t) => logs.Add(m); }

    static bool Active(string name) { return Named(name) != null; }
    static string Board(PlayServices.LeaderboardId id) { return PlayServices.GetInstance().GetLeaderboardId(id); }
    static long Server(PlayServices.LeaderboardId id)
    {
        return GooglePlayManager.Instance.GetLeaderBoard(Board(id)).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score;
    }
    static void SignIn() { Input("tap LoginLogout"); Frames(0.2f); }
    static string Row(int i) { var r = Named("Row" + i).GetComponent<GPGRow>(); return r.Position.text + r.Name.text + " " + r.Score.text + " " + r.Rank.Value; }

    [Fact]
    public void Sign_in_shows_the_player_and_syncs_xp_and_arena_both_ways()
    {
        Boot();
        PlayerDataManager.PlayerName = "local_player";
        PlayerDataManager.XP = 1500;
        PlayerDataManager.Arena = 300;
        Assert.False(Active("UserInfo"));
        SignIn();
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
        Assert.True(Active("UserInfo") && Active("LogoutTip") && Active("PlayersTop") && !Active("LoginTip"));
        Assert.Equal("Player", Named("PlayerName").GetComponent<Text>().text);
        Assert.Equal(1500, Server(PlayServices.LeaderboardId.PlayersTop));
        Assert.Equal(300, Server(PlayServices.LeaderboardId.ArenaTop));
        Assert.Equal(2, Find<LoginManager>().Icon.Value);

        Input("tap LoginLogout");
        Assert.False(Active("UserInfo") || Active("AchievementsButton"));
        Assert.True(Active("LoginTip"));
        PlayerDataManager.XP = 100;
        PlayerDataManager.Arena = 0;
        SignIn();
        Assert.Equal(1500, PlayerDataManager.XP);
        Assert.Equal(300, PlayerDataManager.Arena);
    }

    [Fact]
    public void Leaderboard_lists_the_top_and_the_players_own_row_past_the_last()
    {
        Boot();
        PlayerDataManager.PlayerName = "local_player";
        PlayerDataManager.XP = 1500;
        SignIn();
        Input("tap PlayersTop");
        Assert.True(Active("GPGInfo") && Active("TopPlayersTitle") && !Active("TopArenaTitle"));
        Frames(0.1f);
        Assert.Equal("1.Player 1500 2", Row(0));
        Assert.Equal("2.  0", Row(1));
        Assert.Equal(Color.white, Named("Row0").GetComponent<GPGRow>().Name.color);

        for (int i = 0; i < 6; i++) GooglePlayManager.Instance.AddOtherPlayerScore(Board(PlayServices.LeaderboardId.ArenaTop), "p" + i, "Other" + i, 5000 - i);
        Input("tap ArenaTop");
        Frames(0.1f);
        Assert.True(Active("TopArenaTitle") && !Active("TopPlayersTitle"));
        Assert.Equal("1.Other0 5000 0", Row(0));
        Assert.Equal("7.Player 0 0", Row(4));
        Assert.NotEqual(Color.white, Named("Row0").GetComponent<GPGRow>().Name.color);
        Assert.Equal(Color.white, Named("Row4").GetComponent<GPGRow>().Name.color);

        Input("tap Today");
        Assert.False(Named("Today").GetComponent<Button>().interactable);
        Assert.True(Named("Week").GetComponent<Button>().interactable);
        Frames(0.1f);
        Assert.Equal("7.Player 0 0", Row(4));
    }

    [Fact]
    public void Achievements_unlock_and_increment_only_while_signed_in()
    {
        Boot();
        Frames(0.1f);
        var unlocker = Find<Achievement_Unlocker>();
        StatisticsManager.GetInstance().Kills = 7;
        unlocker.UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_headshot);
        unlocker.CheckAllAchievements();
        Assert.Empty(GooglePlayManager.Instance.unlockedAchievements);
        Assert.Empty(GooglePlayManager.Instance.achievementSteps);
        PlayServices.GetInstance().ShowAchievements();
        PlayServices.GetInstance().ShowLeaderboard();
        Assert.DoesNotContain(logs, l => l.StartsWith("GooglePlayManager: Show"));
        SignIn();
        unlocker.UnlockAchievement(Achievement_Unlocker.AchievementList.achievement_headshot);
        unlocker.CheckAllAchievements();
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_HEADSHOT_ID" }, GooglePlayManager.Instance.unlockedAchievements);
        Assert.Equal(7, GooglePlayManager.Instance.achievementSteps["YOUR_ACHIEVEMENT_KILLER_ID"]);
        Assert.Equal(3, GooglePlayManager.Instance.achievementSteps.Count);
        Input("tap AchievementsButton");
        PlayServices.GetInstance().ShowLeaderboard();
        Assert.Contains("GooglePlayManager: ShowAchievementsUI", logs);
        Assert.Contains("GooglePlayManager: ShowLeaderBoardsUI", logs);
    }

    [Fact]
    public void An_ad_is_shown_before_the_menu_while_online()
    {
        StartLevel(0);
        Assert.Contains("AndroidGoogleAnalytics: view LevelKill them", logs);
        Assert.False(PlayServices.GetInstance().isAdLoading);
        Input("tap BriefingOK");
        Input("tap PauseButton");
        Input("tap Quit");
        Input("tap EndGameContinue");
        Frames(0.1f);
        Assert.True(Active("Panel"));
        Assert.Contains("AndroidGoogleAnalytics: view AD", logs);
        Frames(1.5f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains(logs, l => l.StartsWith("AndroidGoogleAnalytics: event Player / Interrupt"));
    }

    [Fact]
    public void The_first_error_opens_the_send_dialog_and_mails_the_log()
    {
        Boot();
        AndroidSocialGate.SentMails.Clear();
        Debug.Log("hello log");
        Debug.LogError("boom");
        Debug.Log("after");
        AndroidDialog.HostAnswer = d => AndroidDialogResult.YES;
        Frames(0.1f);
        var csv = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Log.csv"));
        Assert.StartsWith("\"\",\"\",\"\",\"\"" + System.Environment.NewLine + "\"", csv);
        Assert.Contains("\"" + SystemInfo.deviceType + "\",\"" + SystemInfo.deviceModel + " " + SystemInfo.operatingSystem + "\"", csv);
        Assert.Contains("\"\",\"hello log\",\"\"", csv);
        Assert.Contains("\"Error\",\"boom\",\"", csv);
        Assert.DoesNotContain("after", csv);
        var mail = Assert.Single(AndroidSocialGate.SentMails);
        Assert.Equal("support@studio.example", mail.recipients);
        Assert.Contains("\"hello log\",\"\"<br /> \r\n", mail.body);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void An_altered_saved_value_in_the_menu_wipes_the_data()
    {
        Boot();
        PlayerDataManager.XP = 500;
        PlayerPrefs.SetInt("XP", 99999);
        Assert.Equal(99999, PlayerDataManager.XP);
        Frames(0.1f);
        Assert.Contains(logs, l => l.StartsWith("AndroidGoogleAnalytics: event Misc / Cheating"));
        Assert.Equal(" Cheating detected! Have fun!!", Find<MessageBox>().UI.text);
        Assert.Equal(0, PlayerDataManager.XP);
    }

    [Fact]
    public void An_altered_saved_value_in_a_level_kills_the_player()
    {
        StartLevel(0);
        PlayerPrefs.SetInt("Grenades", 99);
        Assert.Equal(99, PlayerDataManager.Grenades);
        Frames(0.1f);
        Assert.Equal(0, Find<Agent_Human>().Health);
        Assert.Contains(logs, l => l.StartsWith("AndroidGoogleAnalytics: event Misc / Cheating"));
        Assert.Contains(logs, l => l.StartsWith("AndroidGoogleAnalytics: event Player / Die"));
        Assert.False(PlayerPrefs.HasKey("Grenades#check"));
    }

    [Fact]
    public void Sign_in_needs_a_network_wipes_another_accounts_data_and_changes_user()
    {
        Boot();
        Application.internetReachability = NetworkReachability.NotReachable;
        SignIn();
        Assert.Contains("AndroidMessage: Network problem: Internet connection required to use Google Play Services", logs);
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayerDataManager.PlayerName = "someone_else";
        PlayerDataManager.CurrentLevel = 3;
        SignIn();
        Assert.Equal(0, PlayerDataManager.CurrentLevel);
        Assert.Equal("local_player", PlayerDataManager.PlayerName);
        PlayServices.GetInstance().ChangeUser();
        Assert.False(Active("UserInfo"));
        Frames(0.2f);
        Assert.True(Active("UserInfo"));
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
    }

    [Fact]
    public void A_leaderboard_that_fails_to_load_tells_why_signs_out_and_closes()
    {
        Boot();
        SignIn();
        Input("tap PlayersTop");
        Frames(0.1f);
        var board = Find<Leaderboard_Manager>();
        PlayServices.GetInstance().Logout();
        board.UpdateArenaLeaderboard();
        Frames(0.1f);
        Assert.Contains("AndroidMessage: Error loading leaderboard: Not signed in\n\nYou will be disconneted", logs);
        Assert.Null(Named("Table"));
        Application.internetReachability = NetworkReachability.NotReachable;
        board.UpdatePlayersLeaderboard();
        Frames(0.1f);
        Assert.Contains("AndroidMessage: Network problem: Internet connection required to use Google Play Services", logs);
    }

    [Fact]
    public void Offline_the_menu_loads_without_an_ad_and_the_loader_times_out()
    {
        StartLevel(0);
        Application.internetReachability = NetworkReachability.NotReachable;
        Input("tap BriefingOK");
        Input("tap PauseButton");
        Input("tap Quit");
        Input("tap EndGameContinue");
        Frames(0.5f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.DoesNotContain("AndroidGoogleAnalytics: view AD", logs);
        Frames(0.1f);
        PlayServices.GetInstance().ShowLoader("Wait", true, 0.5f);
        Assert.True(Active("Panel") && Active("Slider"));
        Assert.Equal(0.5f, Named("Slider").GetComponent<Slider>().value);
        Assert.Equal("Wait", Named("Message").GetComponent<Text>().text);
        Frames(19.5f);
        Assert.True(Active("Panel"));
        Frames(1);
        Assert.False(Active("Panel"));
    }

    [Fact]
    public void Only_a_real_error_opens_the_dialog_and_cancel_sends_nothing()
    {
        Boot();
        AndroidSocialGate.SentMails.Clear();
        Debug.LogError("[EGL] driver");
        Assert.Null(Find<AndroidDialog>());
        Debug.LogError("real");
        AndroidDialog.HostAnswer = d => AndroidDialogResult.NO;
        Frames(0.1f);
        Assert.Null(Find<AndroidDialog>());
        Assert.Empty(AndroidSocialGate.SentMails);
        Assert.False(Application.isQuitting);
        Assert.Contains("\"[EGL] driver\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Log.csv")));
    }
}
