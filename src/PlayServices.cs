/*
 * A singleton front for Google Play Games sign-in, leaderboards and achievements, Google
 * Analytics, AdMob interstitials and a shared loading overlay. Leaderboard ids come from an
 * embedded games-ids XML string. It is parsed into a list of string nodes on Awake and searched by
 * name fragments. Sign-in, score submission and ad loading each attach a handler to the library
 * event, and the handler detaches itself. ShowLoader and HideLoader are called from the other
 * classes; each ShowLoader starts a 20-second timeout that hides the overlay, and HideLoader stops
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Xml;
using I2.Loc;

public class PlayServices : Singleton<PlayServices> {

    /// <summary>
    /// Selects which resource entry GetLeaderboardId returns.
    /// </summary>
    public enum LeaderboardId
    {
        ArenaTop = 0,
        PlayersTop = 1,
    }

    const string d = "PlayServices ";

    /// <summary>
    /// GetLeaderboardId depends on the leaderboard entries' name attributes containing
    /// "leaderboard" together with "arena" or "players".
    /// </summary>
    const string res =
    @"<?xml version=""1.0"" encoding=""utf-8""?>
	<!--
	Google Play game services IDs.
	Save this file as res/values/games-ids.xml in your project.
	-->
	<resources>
	<string name=""app_id"">YOUR_APP_ID</string>
	<string name=""achievement_headshot"">YOUR_ACHIEVEMENT_HEADSHOT_ID</string>
	<string name=""achievement_break_it"">YOUR_ACHIEVEMENT_BREAK_IT_ID</string>
	<string name=""achievement_stay_away"">YOUR_ACHIEVEMENT_STAY_AWAY_ID</string>
	<string name=""achievement_clear_hands"">YOUR_ACHIEVEMENT_CLEAR_HANDS_ID</string>
	<string name=""achievement_speed_run"">YOUR_ACHIEVEMENT_SPEED_RUN_ID</string>
	<string name=""achievement_early_bird"">YOUR_ACHIEVEMENT_EARLY_BIRD_ID</string>
	<string name=""achievement_killer"">YOUR_ACHIEVEMENT_KILLER_ID</string>
	<string name=""achievement_assassin"">YOUR_ACHIEVEMENT_ASSASSIN_ID</string>
	<string name=""achievement_ironhanded"">YOUR_ACHIEVEMENT_IRONHANDED_ID</string>
	<string name=""achievement_arena_monster"">YOUR_ACHIEVEMENT_ARENA_MONSTER_ID</string>
	<string name=""achievement_arena_hero"">YOUR_ACHIEVEMENT_ARENA_HERO_ID</string>
	<string name=""achievement_arena_legend"">YOUR_ACHIEVEMENT_ARENA_LEGEND_ID</string>
	<string name=""achievement_arena_survivor"">YOUR_ACHIEVEMENT_ARENA_SURVIVOR_ID</string>
	<string name=""achievement_arena_dodger"">YOUR_ACHIEVEMENT_ARENA_DODGER_ID</string>
	<string name=""achievement_arena_immortal"">YOUR_ACHIEVEMENT_ARENA_IMMORTAL_ID</string>
	<string name=""leaderboard_top_arena"">YOUR_LEADERBOARD_TOP_ARENA_ID</string>
	<string name=""leaderboard_top_players"">YOUR_LEADERBOARD_TOP_PLAYERS_ID</string>
	</resources>";

    /// <summary>
    /// Loader is the first child of the scene object named Loader, Message is the Localize on its
    /// first child, and slider is its Slider child. All stay null if no such object exists.
    /// </summary>
    GameObject Loader; Localize Message;

    Slider slider;

    /// <summary>
    /// AdLoaded is set when an interstitial finishes loading and cleared when one is shown.
    /// </summary>
    bool AdLoaded;

    public bool isAdLoading;

    public List<XmlNode> resources;

    public void AnalyticsInit()
    {
        Debug.Log(d + "Init analytics");
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SetTrackerID("UA-XXXXXXXX-X");
        SA_Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
    }
    public void AnalyticsSendView(string viewName)
    {
        Debug.Log(d + "Try to send " + viewName + " view");
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendView(viewName);
    }
    public void AnalyticsSendEvent(string category, string action)
    {
        Debug.Log(d + "Try to send " + category + " " + action);
        // DateTime.Now as a string fills the third SendEvent argument.
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(category, action, DateTime.Now.ToString());
    }

    public string GetLeaderboardId(LeaderboardId id)
    {
        // Resources are parsed on first need if Init has not run yet.
        resources = resources ?? LoadResources();
        switch (id)
        {
            case LeaderboardId.ArenaTop:
                // Find returns the first node whose name contains both fragments.
                return resources.Find(query => query.Attributes["name"].Value.Contains("arena") && query.Attributes["name"].Value.Contains("leaderboard")).InnerText;
            case LeaderboardId.PlayersTop:
                return resources.Find(query => query.Attributes["name"].Value.Contains("players") && query.Attributes["name"].Value.Contains("leaderboard")).InnerText;
        }
        // Reached only for values outside the enum.
        return string.Empty;
    }

    void Awake()
    {
        // Init runs first so the overlay references exist when HideLoader hides the overlay at
        // startup.
        Init();
        AnalyticsInit();
        AnalyticsSendView("Main Menu");
        HideLoader();
    }

    public void PrepareAD()
    {
        Debug.Log(d + "AD preparing...");
        SA_Singleton<AndroidAdMobController>.Instance.Init("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
        SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
        // isAdLoading is raised only while the network is reachable, though the load request is
        // issued either way.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            isAdLoading = true;
        }
        SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
    }

    void OnInterstisialsLoaded()
    {
        SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded -= OnInterstisialsLoaded;
        Debug.Log(d + "AD Loaded");
        AdLoaded = true;
        isAdLoading = false;
    }

    public bool ShowAD()
    {
        Debug.Log(d + "Show AD");
        if (AdLoaded)
        {
            AnalyticsSendView("AD");
            SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
            // A shown ad is consumed and the next one is requested at once; false means nothing
            // was ready.
            AdLoaded = false;
            PrepareAD();
            return true;
        }
        return false;
    }

    void Init()
    {
        resources = LoadResources();
        GameObject loaderobj = GameObject.Find("Loader");
        if (loaderobj == null)
        {
            // Without a Loader object only the resources are set; ShowLoader and HideLoader retry
            // Init on later calls.
            return;
        }
        Loader = loaderobj.transform.GetChild(0).gameObject;

        Message = Loader.transform.GetChild(0).gameObject.GetComponent<Localize>();

        slider = Loader.transform.FindChild("Slider").GetComponent<Slider>();

    }

    void LoginCheck()
    {
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            Login();
        }
    }

    public void LoginLogout()
    {
        // DefaultLogin handles the disconnected state itself; otherwise a connected session is
        // logged out and any other state attempts a login.
        if (!DefaultLogin())
        {
            if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
            {
                Login();
            }
            else
            {
                Logout();
            }
        }
    }

    public void Login()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AndroidMessage.Create("Network problem", "Internet connection required to use Google Play Services");
            return;
        }
        ShowLoader("Connecting...");
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        SA_Singleton<GooglePlayConnection>.Instance.connect();
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        // The overlay is hidden and the handler detached on every result.
        HideLoader();
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        if (result.IsSuccess)
        {
            Debug.Log(d + "Login Success");
        }
        else
        {
            Debug.Log(d + "Login Error");
            // A few result codes get a dialog with the text shown; other failures are only logged.
            switch ((int)result.code)
            {
                case 12:
                    AndroidMessage.Create("Connection Error", "Date or time invalid");
                    break;
                case 15:
                    AndroidMessage.Create("Connection Error", "Invalid Account");
                    break;
                case 11:
                    AndroidMessage.Create("Connection Error", "License check failed");
                    break;
                case 7:
                    AndroidMessage.Create("Connection Error", "Nework Error");
                    break;

                case 1:
                case 2:
                case 3:
                case 9:
                case 13:
                    AndroidMessage.Create("Connection Error", "Check Google Play Services updates and try again");
                    break;
            }
        }
    }

    public bool DefaultLogin()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED)
        {
            Login();
            return true;
        }
        return false;
    }

    public void Logout()
    {
        SA_Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
    }

    public void ChangeUser()
    {
        Logout();
        LoginCheck();
    }

    public void ShowAchievements()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
        }
    }

    public void ShowLeaderboard()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
        }
    }

    public void PostScore(int score, LeaderboardId id)
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            // Each submission shows the loader and attaches OnScoreSubmited, which detaches itself
            // and hides the loader on the result; when not connected nothing is posted.
            ShowLoader("Sync player score... Please be patient!");
            GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(GetLeaderboardId(id), score);
        }
    }

    void OnScoreSubmited(GooglePlayResult result)
    {
        HideLoader();
        GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
        if (!result.isSuccess)
        {
            AndroidMessage.Create("Score updating error", "Score cannot be submited, try reconnect");
        }
    }

    public void ShowLoader(string text, bool showslider = false, float slidervalue = 0)
    {
        // Missing overlay references trigger Init, which also reloads the resources.
        if(Loader == null || Message == null)
        {
            Init();
        }
        if (Message != null)
        {
            // The text goes to Localize.SetTerm, so it acts as a localization term.
            Message.SetTerm(text);
        }
        if (Loader != null)
        {
            Loader.SetActive(true);
        }
        if (slider != null)
        {
            slider.gameObject.SetActive(showslider);
            slider.value = slidervalue;
        }
        // Each call starts another 20-second timeout; HideLoader stops them all.
        StartCoroutine(LoaderTimeout());
    }

    public void HideLoader()
    {
        // StopAllCoroutines ends every pending LoaderTimeout and any other coroutine on this
        // component.
        StopAllCoroutines();
        if (Loader == null)
        {
            Init();
        }
        if (Loader != null)
        {
            Loader.SetActive(false);
        }
    }

    IEnumerator LoaderTimeout()
    {
        yield return new WaitForSeconds(20);
        Debug.Log(d + "Loader Timeout");
        HideLoader();
    }

    List<XmlNode> LoadResources()
    {
        List<XmlNode> list = new List<XmlNode>();
        // http://msdn.microsoft.com/en-US/library/system.xml.xmldocument.aspx
        XmlDocument xDoc = new XmlDocument();

        // http://msdn.microsoft.com/en-US/library/system.xml.xmldocument.loadxml.aspx
        xDoc.LoadXml(res);

        XmlNode root = xDoc.DocumentElement;
        foreach (XmlNode node in root.ChildNodes)
        {
            // Only element children named string that have a name attribute are kept; comments and
            // other nodes are skipped.
            if (node.Name.Equals("string") && node.Attributes["name"] != null)
            {
                list.Add(node);
            }
        }
        return list;
    }
}
