// Stand-in for the Android Native plugin (Google Play sign-in, leaderboards and achievements,
// in-app billing, AdMob interstitials, Google Analytics, native pop-ups and mail). There is no
// device or Google service here: sign-in gives one local player, leaderboards keep the scores
// submitted in this run (and other players' scores a host adds), the store sets up and lists its
// products but never sells anything, an interstitial loads at once and shows nothing, analytics and pop-ups are logged, a dialog waits
// for the host's answer, and mail is logged and kept. Service answers arrive on the next frame,
// as callbacks from the device would, so callers may subscribe right after their request.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---------------------------------------------------------------------------------------------
// Singleton base
// ---------------------------------------------------------------------------------------------

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}

	protected static bool HasInstance
	{
		get { return instance != null; }
	}

	// Runs the answer on the next frame, the way a callback from the device arrives.
	protected void AnswerNextFrame(Action answer)
	{
		StartCoroutine(Answer(answer));
	}

	private IEnumerator Answer(Action answer)
	{
		yield return null;
		answer();
	}
}

// ---------------------------------------------------------------------------------------------
// Google Play Games: connection
// ---------------------------------------------------------------------------------------------

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public const int SUCCESS = 0;

	public GooglePlayConnectionResult(int code)
	{
		this.code = code;
	}

	public int code { get; private set; }

	public bool IsSuccess
	{
		get { return code == SUCCESS; }
	}
}

public class GooglePlayer
{
	public GooglePlayer(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}

	public string playerId { get; private set; }
	public string name { get; private set; }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	// The one local player that signing in gives.
	internal static readonly GooglePlayer LocalPlayer = new GooglePlayer("local_player", "Player");

	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	private GPConnectionState current = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get { return HasInstance ? Instance.current : GPConnectionState.STATE_DISCONNECTED; }
	}

	public void connect()
	{
		if (current == GPConnectionState.STATE_CONNECTING)
			return;
		if (current == GPConnectionState.STATE_CONNECTED)
		{
			AnswerNextFrame(() => RaiseResult(new GooglePlayConnectionResult(GooglePlayConnectionResult.SUCCESS)));
			return;
		}
		current = GPConnectionState.STATE_CONNECTING;
		AnswerNextFrame(() =>
		{
			if (current != GPConnectionState.STATE_CONNECTING)
				return; // signed out meanwhile
			current = GPConnectionState.STATE_CONNECTED;
			Debug.Log("GooglePlayConnection: signed in as " + LocalPlayer.name);
			RaiseResult(new GooglePlayConnectionResult(GooglePlayConnectionResult.SUCCESS));
			if (ActionPlayerConnected != null)
				ActionPlayerConnected();
		});
	}

	internal void SignOut()
	{
		if (current == GPConnectionState.STATE_DISCONNECTED)
			return;
		bool wasConnected = current == GPConnectionState.STATE_CONNECTED;
		current = GPConnectionState.STATE_DISCONNECTED;
		Debug.Log("GooglePlayConnection: signed out");
		if (wasConnected && ActionPlayerDisconnected != null)
			ActionPlayerDisconnected();
	}

	private static void RaiseResult(GooglePlayConnectionResult result)
	{
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(result);
	}
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
	public void ClearDefaultAccount()
	{
		GooglePlayConnection.Instance.SignOut();
	}
}

// ---------------------------------------------------------------------------------------------
// Google Play Games: leaderboards and achievements
// ---------------------------------------------------------------------------------------------

public enum GPBoardTimeSpan
{
	ALL_TIME,
	WEEK,
	TODAY
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public class GooglePlayResult
{
	public GooglePlayResult(bool isSuccess, string message)
	{
		this.isSuccess = isSuccess;
		this.message = message;
	}

	public bool isSuccess { get; private set; }
	public string message { get; private set; }
}

public class GPScore
{
	public GPScore(string playerId, long score, int rank)
	{
		this.playerId = playerId;
		this.score = score;
		this.rank = rank;
	}

	public string playerId { get; private set; }
	public long score { get; private set; }
	// 1 for the best score; 0 when the player has no score on the board.
	public int rank { get; private set; }
}

// Every score here was submitted in this run, so it lies within today, this week and all time
// alike, and every player counts as a friend, so friends and global hold the same scores: the
// time span and collection asked for select the same entries.
public class GPLeaderBoard
{
	private readonly List<string> players = new List<string>();
	private readonly Dictionary<string, long> best = new Dictionary<string, long>();

	public GPLeaderBoard(string id)
	{
		this.id = id;
	}

	public string id { get; private set; }

	internal void Submit(string playerId, long score)
	{
		long old;
		if (!best.TryGetValue(playerId, out old))
		{
			players.Add(playerId);
			best[playerId] = score;
		}
		else if (score > old)
			best[playerId] = score;
	}

	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		List<string> order = Ranking();
		if (rank < 1 || rank > order.Count)
			return null;
		string playerId = order[rank - 1];
		return new GPScore(playerId, best[playerId], rank);
	}

