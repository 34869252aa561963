/*
 * Keeps a running diamond total and one unlocked flag per threshold. IncreaseTotalDiamondCount and
 * Init both rerun the threshold check, so a flag only goes from false to true until
 * ResetAchievements clears everything. Read does not rerun the check; Init does.
 */
using UnityEngine;

/// <summary>
/// Counts the diamonds collected in all. A diamond achievement unlocks when the total reaches it
/// and stays unlocked. Kept in PlayerPrefs by Write and Read.
/// </summary>
public class AchievementsManager
{
    /// <summary>
    /// Thresholds in rising order, one flag each. With a total of 600, the first two are reached
    /// and GetUnlockedAchievementCount returns 2.
    /// </summary>
    private static readonly uint[] DIAMOND_ACHIEVEMENTS = new uint[] { 100, 500, 1000, 5000 };

    private uint m_totaldiamonds;

    private bool[] m_unlocked = new bool[DIAMOND_ACHIEVEMENTS.Length];

    public void Init()
    {
        this.CheckDiamondAchievements();
    }

    public void ResetAchievements()
    {
        this.m_totaldiamonds = 0;
        this.m_unlocked = new bool[DIAMOND_ACHIEVEMENTS.Length];
    }

    public void IncreaseTotalDiamondCount(uint count)
    {
        this.m_totaldiamonds += count;
        this.CheckDiamondAchievements();
    }

    public uint GetUnlockedAchievementCount()
    {
        uint count = 0;
        foreach (bool unlocked in this.m_unlocked)
        {
            if (unlocked)
            {
                count++;
            }
        }
        return count;
    }

    private void CheckDiamondAchievements()
    {
        for (int i = 0; i < DIAMOND_ACHIEVEMENTS.Length; i++)
        {
            if (this.m_totaldiamonds >= DIAMOND_ACHIEVEMENTS[i])
            {
                this.m_unlocked[i] = true;
            }
        }
    }

    public void Write()
    {
        // The uint total is stored as an int, and Read casts it back.
        PlayerPrefs.SetInt("TotalDiamonds", (int)this.m_totaldiamonds);
        for (int i = 0; i < DIAMOND_ACHIEVEMENTS.Length; i++)
        {
            PlayerPrefs.SetInt("DiamondAchievement" + i, this.m_unlocked[i] ? 1 : 0);
        }
    }

    public void Read()
    {
        // A missing key reads as 0, so a fresh profile starts with no diamonds and every flag
        // locked.
        this.m_totaldiamonds = (uint)PlayerPrefs.GetInt("TotalDiamonds");
        for (int i = 0; i < DIAMOND_ACHIEVEMENTS.Length; i++)
        {
            // Only a stored 1 counts as unlocked.
            this.m_unlocked[i] = PlayerPrefs.GetInt("DiamondAchievement" + i) == 1;
        }
    }
}
