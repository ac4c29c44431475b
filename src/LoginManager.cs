/*
 * Keeps the account panel in step with the Google Play connection. OnEnable subscribes to the
 * connect, disconnect, player-update and ObscuredPrefs tamper events, and OnDestroy removes them.
 * If already signed in with network, OnEnable runs Connected at once. Connected shows the
 * signed-in UI, wipes local player data when the stored id differs from the signed-in player, and
 * loads leaderboards. The one-shot OnLeaderBoardsLoaded then merges the local XP and arena values
 * with the stored scores, keeping the higher of each, and writes the result to PlayerDataManager
 * and, when a local value was higher, to the service.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
public class LoginManager : MonoBehaviour {

    public GameObject AchievementsButton;
    public GameObject ArenaTop;
    public GameObject PlayersTop;
    public GameObject UserInfo;
    public GameObject Leaderboard;
    [Space(10)]
    public GameObject LoginTip;
    public GameObject LogoutTip;
    public RankIcon Icon;
    public Text PlayerName;

    /// <summary>
    /// Scores read from the two leaderboards for the signed-in player during the merge.
    /// </summary>
    int PlayerScore;
    int ArenaScore;

    void OnEnable()
    {
        // A detected ObscuredPrefs alteration calls Cheater, which sends an analytics event, shows
        // a message and calls PlayerDataManager.Exterminatus.
        ObscuredPrefs.onAlterationDetected += Cheater;
        UserInfo.SetActive(false);
        Singleton<StatisticsManager>.GetInstance().time = 0;
        Singleton<PlayServices>.GetInstance().HideLoader();
        GooglePlayConnection.ActionPlayerConnected += Connected;
        GooglePlayConnection.ActionPlayerDisconnected += Disconnected;
        PlayerDataManager.UpdatePlayer += UpdatePlayer;
        // An already-connected session with network gets the signed-in UI here, without waiting
        // for ActionPlayerConnected.
        if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Connected();
        }
    }

    private void Cheater()
    {
        Singleton<PlayServices>.GetInstance().AnalyticsSendEvent("Misc", "Cheating");
        SingletonTemporary<MessageBox>.GetInstance().ShowMessage("Cheating detected! Have fun!");
        PlayerDataManager.Exterminatus();
    }

    void OnDestroy()
    {
        GooglePlayConnection.ActionPlayerConnected -= Connected;
        GooglePlayConnection.ActionPlayerDisconnected -= Disconnected;
        PlayerDataManager.UpdatePlayer -= UpdatePlayer;
        ObscuredPrefs.onAlterationDetected -= Cheater;
    }

    void UpdatePlayer()
    {
    }

    #region UI

    public void LoginLogout()
    {
        Singleton<PlayServices>.GetInstance().LoginLogout();
    }

    public void ShowAchievements()
    {
        Singleton<PlayServices>.GetInstance().ShowAchievements();
    }
    #endregion 

    void Connected()
    {
        LoginTip.SetActive(false);
        LogoutTip.SetActive(true);
        PlayerName.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
        // PlayerName holds the Play Games player id; when a different account signs in, local data
        // goes through Exterminatus before the new id is stored.
        if (PlayerDataManager.PlayerName != SA_Singleton<GooglePlayManager>.Instance.player.playerId)
        {
            PlayerDataManager.Exterminatus();
            PlayerDataManager.PlayerName = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
        }
        Singleton<PlayServices>.GetInstance().ShowLoader("Receiving player data...");
        GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
        SA_Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
        AchievementsButton.SetActive(true);
        ArenaTop.SetActive(true);
        PlayersTop.SetActive(true);
        UserInfo.SetActive(true);
        AchievementsButton.GetComponentInParent<UpdatePanelSize>().SetTransform();
    }

    void Disconnected()
    {
        AchievementsButton.SetActive(false);
        ArenaTop.SetActive(false);
        PlayersTop.SetActive(false);
        UserInfo.SetActive(false);
        Leaderboard.SetActive(false);
        LoginTip.SetActive(true);
        LogoutTip.SetActive(false);
    }

    void OnLeaderBoardsLoaded(GooglePlayResult result)
    {
        Singleton<PlayServices>.GetInstance().HideLoader();
        GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
        if (result.isSuccess)
        {
            GPLeaderBoard playersTopBoard = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(Singleton<PlayServices>.GetInstance().GetLeaderboardId(PlayServices.LeaderboardId.PlayersTop));
            GPLeaderBoard arenaTopBoard = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(Singleton<PlayServices>.GetInstance().GetLeaderboardId(PlayServices.LeaderboardId.ArenaTop));
            PlayerScore = 0;
            ArenaScore = 0;
            // Both boards are read as all-time global scores.
            PlayerScore = (int)playersTopBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score;
            ArenaScore = (int)arenaTopBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score;
            // A zero is posted to each board ahead of the comparison; PostScore does nothing
            // unless connected.
            Singleton<PlayServices>.GetInstance().PostScore(0, PlayServices.LeaderboardId.PlayersTop);
            Singleton<PlayServices>.GetInstance().PostScore(0, PlayServices.LeaderboardId.ArenaTop);
            Debug.Log(PlayerDataManager.XP);
            Debug.Log(PlayerScore);
            // Local values win when either one is higher. For example, local XP 1200 against a
            // stored 900, with local arena 50 against a stored 80, posts 1200 and 80, and both
            // become the local values.
            if (PlayerDataManager.XP > PlayerScore || PlayerDataManager.Arena > ArenaScore)
            {
                PlayerScore = Mathf.Max(PlayerScore, PlayerDataManager.XP);
                ArenaScore = Mathf.Max(ArenaScore, PlayerDataManager.Arena);
                Singleton<PlayServices>.GetInstance().PostScore(PlayerScore, PlayServices.LeaderboardId.PlayersTop);
                Singleton<PlayServices>.GetInstance().PostScore(ArenaScore, PlayServices.LeaderboardId.ArenaTop);
                Icon.Value = Singleton<StatisticsManager>.GetInstance().GetLevelByXP(PlayerScore);
                PlayerDataManager.XP = PlayerScore;
                PlayerDataManager.Arena = ArenaScore;
            }
            else
            {
                // Otherwise the stored scores replace the local ones, and the rank icon follows
                // the level for PlayerScore.
                Icon.Value = Singleton<StatisticsManager>.GetInstance().GetLevelByXP(PlayerScore);
                PlayerDataManager.XP = PlayerScore;
                PlayerDataManager.Arena = ArenaScore;
            }
        }
        else
        {
            // A failed leaderboard load shows a network message and signs out.
            AndroidMessage.Create("Connection required!", "Network connection required to use Google Play Games service in this game.");
            Singleton<PlayServices>.GetInstance().Logout();
        }        
    }
}
