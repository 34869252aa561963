/*
 * Keeps one player's progress: a status per level id such as "3-7", lives, blue diamonds, score,
 * cheats, the current level with its respawn point, activated checkpoints and red diamonds. Init
 * sets defaults, fills the retro level list and creates the AchievementsManager; ResetProgress,
 * UpdateBlueDiamondCount and Write call that manager, so they must run after Init or
 * LoadAchievements. SetLevelFinished drives progress: it maps a sublevel back to its parent,
 * records completed or perfect through SetLevelStatus, then asks WorldMap for the next level to
 * unlock. Write and Read carry the state through PlayerPrefs as comma-separated strings, and
 * level-specific data goes in and out only while a current level name is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameProgress 
{
	/// <summary>
	/// Write saves these values as ints and Read casts them back, so reordering the members changes
	/// what stored progress means.
	/// </summary>
	public enum LevelStatus
	{
		LEVEL_LOCKED,
		LEVEL_UNLOCKED,
		LEVEL_COMPLETED,
		LEVEL_PERFECT
	}
	
	/// <summary>
	/// A missing id reads as locked in CheckLevelStatus. SetLevelStatus ignores missing ids, so a
	/// level must first be added by AddLevel, Init, ResetProgress, Read or SetConvertedLevelStatus.
	/// </summary>
	private Dictionary<string, LevelStatus> m_levelProgress = new Dictionary<string, LevelStatus>();
	private int m_numLives;
	private bool m_isPunk;
	private uint m_numDiamonds;
	private uint m_score;
	private AchievementsManager m_achievementsManager;
	/// <summary>
	/// A cheat that was never set counts as disabled in IsCheatEnabled.
	/// </summary>
	public enum Cheat
	{
		CHEAT_ALL_LEVELS_AVAILABLE,
		CHEAT_DONT_LOSE_LIFES,
	}
	
	private Dictionary<Cheat, bool> m_cheats = new Dictionary<Cheat, bool>();
	private bool m_profileEmpty = false;
	private LevelStatus m_lastLevelStatus;
	private List<int> m_activatedCheckpoints = new List<int>();
	
	private string m_currentLevel;
	private string m_currentLevelId;
	private int m_respawnEntryId;
	public List<string> m_retroLevels = new  List<string>();
	
	/// <summary>
	/// Holds red diamonds picked up since the last PersistCollectedRedDiamonds call; only the
	/// persisted list is saved by Write and returned by GetCollectedRedDiamonds.
	/// </summary>
	private List<Rect> m_collectedRedDiamonds = new List<Rect>();
	private List<Rect> m_persistedRedDiamonds = new List<Rect>();
	
	private uint m_timeLeft;
	
	/// <summary>
	/// Stored in PlayerPrefs at once under its own key rather than through Write, and empty when it
	/// was never set.
	/// </summary>
	public static string LastPlayedId
	{
		get { return PlayerPrefs.GetString("gs_lastplayed", string.Empty); }
		set { PlayerPrefs.SetString("gs_lastplayed", value); }
	}
	
	
	public static bool IsLastPlayed(LevelGroup.MapObjLevel l)
	{
		return PlayerPrefs.GetString("gs_lastplayed", string.Empty) == l.id;
	}
	
	/// <summary>
	/// Existing level entries are kept: only "1-1" (and "1-2" in the other world) is written, and
	/// checkpoints and red diamonds are left untouched.
	/// </summary>
	public void Init()
	{
		m_currentLevel = string.Empty;
		m_numLives = 5;
		m_isPunk = false;
		m_numDiamonds = 0;
		m_score = 0;
		m_profileEmpty = false;
		m_timeLeft = 0;
		m_lastLevelStatus = LevelStatus.LEVEL_LOCKED;
		SetCheat(Cheat.CHEAT_ALL_LEVELS_AVAILABLE, false);
			
		//HARDCODED TEMP		
		if(!Game.GetGame().isOtherWorld)
			m_levelProgress["1-1"] = LevelStatus.LEVEL_UNLOCKED;
		else
		{
			m_levelProgress["1-1"] = LevelStatus.LEVEL_UNLOCKED;
			m_levelProgress["1-2"] = LevelStatus.LEVEL_LOCKED;
		}
		
		m_retroLevels.Clear();
		UnlockRetroLevel("classicmode01");
		UnlockRetroLevel("classicmode02");
		UnlockRetroLevel("classicmode03");
		UnlockRetroLevel("classicmode04");
		UnlockRetroLevel("classicmode05");
		UnlockRetroLevel("classicmode06");
		UnlockRetroLevel("classicmode07");
		UnlockRetroLevel("classicmode08");
		UnlockRetroLevel("classicmode09");
		// Numbers 10 to 32 need no padding, so together with the nine names above the list runs
		// from classicmode01 to classicmode32.
		for(int i = 10; i < 33; ++i)
		{
			string level = "classicmode" + i;
			UnlockRetroLevel(level);
		}
		UnlockRetroLevel("classicmode_boss");
		LoadAchievements();
		m_achievementsManager.Init();
	}
	
	/// <summary>
	/// Each call builds a new manager, so a reference taken earlier from GetAchievementsManager
	/// keeps pointing at the old one.
	/// </summary>
	public void LoadAchievements()
	{	
		m_achievementsManager = new AchievementsManager();
		m_achievementsManager.ResetAchievements();
		m_achievementsManager.Read();
	}
	
	/// <summary>
	/// An existing entry is never overwritten; of new ids, only "1-1" and "11-1" start unlocked.
	/// </summary>
	public void AddLevel(string levelId)
	{
		if(!m_levelProgress.ContainsKey(levelId))
		{
			if(levelId == "1-1" || levelId == "11-1")
				m_levelProgress[levelId] = LevelStatus.LEVEL_UNLOCKED;
			else  // Nuovi livelli
				m_levelProgress[levelId] = LevelStatus.LEVEL_LOCKED;
		}
	}
	
	/// <summary>
	/// Retro levels and cheats survive the reset; the profile is flagged empty and saved straight
	/// away through Game.
	/// </summary>
	public void ResetProgress()
	{
		m_levelProgress.Clear();
		
		if(!Game.GetGame().isOtherWorld)
			m_levelProgress["1-1"] =  LevelStatus.LEVEL_UNLOCKED;
		else
		{
			m_levelProgress["1-1"] = LevelStatus.LEVEL_UNLOCKED;
			m_levelProgress["1-2"] = LevelStatus.LEVEL_LOCKED;
		}
		
		LastPlayedId = "1-1";
		m_activatedCheckpoints.Clear();
		m_collectedRedDiamonds.Clear();
		m_persistedRedDiamonds.Clear();
		m_numLives = 5;
		m_isPunk = false;
		m_numDiamonds = 0;
		m_score = 0;
		m_achievementsManager.ResetAchievements();
		m_profileEmpty = true;
		Game.GetGame().SaveProfileData();
	}
	
	/// <summary>
	/// While the all-levels cheat is on, every id, even an unknown one, reports completed rather
	/// than perfect, so the all-perfect scan in SetLevelStatus fails for the whole time.
	/// </summary>
	public LevelStatus CheckLevelStatus(string levelId)
	{
		if(IsCheatEnabled(Cheat.CHEAT_ALL_LEVELS_AVAILABLE))
			return LevelStatus.LEVEL_COMPLETED;
		
		if(m_levelProgress.ContainsKey(levelId))
			return m_levelProgress[levelId];
		
		return LevelStatus.LEVEL_LOCKED;
	}
	
	/// <summary>
	/// Group 8 skips the all-perfect scan. The "8-10" entry is read with the indexer, so it must
	/// already exist when "8-9" is finished.
	/// </summary>
	public void SetLevelStatus(string levelId, LevelStatus newStatus)
	{
		if(m_levelProgress.ContainsKey(levelId))
		{
				m_levelProgress[levelId] = newStatus;
				int levelGroupId = GetLevelGroupFromId(levelId);
			if(levelGroupId == 8) //SOLITA ECCEZIONE! Questo if sblocca il livello 8-10 se ho completato il bonus level nel livello 8-9
			{
				if(levelId == "8-9")
					if(newStatus == LevelStatus.LEVEL_COMPLETED || newStatus == LevelStatus.LEVEL_PERFECT)
						if(m_levelProgress["8-10"] == LevelStatus.LEVEL_LOCKED || m_levelProgress["8-10"] == LevelStatus.LEVEL_UNLOCKED)
							m_levelProgress["8-10"] = LevelStatus.LEVEL_PERFECT;
			}
			else if(newStatus == LevelStatus.LEVEL_PERFECT) //caso normale 
			{
			//non e' la divisione per 10 perche' c'e' il bonus level 
				 string tempLvl;
				bool toUnlock = true;
				
				// For group 3 this checks "3-1" through "3-9"; a level that is absent reads as
				// locked and stops the scan.
				for(int i = 1; i<10; i++)
				{
					tempLvl = levelGroupId + "-" + i;
					if( CheckLevelStatus(tempLvl) != LevelStatus.LEVEL_PERFECT)
					{
						toUnlock = false;
						break;
					}
				}
			
					if(toUnlock)
					{
						tempLvl = levelGroupId + "-"+ "10";
						// The ContainsKey test runs first, so a missing "N-10" is skipped.
						if(m_levelProgress.ContainsKey(tempLvl))
							if(levelId != tempLvl)
								if(m_levelProgress[tempLvl] == LevelStatus.LEVEL_LOCKED)
						{
							m_levelProgress[tempLvl] = LevelStatus.LEVEL_UNLOCKED;
						}
					}
				}
			}
		}
	
	public uint GetScore()
	{
		return m_score;
	}
	
	/// <summary>
	/// Only this setter uploads; UpdateScore changes the score silently. ForceUpdate replaces the
	/// board entry even with a lower score, and the uint is cast to int for the upload.
	/// </summary>
	public void SetScore(uint score)
	{
		m_score = score;
		
        // The upload waits until SteamHighscore has started and made its callback.
        if (SteamManager.Initialized && SteamHighscore.scoreuploadCall != null)
        {
            Steamworks.SteamAPICall_t ret = Steamworks.SteamUserStats.UploadLeaderboardScore(SteamHighscore.Board, 
                                             Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, (int)score, null, 0);
            SteamHighscore.scoreuploadCall.Set(ret);
            SteamHighscore.GetSteamScore().ShowLeaderboard();
        }
	}	
	
	 public void UpdateScore(uint points)
	 {
		m_score += points;
	 }
	 
	 public uint GetBlueDiamondsCount()
	 {
		 return m_numDiamonds;
	 }
	 
	 public void SetBlueDiamondsCount(uint diamondsCount)
	 {
		m_numDiamonds = diamondsCount;
	 }
	 
	 /// <summary>
	 /// At most one life per call: 95 plus 8 gives 103, one life and 3 left, but 0 plus 250 leaves
	 /// 150. The life is added directly, so the no-life-loss cheat does not block it. Achievements
	 /// count the full amount added.
	 /// </summary>
	 public void UpdateBlueDiamondCount(uint howMany)
	 {
		m_numDiamonds += howMany;
		if(m_numDiamonds >= 100)
		{
			Managers.AudioPlayer.PlaySound("1up");
			m_numLives++;
			m_numDiamonds -= 100;
        }
	
		GetAchievementsManager().IncreaseTotalDiamondCount(howMany);
	}
	
	public int GetLives()
	{
		return m_numLives;
	}
	
	 /// <summary>
	 /// While the cheat is on, every change is dropped, gains as well as losses.
	 /// </summary>
	 public void UpdateLives(int count)
	 {  
		 if(!IsCheatEnabled(Cheat.CHEAT_DONT_LOSE_LIFES))
		 	m_numLives += count;
	 }
	 
	 public void SetLives(int count)
	 {
		 m_numLives = count;
	 }
	 
	 public void CollectRedDiamond(Rect pos)
	 {
		 m_collectedRedDiamonds.Add(pos);
	 }
	 
	 /// <summary>
	 /// Rects must match exactly to count as the same diamond. A Rect that appears twice in the
	 /// collected list is added only once, because the second copy is compared against the
	 /// persisted list that already holds the first.
	 /// </summary>
	 public void PersistCollectedRedDiamonds()
	 {
		 for(int i = 0; i < m_collectedRedDiamonds.Count; ++i)
		 {
			bool isNew = true;
			for(int j = 0; j < m_persistedRedDiamonds.Count; ++j)
			{
				if(m_collectedRedDiamonds[i] == m_persistedRedDiamonds[j])
				{
					isNew = false;
					break;
				}
			}
			
			if(isNew == true)
				m_persistedRedDiamonds.Add(m_collectedRedDiamonds[i]);
		 }
		 
		 m_collectedRedDiamonds.Clear();
	 }
	 
	 /// <summary>
	 /// Returns the persisted list itself, not the collected one, and as a live reference.
	 /// </summary>
	 public List<Rect> GetCollectedRedDiamonds()
	 {
		 return m_persistedRedDiamonds;
	 }
	 
	 public void ResetRedDiamondsState()
	 {
		 m_collectedRedDiamonds.Clear();
		 m_persistedRedDiamonds.Clear();
	 }
	
	public bool IsPunk()
	{
		return m_isPunk;
	}
	
	public void SetPunk(bool isPunk)
	{
		m_isPunk = isPunk;
	}
	
	public void SetLastLevelStatus(LevelStatus status)
	{
		m_lastLevelStatus = status;
	}
	
	public LevelStatus GetLastLevelStatus()
	{
		return m_lastLevelStatus;
	}
	
	public void SetCurrentLevel(string levelName, string levelId)
	{
		m_currentLevel = levelName;
		m_currentLevelId = levelId;
	}
	
	public string GetCurrentLevelName()
	{
		return m_currentLevel;
	}
	
	public string GetCurrentLevelId()
	{
		return m_currentLevelId;
	}
	
	public void SetRespawnEntryId(int id)
	{
		m_respawnEntryId = id;
	}
	
	public int GetRespawnEntryId()
	{
		return m_respawnEntryId;
	}
	
	public void SetCheat(Cheat cheat, bool status)
	{
		m_cheats[cheat] = status;
	}
	
	public bool IsCheatEnabled(Cheat cheat)
	{
		if(m_cheats.ContainsKey(cheat))
			return m_cheats[cheat];
		return false;
	}
	
	public void SetProfileEmpty(bool status)
	{
		m_profileEmpty = status;
	}
	
	public bool IsProfileEmpty()
	{
		return m_profileEmpty;
	}
	
	/// <summary>
	/// Duplicate ids are not filtered out; IsCheckpointActivated only tests whether an id is
	/// present.
	/// </summary>
	public void SetCheckpointActivated(int id)
	{
		m_activatedCheckpoints.Add(id);
	}
	
	public bool IsCheckpointActivated(int id)
	{
		return m_activatedCheckpoints.Contains(id);
	}
	
	/// <summary>
	/// The current level and respawn id are kept; only per-run checkpoint and red diamond state is
	/// cleared.
	/// </summary>
	public void ResetForNewLevel()
	{
		m_activatedCheckpoints.Clear();
		m_collectedRedDiamonds.Clear();
		m_persistedRedDiamonds.Clear();
	}
	
	/// <summary>
	/// Score and level statuses are left as they are.
	/// </summary>
	public void OnGameOver()
	{
		SetBlueDiamondsCount(0);
		SetLives(5);
		ResetForNewLevel();
	}
	
	public void ResetCollectedDiamonds()
	{
		m_collectedRedDiamonds.Clear();
	}
	
	public void SetTimeLeft(uint time)
	{
		m_timeLeft = time;
	}
	
	public uint GetTimeLeft()
	{
		return m_timeLeft;
	}
	
	/// <summary>
	/// For a sublevel, a finished or perfect result is replaced by the parent's stored id and
	/// status, and the parent fields are cleared in every sublevel case. Any result other than
	/// perfect, including not finished, is recorded as COMPLETED in the last level status. Clearing
	/// the current level afterwards makes the next Write skip the level-specific keys.
	/// </summary>
	public void SetLevelFinished(Game.GameTaskParam param, bool unlockSuccessiveLevel)
	{
		Game game = Game.GetGame();
	
		if(game.GetCurrentLevel().IsSubLevel())
		{
			//Set the status of the parent level based on the dummy status of the subLevel.
			if(param == Game.GameTaskParam.LEVEL_FINISHED || param == Game.GameTaskParam.LEVEL_FINISHED_PERFECT)
			{
				m_currentLevelId = game.m_parentLevelId;
				param = game.m_parentLevelStatus;
			}
			
			//Pass the status of the parent variables..
			game.m_lastParentLevelId = game.m_parentLevelId;
			
			// ritorna a livello normale
			//Reset the parameters.
		    game.m_parentLevelName = string.Empty;
			game.m_parentLevelId = string.Empty;
			game.m_parentLevelRedDiamondsCollected = 0;
			game.m_parentLevelRedDiamondCount = 0;
			game.m_parentLevelStatus = Game.GameTaskParam.LEVEL_NOT_FINISHED;
			
		}
		
		switch(param)
		{
			case Game.GameTaskParam.LEVEL_FINISHED:
				
				// A plain finish never lowers a level that is already perfect.
				if(CheckLevelStatus(m_currentLevelId) != LevelStatus.LEVEL_PERFECT)
					SetLevelStatus(m_currentLevelId, LevelStatus.LEVEL_COMPLETED);
				if(unlockSuccessiveLevel == true)
	    	    	UnlockSuccessiveLevel(m_currentLevelId);
				 //se  il successivo era già completato non lo rilocca
	        break;	
			case Game.GameTaskParam.LEVEL_FINISHED_PERFECT:
				    SetLevelStatus(m_currentLevelId, LevelStatus.LEVEL_PERFECT);
				    if(unlockSuccessiveLevel == true)
	    	    	    UnlockSuccessiveLevel(m_currentLevelId);
	        break;
		}
		
      SetLastLevelStatus(param == Game.GameTaskParam.LEVEL_FINISHED_PERFECT ? LevelStatus.LEVEL_PERFECT : LevelStatus.LEVEL_COMPLETED);
      SetCurrentLevel(string.Empty, string.Empty);
      SetRespawnEntryId(0);
	}
	
	/// <summary>
	/// A next id that is missing from progress reads as locked, but SetLevelStatus does not add it,
	/// so only LastPlayedId moves. With no next level, a last played "3-10" becomes "4-1";
	/// LastPlayedId must contain a dash for this step.
	/// </summary>
	public void UnlockSuccessiveLevel(string finishedLevelId)
	{
		string nextLevelUnlockedId = WorldMap.GetLevelUnlockedBy(finishedLevelId);

		if (nextLevelUnlockedId != string.Empty && CheckLevelStatus(nextLevelUnlockedId) == LevelStatus.LEVEL_LOCKED)
		{
			SetLevelStatus(nextLevelUnlockedId, LevelStatus.LEVEL_UNLOCKED);
			LastPlayedId = nextLevelUnlockedId;
		}
		else if(nextLevelUnlockedId == string.Empty)
		{   //Se non c'è il successivo 
			if(LastPlayedId.Split(new char[] { '-' })[1] == "10")
				LastPlayedId = (System.Convert.ToInt16(LastPlayedId.Split(new char[] { '-' })[0]) + 1).ToString() + "-" + "1"; 
		}
	}
	
	/// <summary>
	/// Availability comes from the profile's level pack for the group, not from the statuses kept
	/// here.
	/// </summary>
	public bool LevelAvailable(string levelId)
	{
		int levelgroup = GetLevelGroupFromId(levelId);
		return Game.GetGame().GetCurrentProfile().GetLevelPackStatus(levelgroup);
	}
	
	public void ResetRespawnState()
	{
		m_currentLevel = string.Empty;
		m_currentLevelId = string.Empty;
		m_respawnEntryId = 0;
		ResetForNewLevel();
	}
	
	/// <summary>
	/// A linear search keeps the list free of duplicates when it is filled this way.
	/// </summary>
	public void UnlockRetroLevel(string levelName)
	{
		for(int i = 0; i < m_retroLevels.Count; ++i)
		{
			if(m_retroLevels[i] == levelName)
				return;
		}
		
		m_retroLevels.Add(levelName);
	}
	
	public List<string> GetUnlockedRetroLevels()
	{
		return m_retroLevels;
	}

	public AchievementsManager GetAchievementsManager()
	{
		return m_achievementsManager;
	}
	
	public void Write()
	{
		PlayerPrefs.SetInt("NumLives", m_numLives);
		
		int isPunk = 0;
		
		if(m_isPunk)
			isPunk = 1;
		
		PlayerPrefs.SetInt("IsPunk", isPunk);
		// The key "NumDiamands" is spelled exactly as Read expects. A uint above int.MaxValue
		// turns negative here, and the uint cast in Read restores the same value.
		PlayerPrefs.SetInt("NumDiamands", (int)m_numDiamonds);
		PlayerPrefs.SetInt("Score", (int)m_score);
		
		m_achievementsManager.Write();
		
		string levelProgressStr = string.Empty;
		// Gives "1-1,1,1-2,0," with a trailing comma; Read takes Length / 2 pairs, so the empty
		// last piece is dropped.
		foreach(KeyValuePair<string, LevelStatus> pair in m_levelProgress)
			levelProgressStr = levelProgressStr + pair.Key + "," + (int)pair.Value + ",";
		
		PlayerPrefs.SetString("LevelProgress", levelProgressStr);
		
		PlayerPrefs.SetString("CurrentLevel", m_currentLevel);
		
		if(m_currentLevel != string.Empty)
		{
			PlayerPrefs.SetString("CurrentLevelId", m_currentLevelId);
			PlayerPrefs.SetInt("RespawnEntryId", m_respawnEntryId);
			
			string activatedCheckPoints = string.Empty;
			// Ids come out as "3,,7," for [3, 7] because of the extra comma; Read skips empty
			// pieces, so the values come back in full.
			for(int i = 0; i < m_activatedCheckpoints.Count; ++i)
			{
				activatedCheckPoints = activatedCheckPoints + m_activatedCheckpoints[i] + ",";
				if(i < m_activatedCheckpoints.Count - 1)
					activatedCheckPoints = activatedCheckPoints + ",";
			}
			PlayerPrefs.SetString("ActivatedCheckpoints", activatedCheckPoints);
			
			string persistedRedDiamonds = string.Empty;
			for(int i = 0; i < m_persistedRedDiamonds.Count; ++i)
			{
				// Four truncated ints per rect, with no trailing comma, so two rects give eight
				// numbers; fractional positions are lost.
				persistedRedDiamonds += (int)m_persistedRedDiamonds[i].x + "," + 
										(int)m_persistedRedDiamonds[i].y + "," +
										(int)m_persistedRedDiamonds[i].width + "," +
										(int)m_persistedRedDiamonds[i].height;
				if(i < m_persistedRedDiamonds.Count - 1)
					persistedRedDiamonds += ",";
			}
			PlayerPrefs.SetString("PersistedRedDiamonds", persistedRedDiamonds);
		}
	}
	/// <summary>
	/// Lives default to 5 when nothing is stored; the other values fall back to 0 or empty. With no
	/// stored progress the dictionary ends up empty, and "1-1" is not added back. Achievements,
	/// cheats and retro levels are not loaded here.
	/// </summary>
	public void Read()
	{
		m_numLives = PlayerPrefs.GetInt("NumLives", 5);
		
		m_isPunk = false;
		
		if(PlayerPrefs.GetInt("IsPunk") == 1)
			m_isPunk = true;
		
		m_numDiamonds = (uint)PlayerPrefs.GetInt("NumDiamands");
		m_score = (uint)PlayerPrefs.GetInt("Score");
		
		string levelProgress = PlayerPrefs.GetString("LevelProgress");
		string[] progressArray = levelProgress.Split(new char[]{','});
		m_levelProgress.Clear();
		for(int i = 0; i < progressArray.Length / 2; ++i)
			m_levelProgress[progressArray[i*2]] = (LevelStatus)System.Convert.ToInt32(progressArray[i*2+1]);
		
		m_currentLevel = PlayerPrefs.GetString("CurrentLevel");
		
		// When no level name is stored, the in-memory level id, respawn id, checkpoints and red
		// diamonds are left as they were.
		if(m_currentLevel != string.Empty)
		{
			m_currentLevelId = PlayerPrefs.GetString("CurrentLevelId");
			m_respawnEntryId = PlayerPrefs.GetInt("RespawnEntryId");
			
			string activatedCheckPoints = PlayerPrefs.GetString("ActivatedCheckpoints");
			m_activatedCheckpoints.Clear();
			if(activatedCheckPoints != string.Empty)
			{
				progressArray = activatedCheckPoints.Split(new char[]{','});
				for(int i = 0; i < progressArray.Length; ++i)
				{
					if(progressArray[i] != string.Empty)
						m_activatedCheckpoints.Add(System.Convert.ToInt32(progressArray[i]));
				}
			}
			
			string persistedRedDiamonds = PlayerPrefs.GetString("PersistedRedDiamonds");
			m_persistedRedDiamonds.Clear();
			if(persistedRedDiamonds != string.Empty)
			{
				progressArray = persistedRedDiamonds.Split(new char[]{','});
				// Only whole groups of four are read; a piece that is not a number makes
				// Convert.ToInt32 throw.
				for(int i = 0; i < progressArray.Length / 4; ++i)
					m_persistedRedDiamonds.Add(new Rect(System.Convert.ToInt32(progressArray[i*4]),
														System.Convert.ToInt32(progressArray[i*4+1]),
														System.Convert.ToInt32(progressArray[i*4+2]),
														System.Convert.ToInt32(progressArray[i*4+3])));
			}
		}
	}
	
	/// <summary>
	/// "8-9" gives 8; an id whose first part is not a number makes Convert.ToInt32 throw.
	/// </summary>
	public int GetLevelGroupFromId(string levelId)
	{
		string[] splittedIdentifier = levelId.Split(new char[] { '-' } );	
		return System.Convert.ToInt32(splittedIdentifier[0]);
	}
	
	/// <summary>
	/// Unlike SetLevelStatus, this adds missing ids and applies none of the unlock rules.
	/// </summary>
	public void SetConvertedLevelStatus(string levelid, LevelStatus l)
	{
		if(m_levelProgress.ContainsKey(levelid))
			m_levelProgress[levelid] = l;
		else
			m_levelProgress.Add(levelid, l);
	}
}
