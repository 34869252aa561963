// Stand-in for the Steam client and its leaderboard server (the Steamworks wrapper's API and
// SteamManager). One local user, whose persona name is the OS user name; leaderboards live in memory.
// Each call's result is handed to the CallResult callback when Set is called.
using System;
using System.Collections.Generic;

public static class SteamManager
{
    /// <summary>True: the Steam client is up. A test may set it false.</summary>
    public static bool Initialized = true;
}

namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public int m_nScore;
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodForceUpdate = 2
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0
    }

    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_func;

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            CallResult<T> result = new CallResult<T>();
            result.m_func = func;
            return result;
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            object result;
            bool found = SteamUserStats.ms_results.TryGetValue(hAPICall.m_SteamAPICall, out result) && result is T;
            SteamUserStats.ms_results.Remove(hAPICall.m_SteamAPICall);
            // The callback runs at once, inside Set, and the stored result is removed so a handle
            // serves one Set; Steam instead calls it later from SteamAPI.RunCallbacks.
            m_func(found ? (T)result : default(T), !found);
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            // A fixed ID on every run, where Steam returns the logged-in user's.
            return new CSteamID(76561197960265729UL);
        }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend.m_SteamID == SteamUser.GetSteamID().m_SteamID ? Environment.UserName : "[unknown]";
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            // Always english, where Steam gives the language the user picked for the game.
            return "english";
        }
    }

    public static class SteamUserStats
    {
        internal static Dictionary<ulong, object> ms_results = new Dictionary<ulong, object>();
        private static List<string> ms_boardNames = new List<string>();
        private static List<Dictionary<ulong, int>> ms_boards = new List<Dictionary<ulong, int>>();
        private static List<List<LeaderboardEntry_t>> ms_downloads = new List<List<LeaderboardEntry_t>>();
        private static ulong ms_nextCall = 1;

        private static SteamAPICall_t Result(object result)
        {
            SteamAPICall_t call = new SteamAPICall_t();
            call.m_SteamAPICall = ms_nextCall++;
            ms_results[call.m_SteamAPICall] = result;
            return call;
        }

        /// <summary>Finds the board by name, making it on first use. Handles count from 1.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            // Steam's FindLeaderboard does not make a missing board; only FindOrCreateLeaderboard
            // does.
            if (!ms_boardNames.Contains(pchLeaderboardName))
            {
                ms_boardNames.Add(pchLeaderboardName);
                ms_boards.Add(new Dictionary<ulong, int>());
            }
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            result.m_hSteamLeaderboard.m_SteamLeaderboard = (ulong)ms_boardNames.IndexOf(pchLeaderboardName) + 1;
            return Result(result);
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            // The upload method and score details are ignored: KeepBest, which Steam honours by
            // keeping a better score, would also replace it here, and no details are stored.
            Dictionary<ulong, int> board = Board(hSteamLeaderboard);
            if (board == null)
            {
                return Result(null);
            }
            // ForceUpdate: the user's score is replaced.
            board[SteamUser.GetSteamID().m_SteamID] = nScore;
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_nScore = nScore;
            return Result(result);
        }

        /// <summary>The global ranks nRangeStart to nRangeEnd, best first.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<LeaderboardEntry_t> ranked = Ranked(hSteamLeaderboard);
            if (ranked == null)
            {
                return Result(null);
            }
            return Downloaded(ranked.FindAll(delegate(LeaderboardEntry_t e) { return e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd; }));
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            List<LeaderboardEntry_t> ranked = Ranked(hSteamLeaderboard);
            if (ranked == null)
            {
                return Result(null);
            }
            List<CSteamID> users = new List<CSteamID>(prgUsers).GetRange(0, cUsers);
            return Downloaded(ranked.FindAll(delegate(LeaderboardEntry_t e) { return users.Contains(e.m_steamIDUser); }));
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            int handle = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            bool found = handle >= 0 && handle < ms_downloads.Count && index < ms_downloads[handle].Count;
            // pDetails is left untouched, while Steam fills it with the entry's stored details.
            pLeaderboardEntry = found ? ms_downloads[handle][index] : new LeaderboardEntry_t();
            return found;
        }

        private static Dictionary<ulong, int> Board(SteamLeaderboard_t handle)
        {
            int index = (int)handle.m_SteamLeaderboard - 1;
            return index >= 0 && index < ms_boards.Count ? ms_boards[index] : null;
        }

        private static List<LeaderboardEntry_t> Ranked(SteamLeaderboard_t handle)
        {
            Dictionary<ulong, int> board = Board(handle);
            if (board == null)
            {
                return null;
            }
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            foreach (KeyValuePair<ulong, int> pair in board)
            {
                LeaderboardEntry_t entry = new LeaderboardEntry_t();
                entry.m_steamIDUser = new CSteamID(pair.Key);
                entry.m_nScore = pair.Value;
                entries.Add(entry);
            }
            entries.Sort(delegate(LeaderboardEntry_t a, LeaderboardEntry_t b) { return b.m_nScore.CompareTo(a.m_nScore); });
            for (int i = 0; i < entries.Count; i++)
            {
                LeaderboardEntry_t entry = entries[i];
                entry.m_nGlobalRank = i + 1;
                entries[i] = entry;
            }
            return entries;
        }

        private static SteamAPICall_t Downloaded(List<LeaderboardEntry_t> entries)
        {
            ms_downloads.Add(entries);
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboardEntries.m_SteamLeaderboardEntries = (ulong)ms_downloads.Count;
            result.m_cEntryCount = entries.Count;
            return Result(result);
        }
    }
}