	// Null when nobody is signed in; a score of 0 with rank 0 when the signed-in player has none.
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
			return null;
		string playerId = GooglePlayConnection.LocalPlayer.playerId;
		int index = Ranking().IndexOf(playerId);
		if (index < 0)
			return new GPScore(playerId, 0, 0);
		return new GPScore(playerId, best[playerId], index + 1);
	}

	// Highest score first; equal scores keep the order in which the players first submitted.
	private List<string> Ranking()
	{
		List<string> order = new List<string>(players);
		order.Sort((a, b) =>
		{
			int byScore = best[b].CompareTo(best[a]);
			return byScore != 0 ? byScore : players.IndexOf(a).CompareTo(players.IndexOf(b));
		});
		return order;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionScoreSubmited;
	public static event Action<GooglePlayResult> ActionScoreRequestReceived;
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	private readonly Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();

	// The achievements recorded in this run: unlocked ids, and steps added per incremental id.
	public readonly List<string> unlockedAchievements = new List<string>();
	public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

	// The signed-in player; null when nobody is signed in.
	public GooglePlayer player
	{
		get { return SignedIn ? GooglePlayConnection.LocalPlayer : null; }
	}

	private static bool SignedIn
	{
		get { return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED; }
	}

	public GooglePlayer GetPlayerById(string playerId)
	{
		GooglePlayer other;
		return playerId == GooglePlayConnection.LocalPlayer.playerId ? GooglePlayConnection.LocalPlayer : others.TryGetValue(playerId, out other) ? other : null;
	}

	// Other players on the service: a host may add their scores to a board.
	private readonly Dictionary<string, GooglePlayer> others = new Dictionary<string, GooglePlayer>();

	public void AddOtherPlayerScore(string leaderboardId, string playerId, string name, long score)
	{
		others[playerId] = new GooglePlayer(playerId, name);
		GetLeaderBoard(leaderboardId).Submit(playerId, score);
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		if (!leaderBoards.TryGetValue(leaderboardId, out board))
		{
			board = new GPLeaderBoard(leaderboardId);
			leaderBoards[leaderboardId] = board;
		}
		return board;
	}

	public void LoadLeaderBoards()
	{
		GooglePlayResult result = Result();
		AnswerNextFrame(() => Raise(ActionLeaderboardsLoaded, result));
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		GooglePlayResult result = Result();
		AnswerNextFrame(() => Raise(ActionScoreRequestReceived, result));
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		GooglePlayResult result = Result();
		if (result.isSuccess)
			GetLeaderBoard(leaderboardId).Submit(player.playerId, score);
		AnswerNextFrame(() => Raise(ActionScoreSubmited, result));
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!SignedIn)
			return;
		if (!unlockedAchievements.Contains(achievementId))
			unlockedAchievements.Add(achievementId);
		Debug.Log("GooglePlayManager: achievement unlocked " + achievementId);
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		if (!SignedIn)
			return;
		int steps;
		achievementSteps.TryGetValue(achievementId, out steps);
		achievementSteps[achievementId] = steps + numsteps;
		Debug.Log("GooglePlayManager: achievement " + achievementId + " +" + numsteps);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GooglePlayManager: ShowAchievementsUI");
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("GooglePlayManager: ShowLeaderBoardsUI");
	}

	private static GooglePlayResult Result()
	{
		return SignedIn ? new GooglePlayResult(true, "OK") : new GooglePlayResult(false, "Not signed in");
	}

	private static void Raise(Action<GooglePlayResult> action, GooglePlayResult result)
	{
		if (action != null)
			action(result);
	}
}

// ---------------------------------------------------------------------------------------------
// In-app billing
// ---------------------------------------------------------------------------------------------

public class GoogleProductTemplate
{
	public GoogleProductTemplate(string sku, string price, string priceCurrencyCode)
	{
		SKU = sku;
		this.price = price;
		this.priceCurrencyCode = priceCurrencyCode;
	}

	public string SKU { get; private set; }
	public string price { get; private set; }
	public string priceCurrencyCode { get; private set; }
}

public class BillingPurchase
{
	public BillingPurchase(string sku)
	{
		SKU = sku;
	}

	public string SKU { get; private set; }

	public override string ToString()
	{
		return SKU;
	}
}

public class BillingResult
{
	public BillingResult(bool isSuccess, string message, BillingPurchase purchase)
	{
		this.isSuccess = isSuccess;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get; private set; }
	public string message { get; private set; }
	public BillingPurchase purchase { get; private set; }
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	// Nothing is ever bought here; a test alone may add a purchase.
	public readonly List<BillingPurchase> purchases = new List<BillingPurchase>();

