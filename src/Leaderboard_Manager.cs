/*
 * Shows a Google Play top-scores table for either the players or the arena leaderboard. Each
 * Update method blanks the rows, switches the title and subscribes a one-shot handler to
 * ActionScoreRequestReceived. It then requests as many scores as there are rows. The handler
 * unsubscribes, hides the loader, and either fills the table or reports the error and logs out.
 * The time-span and group buttons change the shared filter fields and reload whichever board's
 * title is active, so the active title also records which board is current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard_Manager : MonoBehaviour
{
    /// <summary>
    /// Prefix for this class's log messages.
    /// </summary>
    private const string d = "Leaderboard_Manager ";
    /// <summary>
    /// Rows are the child GPGRow components in transform order; Colors holds three SetUIColor
    /// entries per row, for position, name and score.
    /// </summary>
    private List<GPGRow> Rows = new List<GPGRow>();
    private List<SetUIColor> Colors = new List<SetUIColor>();

    public GameObject TopPlayersTitle;
    public GameObject TopArenaTitle;

    public Button Today;
    public Button Week;
    public Button AllTime;
    public Button Friends;
    public Button Global;

    GPLeaderBoard Data;
    GPScore Entry;
    GPCollectionType Group;
    /// <summary>
    /// Filter state used both for the request and by FillTable; Group keeps its enum default until
    /// a group button is pressed.
    /// </summary>
    GPBoardTimeSpan TimeSpan = GPBoardTimeSpan.ALL_TIME;

    void CollectRows()
    {
        // Each child must carry a GPGRow whose Position, Name and Score objects have a SetUIColor.
        foreach (Transform trans in transform)
        {
            GPGRow row = trans.GetComponent<GPGRow>();
            Rows.Add(row);
            Colors.Add(row.Position.gameObject.GetComponent <SetUIColor>());
            Colors.Add(row.Name.gameObject.GetComponent<SetUIColor>());
            Colors.Add(row.Score.gameObject.GetComponent<SetUIColor>());
        }
    }

    void ResetTable()
    {
        Singleton<PlayServices>.GetInstance().ShowLoader("Loading...");
        // Rows are gathered on first use, since Rows.Count also sets how many scores are
        // requested.
        if(Rows.Count == 0 || Colors.Count == 0)
        {
            CollectRows();
        }
        for (int i = 0; i < Colors.Count; i++)
        {
            Colors[i].UpdateUIColor();
        }

        for (int i = 0; i < Rows.Count; i++)
        {
            // Each row is blanked to its rank label with an empty name and score -1, e.g. index 0
            // shows "1.", until scores arrive.
            Rows[i].SetRow((i + 1).ToString() + ".", string.Empty,-1,false);
        }
    }
    public void UpdatePlayersLeaderboard()
    {
        GameObject.Find("UI").transform.FindChild("GPGInfo").gameObject.SetActive(true);
        GameObject.Find("UI").transform.FindChild("GPGInfo/GPGInfo").gameObject.SetActive(true);

        ResetTable();
        TopPlayersTitle.SetActive(true);
        TopArenaTitle.SetActive(false);
        
        // The handler is attached before LoadTopScores is called and detaches itself on the first
        // response.
        GooglePlayManager.ActionScoreRequestReceived += OnPlayersLeaderBoardsLoaded;

        // Requests one score per row for the current time span and group.
        SA_Singleton<GooglePlayManager>.Instance.LoadTopScores(Singleton<PlayServices>.GetInstance().GetLeaderboardId(PlayServices.LeaderboardId.PlayersTop), TimeSpan, Group, Rows.Count);
    }

    public void UpdateArenaLeaderboard()
    {
        GameObject.Find("UI").transform.FindChild("GPGInfo").gameObject.SetActive(true);
        GameObject.Find("UI").transform.FindChild("GPGInfo/GPGInfo").gameObject.SetActive(true);

        ResetTable();
        TopPlayersTitle.SetActive(false);
        TopArenaTitle.SetActive(true);
        GooglePlayManager.ActionScoreRequestReceived += OnArenaLeaderBoardsLoaded;

        SA_Singleton<GooglePlayManager>.Instance.LoadTopScores(Singleton<PlayServices>.GetInstance().GetLeaderboardId(PlayServices.LeaderboardId.ArenaTop), TimeSpan, Group, Rows.Count);
    }

    void ErrorLoading(string errormessage)
    {
        Debug.Log(d + "Error loading");
        // Without network the message names the connection; otherwise the service's own message is
        // shown. In both cases the player is logged out and the leaderboard's parent panel is
        // hidden.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AndroidMessage.Create("Network problem", "Internet connection required to use Google Play Services");
        }
        else
        {
            AndroidMessage.Create("Error loading leaderboard", errormessage + "\n\nYou will be disconneted");
        }
        Singleton<PlayServices>.GetInstance().Logout();
        transform.parent.gameObject.SetActive(false);
    }

    void FillTable(PlayServices.LeaderboardId id)
    {
        Data = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(Singleton<PlayServices>.GetInstance().GetLeaderboardId(id));
        // The player's own entry is read first; with no entry, rank 0 matches no row and also
        // skips the below-the-table case.
        Entry = Data.GetCurrentPlayerScore(TimeSpan, Group);
        int currentrank = 0;
        long currentscore = 0;
        if(Entry != null) {
            currentrank = Entry.rank;
            currentscore = Entry.score;
        }
        for (int i = 0; i < Rows.Count; i++)
        {
            // Ranks are fetched by 1-based position; a missing entry leaves that row as ResetTable
            // blanked it, and the player's row inside the table is drawn in white.
            Entry = Data.GetScore(i + 1, TimeSpan, Group);
            if (Entry != null)
            {
                if ((i + 1) == currentrank)
                {
                    Rows[i].Name.color = Color.white;
                    Rows[i].Score.color = Color.white;
                    Rows[i].Position.color = Color.white;
                }
                // The last SetRow argument is true only for the players board.
                Rows[i].SetRow((i + 1).ToString() + ".", SA_Singleton<GooglePlayManager>.Instance.GetPlayerById(Entry.playerId).name, (int)Entry.score,id == PlayServices.LeaderboardId.PlayersTop);
            }
        }
        // A player ranked below the table replaces the last row: with 10 rows and rank 37, row 10
        // shows "37." with the player's name and score in white.
        if (currentrank > Rows.Count && currentrank != 0)
        {
            Rows[Rows.Count - 1].Name.color = Color.white;
            Rows[Rows.Count - 1].Score.color = Color.white;
            Rows[Rows.Count - 1].Position.color = Color.white;
            Rows[Rows.Count - 1].SetRow(currentrank.ToString() + ".", SA_Singleton<GooglePlayManager>.Instance.player.name, (int)currentscore,id == PlayServices.LeaderboardId.PlayersTop);
        }
    }

    void OnArenaLeaderBoardsLoaded(GooglePlayResult result)
    {
        Debug.Log(d + "Arena Top loaded");
        // Detached on the first response, success or failure, so each request is handled once.
        GooglePlayManager.ActionScoreRequestReceived -= OnArenaLeaderBoardsLoaded;
        Singleton<PlayServices>.GetInstance().HideLoader();
        if (result.isSuccess)
        {
            FillTable(PlayServices.LeaderboardId.ArenaTop);
        }
        else
        {
            ErrorLoading(result.message);
        }
    }

    void OnPlayersLeaderBoardsLoaded(GooglePlayResult result)
    {
        Debug.Log(d + "Players Top loaded");
        GooglePlayManager.ActionScoreRequestReceived -= OnPlayersLeaderBoardsLoaded;
        Singleton<PlayServices>.GetInstance().HideLoader();
        if (result.isSuccess)
        {
            FillTable(PlayServices.LeaderboardId.PlayersTop);
        }
        else
        {
            ErrorLoading(result.message);
        }
    }

    #region Time

    public void SetToday()
    {
        TimeSpan = GPBoardTimeSpan.TODAY;
        Today.interactable = false;
        Week.interactable = true;
        AllTime.interactable = true;
        UpdateCurrentLeaderboard();
    }
    public void SetWeek()
    {
        TimeSpan = GPBoardTimeSpan.WEEK;
        UpdateCurrentLeaderboard();
        Today.interactable = true;
        Week.interactable = false;
        AllTime.interactable = true;
    }
    public void SetAllTime()
    {
        TimeSpan = GPBoardTimeSpan.ALL_TIME;
        Today.interactable = true;
        Week.interactable = true;
        AllTime.interactable = false;
        UpdateCurrentLeaderboard();
    }
    #endregion

    #region Group
    public void SetFriends()
    {
        Group = GPCollectionType.FRIENDS;
        Friends.interactable = false;
        Global.interactable = true;
        UpdateCurrentLeaderboard();
    }
    public void SetAllUsers()
    {
        Group = GPCollectionType.GLOBAL;
        Friends.interactable = true;
        Global.interactable = false;
        UpdateCurrentLeaderboard();
    }
    #endregion

    /// <summary>
    /// The active title decides which board reloads; the two titles are checked separately, though
    /// the Update methods keep only one active.
    /// </summary>
    void UpdateCurrentLeaderboard()
    {
        if(TopPlayersTitle.activeSelf)
        {
            UpdatePlayersLeaderboard();
        }
        if (TopArenaTitle.activeSelf)
        {
            UpdateArenaLeaderboard();
        }
    }

}
