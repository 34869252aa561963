using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamHighscore : MonoBehaviour {

	//  UI
	public bool                        SteamNotInitalized              = false;                    // when steam is not initalized on start
	public GameObject                  HighScoreMainmenuButton         = null;                     // Highscore Button
	public List<UILabel>               ScoreName                       = new List<UILabel>();      // Name of Steam User
	public List<UILabel>               ScoreValue                      = new List<UILabel>();      // Amound of the Highscore for the User
	public UILabel                     UserName                        = null;                     // Name of the User
	public UILabel                     UserStat                        = null;                     // Highscore of the User
	public UILabel                     UserRank                        = null;                     // Rank of the User
	//  Steam Highscore
	public SteamLeaderboardEntries_t   Entries;                                                    // Entries of the current steam board
	public CSteamID[]                  SteamID;                                                    // ID of the user
	public CallResult<LeaderboardFindResult_t>                 leaderboardFindCall;                // Callback for Steam Leaderboard
	public string                      LeaderboardName                 = "Steam_Leaderboard";      // Name of the Steam Leaderboard
	public static SteamLeaderboard_t   Board;                                                      // Steam Leaderboard Ref
	public CallResult<LeaderboardScoresDownloaded_t> globalscoresCall;                             // Callback for Scores of the Steam Leaderboard
	public int                         GobalscoresCount                = 0;                        // Amoung of Scores
	public SteamLeaderboardEntries_t   Gobalscores;                                                // Entrie Ref
	public List<LeaderboardEntry_t>    GlobalScoreList                 = new List<LeaderboardEntry_t>();// Entrie List
	public CallResult<LeaderboardScoresDownloaded_t> userscoreCall;                                // Callback for User Score
	public SteamLeaderboardEntries_t   UserScore;                                                  // Entrie Ref
	public static CallResult<LeaderboardScoreUploaded_t> scoreuploadCall;                          // Callback for Upload
	public LeaderboardEntry_t          UserScoreList;                                              // User Score Entrie


	//Instance
	private static SteamHighscore instance;

	//Return The Instance
	public static SteamHighscore GetSteamScore()
	{
		return instance;
	}

	//Set Instance
	void Awake()
	{
		instance = this;
	}

	//Get The Current Highscore
	void Start () {
        // Runs again on every call to Start, so re-enabling these buttons is repeated each time
        // the board is shown or retried.
        foreach (UIButtonPlayAnimation LButton in HighScoreMainmenuButton.GetComponents<UIButtonPlayAnimation>())
            LButton.enabled = true;
        //First Check and Add Steam Stuff. Because When Steam is not Start Now then later
		if (SteamManager.Initialized) {

			//Get Current User ID
			SteamID = new CSteamID[1];
			// Kept as a one-element array because DownloadLeaderboardEntriesForUsers takes an
			// array of IDs; its count argument below must stay 1.
			SteamID[0] = SteamUser.GetSteamID();

			//Set CallBacks
			leaderboardFindCall = CallResult<LeaderboardFindResult_t>.Create(LeaderboardFind);
			globalscoresCall    = CallResult<LeaderboardScoresDownloaded_t>.Create(GlobalScoreFind);
			userscoreCall       = CallResult<LeaderboardScoresDownloaded_t>.Create(UserScoreFind);
			scoreuploadCall     = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardUpload);

			//Search Current Board and Set Scorescall and UserScore Calls
			SteamAPICall_t call = SteamUserStats.FindLeaderboard(LeaderboardName);
			leaderboardFindCall.Set(call);
		} else {
			SteamNotInitalized = true;
		}
	}

	//Recheck Steam Highscores
	void OnEnable() {
		// OnEnable runs before Start on first activation, so the null check skips the lookup until
		// Start has created the CallResults.
		if (SteamManager.Initialized && leaderboardFindCall != null) {
			SteamAPICall_t call = SteamUserStats.FindLeaderboard(LeaderboardName);
			leaderboardFindCall.Set (call);
		}
	}

	void Update()
	{
		//Logic for Steam Start
		if (SteamNotInitalized) {
			//Check if Steam is Now Started
			if (SteamManager.Initialized) {
				//Start SteamHighscore
				Start();
				SteamNotInitalized = false;
			} else {
				SteamNotInitalized = true;
			}
		}
	}

	//Show Leaderboard as Button is Clicked
	public void ShowLeaderboard()
	{
		// Start re-issues the board lookup, so the labels are filled now with cached data and
		// again when the downloads arrive.
		Start ();
		PrintScore ();
	}

	//Set Score
	public void PrintScore()
	{
		if (SteamManager.Initialized) {
			//Set Scores
			for (int i = ScoreName.Count-1; i >= 0; i--)
			{
				if (GlobalScoreList.Count > i)
				{
					ScoreName [i].text = SteamFriends.GetFriendPersonaName (GlobalScoreList [i].m_steamIDUser);
					ScoreValue [i].text = "" + GlobalScoreList [i].m_nScore;
				} else {
					ScoreName [i].text = "...";
					ScoreValue [i].text = "...";
				}
			}
			//Set User Stats
			UserName.text = SteamFriends.GetFriendPersonaName (SteamID [0]);
			// A score of zero or below counts as no entry, and shows placeholders instead.
			if (UserScoreList.m_nScore > 0) {
				UserStat.text = "" + UserScoreList.m_nScore;
				UserRank.text = "" + UserScoreList.m_nGlobalRank;
			} else {
				UserStat.text = "...";
				UserRank.text = "...";
			}
		}
	}
	
	//Scores From Leaderboard Download
	private void OnLeaderboardFind()
	{
		//Download Score of Top10
		SteamAPICall_t call = SteamUserStats.DownloadLeaderboardEntries(Board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, 10);
		globalscoresCall.Set(call);
		//Download Score of the User
		call = SteamUserStats.DownloadLeaderboardEntriesForUsers (Board, SteamID, 1);
		userscoreCall.Set(call);
	}

	//Upload Score
	private void OnLeaderboardUpload(LeaderboardScoreUploaded_t Callback, bool failure)
	{
		if (!failure)
            Debug.Log("Leaderboard Upload " + Callback.m_nScore);
        else
			Debug.Log ("UserScoreFind Failed");
	}

	//Get Scores From Leaderboard
	private void LeaderboardFind(LeaderboardFindResult_t Callback, bool failure)
	{
		if (!failure) {
			Board = Callback.m_hSteamLeaderboard;
			OnLeaderboardFind ();
		} else {
			Debug.Log ("LeaderboardFind Failed");
		}
	}

	//Get The Scores From Leaderboard
	private void GlobalScoreFind(LeaderboardScoresDownloaded_t Callback, bool failure)
	{
		if (!failure) {
			GobalscoresCount = Callback.m_cEntryCount;
			Gobalscores = Callback.m_hSteamLeaderboardEntries;
			// Cleared first so repeated downloads replace the list instead of appending
			// duplicates.
			GlobalScoreList.Clear ();
			for (int i = 0; i < Callback.m_cEntryCount; i++)
			{
				LeaderboardEntry_t pLeaderboardEntry = new LeaderboardEntry_t ();
				SteamUserStats.GetDownloadedLeaderboardEntry (Callback.m_hSteamLeaderboardEntries, i, out pLeaderboardEntry, null, 0);
				GlobalScoreList.Add(pLeaderboardEntry);	
			}
			Debug.Log ("GlobalScore");
			PrintScore ();
		} else {
			Debug.Log ("GlobalScoreFind Failed");
		}
	}

	//Get The Score of The User
	private void UserScoreFind(LeaderboardScoresDownloaded_t Callback, bool failure)
	{
		if (!failure)
		{
			UserScore = Callback.m_hSteamLeaderboardEntries;
			// Only one user was requested, so index 0 is the player's entry.
			SteamUserStats.GetDownloadedLeaderboardEntry (Callback.m_hSteamLeaderboardEntries, 0, out UserScoreList, null, 0);
			// The local score is only raised to match the online one, never lowered.
			if (Game.GetGame().GetGameProgress().GetScore() < (uint)UserScoreList.m_nScore)
				Game.GetGame().GetGameProgress().SetScore((uint)UserScoreList.m_nScore);
			Debug.Log ("UserScore " + UserScoreList.m_nScore  + " : " + UserScoreList.m_nGlobalRank);
			PrintScore();
		} else {
			Debug.Log ("UserScoreFind Failed");
		}
	}
}