	public bool IsProductPurchased(string sku)
	{
		return purchases.Exists(p => p.SKU == sku);
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
#pragma warning disable 0067 // nothing is bought, so nothing is consumed
	public static event Action<BillingResult> ActionProductConsumed;
#pragma warning restore 0067

	private readonly List<string> skus = new List<string>();
	private readonly AndroidInventory _inventory = new AndroidInventory();
	private bool setupPending;

	public AndroidInventory inventory
	{
		get { return _inventory; }
	}

	public void AddProduct(string sku)
	{
		if (!skus.Contains(sku))
			skus.Add(sku);
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		loadStore();
	}

	public void loadStore()
	{
		if (setupPending)
			return;
		setupPending = true;
		AnswerNextFrame(() =>
		{
			setupPending = false;
			Raise(ActionBillingSetupFinished, new BillingResult(true, "Billing set up", null));
		});
	}

	public void retrieveProducDetails()
	{
		AnswerNextFrame(() =>
		{
			foreach (string sku in skus)
				if (!_inventory.products.Exists(p => p.SKU == sku))
					_inventory.products.Add(new GoogleProductTemplate(sku, "0.00", "USD"));
			Raise(ActionRetrieveProducsFinished, new BillingResult(true, "Product details retrieved", null));
		});
	}

	public void purchase(string sku)
	{
		Debug.Log("AndroidInAppPurchaseManager: purchase " + sku + " not completed (no store here)");
		AnswerNextFrame(() => Raise(ActionProductPurchased, new BillingResult(false, "Purchase of " + sku + " not completed", null)));
	}

	private static void Raise(Action<BillingResult> action, BillingResult result)
	{
		if (action != null)
			action(result);
	}
}

// ---------------------------------------------------------------------------------------------
// Ads and analytics
// ---------------------------------------------------------------------------------------------

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public event Action OnInterstitialLoaded;

	public void Init(string adUnitId)
	{
		Debug.Log("AndroidAdMobController: Init " + adUnitId);
	}

	public void LoadInterstitialAd()
	{
		AnswerNextFrame(() =>
		{
			if (OnInterstitialLoaded != null)
				OnInterstitialLoaded();
		});
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("AndroidAdMobController: ShowInterstitialAd (nothing shown)");
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void SetTrackerID(string trackingId)
	{
		Debug.Log("AndroidGoogleAnalytics: tracker " + trackingId);
	}

	public void StartTracking()
	{
		Debug.Log("AndroidGoogleAnalytics: start tracking");
	}

	public void SendView(string appScreen)
	{
		Debug.Log("AndroidGoogleAnalytics: view " + appScreen);
	}

	public void SendEvent(string category, string action, string label)
	{
		Debug.Log("AndroidGoogleAnalytics: event " + category + " / " + action + " / " + label);
	}
}

// ---------------------------------------------------------------------------------------------
// Native pop-ups and mail
// ---------------------------------------------------------------------------------------------

public class AndroidMessage
{
	private AndroidMessage(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public string title { get; private set; }
	public string message { get; private set; }

	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("AndroidMessage: " + title + ": " + message);
		return new AndroidMessage(title, message);
	}
}

public enum AndroidDialogResult
{
	YES,
	NO
}

// A yes / no pop-up. The host answers it: while HostAnswer is set, each open dialog is answered
// with what it returns on the next frame; otherwise the dialog stays open until Answer is called.
public class AndroidDialog : MonoBehaviour
{
	public static Func<AndroidDialog, AndroidDialogResult> HostAnswer;

	public event Action<AndroidDialogResult> ActionComplete;

	public string title { get; private set; }
	public string message { get; private set; }
	public string yes { get; private set; }
	public string no { get; private set; }

	private bool answered;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		GameObject go = new GameObject("AndroidDialog");
		DontDestroyOnLoad(go);
		AndroidDialog dialog = go.AddComponent<AndroidDialog>();
		dialog.title = title;
		dialog.message = message;
		dialog.yes = yes;
		dialog.no = no;
		Debug.Log("AndroidDialog: " + title + ": " + message + " [" + yes + " / " + no + "]");
		return dialog;
	}

	public void Answer(AndroidDialogResult result)
	{
		if (answered)
			return;
		answered = true;
		if (ActionComplete != null)
			ActionComplete(result);
		Destroy(gameObject);
	}

	private void Update()
	{
		if (HostAnswer != null)
			Answer(HostAnswer(this));
	}
}

public static class AndroidSocialGate
{
	public class Mail
	{
		public Mail(string chooserTitle, string body, string subject, string recipients)
		{
			this.chooserTitle = chooserTitle;
			this.body = body;
			this.subject = subject;
			this.recipients = recipients;
		}

		public string chooserTitle { get; private set; }
		public string body { get; private set; }
		public string subject { get; private set; }
		public string recipients { get; private set; }
	}

	// Every mail sent in this run, oldest first.
	public static readonly List<Mail> SentMails = new List<Mail>();

	public static void SendMail(string chooserTitle, string body, string subject, string recipients)
	{
		SentMails.Add(new Mail(chooserTitle, body, subject, recipients));
		Debug.Log("AndroidSocialGate: mail \"" + subject + "\" to " + recipients);
	}
}
